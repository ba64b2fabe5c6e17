/*
 * What auth needs from social sign-in: platforms, the signed-in id per platform, a token by
 * callback, and logout. A null id makes AuthManager skip that platform.
 */
using System;
using System.Collections.Generic;

namespace Elravan.Social
{
	public interface ISocialManager
	{
		SocialPlatform PrimaryPlatform { get; }
		List<SocialPlatform> SecondaryPlatforms { get; }

		string GetUserId(SocialPlatform platform);

		void GetAccessToken(SocialPlatform platform, Action<object> onReceived);

		void Logout(SocialPlatform platform);
	}
}
