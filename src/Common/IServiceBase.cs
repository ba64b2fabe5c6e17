/*
 * Empty marker interface; it requires no members.
 */
namespace Elravan.Common
{
	public interface IServiceBase
	{
	}
}
