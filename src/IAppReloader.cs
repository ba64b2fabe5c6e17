/*
 * Defines a single call that reloads the whole application.
 */
namespace Elravan.Auth
{
    public interface IAppReloader
    {
        void ReloadApp();
    }
}
