/*
 * Posts user id, auth key and the link's code, id and key to "create_link", and reads back only a
 * ServerResult.
 */
using Elravan.Server.Result;

namespace Elravan.Server
{
	public class CreateLinkRequest : HttpRequest<ServerResult>
	{
		public CreateLinkRequest(string userId, string authKey, string linkCode, string linkId, object linkKey)
			: base("create_link", new { userId, authKey, linkCode, linkId, linkKey })
		{
		}
	}
}
