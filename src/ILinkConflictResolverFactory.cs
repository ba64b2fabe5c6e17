/*
 * Builds the four conflict dialogs, selector and relink variants for primary and secondary links,
 * plus a loading indicator.
 */
namespace Elravan.Auth
{
    public interface ILinkConflictResolverFactory
    {
        ILinkConflictResolver CreatePrimarySelector();
        
        ILinkConflictResolver CreatePrimaryRelink();
        
        ILinkConflictResolver CreateSecondarySelector();
        
        ILinkConflictResolver CreateSecondaryRelink();
        
        ILoadingUiPresenter CreateLoadingUi();
    }
}
