/*
 * Reply holding the user's links, keyed by link code.
 */
using System.Collections.Generic;

namespace Elravan.Server.Result
{
	public class LinksResult : ServerResult
	{
		public Dictionary<string, string> Links { get; set; }
	}
}
