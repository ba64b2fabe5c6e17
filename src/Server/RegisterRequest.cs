/*
 * Posts id, signature and tester flag to "register", expecting an AuthResult.
 */
using Elravan.Server.Result;

namespace Elravan.Server
{
	public class RegisterRequest : HttpRequest<AuthResult>
	{
		public RegisterRequest(string id, string sig, bool isTester)
			: base("register", new { id, sig, isTester })
		{
		}
	}
}
