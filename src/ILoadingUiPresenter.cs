/*
 * Abstracts a loading indicator that is shown and later closed.
 */
namespace Elravan.Auth
{
    public interface ILoadingUiPresenter
    {
        void Show();
        
        void Close();
    }
}
