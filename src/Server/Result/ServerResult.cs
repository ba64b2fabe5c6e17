/*
 * Base reply; Error stays Ok, the zero value, when the JSON omits it.
 */
namespace Elravan.Server.Result
{
	public class ServerResult
	{
		public ServerError Error { get; set; }
	}
}
