/*
 * Returns the current Odin value as a string on request.
 */
namespace Elravan.Auth
{
    public interface IOdinProvider
    {
        string GetOdin();
    }
}
