/*
 * Posts link code, id and key to "auth", expecting an AuthResult.
 */
using Elravan.Server.Result;

namespace Elravan.Server
{
	public class AuthRequest : HttpRequest<AuthResult>
	{
		public AuthRequest(string linkCode, string linkId, object linkKey)
			: base("auth", new { linkCode, linkId, linkKey })
		{
		}
	}
}
