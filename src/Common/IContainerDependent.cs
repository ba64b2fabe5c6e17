/*
 * Empty marker interface; implementers need no members.
 */
namespace Elravan.Common
{
	public interface IContainerDependent
	{
	}
}
