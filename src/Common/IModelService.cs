/*
 * Empty marker interface; it declares nothing to implement.
 */
namespace Elravan.Common
{
	public interface IModelService
	{
	}
}
