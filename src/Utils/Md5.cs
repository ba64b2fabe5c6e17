/*
 * Hashes UTF-8 text with MD5 and returns 32 lowercase hex characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Elravan.Utils
{
	public static class Md5
	{
		public static string GetHash(string text)
		{
			return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
		}
	}
}
