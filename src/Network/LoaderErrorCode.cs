/*
 * Outcome of one HTTP request; None means it succeeded and parsed.
 */
namespace Elravan.Network
{
	public enum LoaderErrorCode
	{
		None,
		NoConnection,
		BadResponse
	}
}
