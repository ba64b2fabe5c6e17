/*
 * Link codes for platforms are their enum names, so Facebook gives "Facebook". The odin code is
 * fixed, and GetPlatform throws for it.
 */
using System;
using Elravan.Social;

namespace Elravan.Auth
{
	public static class LinkCodes
	{
		public const string ODIN = "ODIN";

		public static SocialPlatform GetPlatform(string linkCode)
		{
			return Enum.Parse<SocialPlatform>(linkCode);
		}

		public static string GetCode(SocialPlatform platform)
		{
			return platform.ToString();
		}
	}
}
