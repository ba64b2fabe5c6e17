/*
 * Empty marker interface with no required members.
 */
namespace Elravan.Common
{
	public interface IResettable
	{
	}
}
