/*
 * Server error codes; Ok is zero, the enum's default.
 */
namespace Elravan.Server
{
	public enum ServerError
	{
		Ok,
		WrongSignature,
		WrongKey
	}
}
