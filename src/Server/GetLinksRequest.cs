/*
 * Posts user id and auth key to "get_links". Links reads through Result, so it throws when no
 * result was parsed.
 */
using System.Collections.Generic;
using Elravan.Server.Result;

namespace Elravan.Server
{
	public class GetLinksRequest : HttpRequest<LinksResult>
	{
		public Dictionary<string, string> Links
		{
			get { return Result.Links; }
		}

		public GetLinksRequest(string userId, string authKey)
			: base("get_links", new { userId, authKey })
		{
		}
	}
}
