/*
 * Reply carrying a user id and auth key beside the error code.
 */
namespace Elravan.Server.Result
{
	public class AuthResult : ServerResult
	{
		public string UserId { get; set; }
		public string AuthKey { get; set; }
	}
}
