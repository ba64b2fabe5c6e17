/*
 * Holds one user's id and auth key plus a map from link code to linked account id; it is what
 * storage writes as JSON and what auth events hand out.
 */
using System.Collections.Generic;

namespace Elravan.Auth
{
	public class AuthData
	{
		public string UserId { get; set; }
		public string AuthKey { get; set; }
		public Dictionary<string, string> Links { get; set; } = new Dictionary<string, string>();

		public AuthData(string userId, string authKey)
		{
			UserId = userId;
			AuthKey = authKey;
		}

		public string GetLink(string code)
		{
			// Gives null for a code with no link, which IsLinkable reads as linkable.
			return Links.GetValueOrDefault(code);
		}

		public void SetLink(string code, string id)
		{
			Links[code] = id;
		}
	}
}
