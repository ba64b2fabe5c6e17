/*
 * Handles a newly connected secondary social account. Its id is compared with the stored link for
 * the same code, and the handler completes at once on a match. Otherwise an Auther asks the server
 * who owns the id. Depending on the answer, the handler links it to the current user, resaves it,
 * or shows a selector or relink dialog. Some dialog choices sign out of the primary platform
 * before creating a new id or switching accounts.
 */
using System;
using Elravan.Log;
using Elravan.Server;
using Elravan.Social;

namespace Elravan.Auth
{
    internal class SecondaryAuthHandler : AuthHandlerBase
    {
        public SecondaryAuthHandler(IAuthManager authManager, ISocialManager socialManager, IOdinProvider odinProvider,
            LinkKeyProvider keyProvider, ILinkConflictResolverFactory uiFactory, IAppReloader appReloader,
            AuthDataStorage storage, string linkCode, string linkId, bool isTester, Action<string, string> registerCallback)
            : base(authManager, socialManager, odinProvider, keyProvider, uiFactory, appReloader, storage, linkCode, linkId, isTester, registerCallback)
        {
        }

        public override void Start()
        {
            Tracer.Log(string.Format("AuthHandler: {0} (secondary) id = {1} connected", _linkCode, _linkId));
            _authData = _authManager.AuthData;
            string currentLink = _authData.GetLink(_linkCode);
            // Both a missing stored link and a different stored id go to the server.
            if (currentLink != _linkId)
            {
                Auther auther = new Auther(_linkCode, _linkId, _keyProvider);
                _request = auther;
                auther.Start(linkedData =>
                {
                    if (linkedData == null)
                    {
                        // No account owns the id. Without an existing link it is attached
                        // directly; otherwise the user chooses between replacing the link and
                        // starting over.
                        if (currentLink == null)
                            LinkThis(_authData, CallComplete);
                        else
                            ShowSelectUi(_authData, null, _uiFactory.CreateSecondarySelector, selected =>
                            {
                                // A null choice signs out of the primary platform and creates a
                                // new id for this code. Any other choice links the id to the
                                // current account.
                                if (selected == null)
                                {
                                    _socialManager.Logout(_authManager.PrimaryPlatform);
                                    CreateNewId(_linkCode);
                                }
                                else
                                {
                                    LinkThis(_authData, CallComplete);
                                }
                            }, null);
                    }
                    else if (_authData.UserId == linkedData.UserId)
                        ResaveLink();
                    else
                        ShowSelectUi(_authData, linkedData, _uiFactory.CreateSecondaryRelink, selected =>
                        {
                            // Picking the current account relinks the id to it. Picking the other
                            // account signs out of the primary platform first. This dialog gets no
                            // cancel action.
                            if (selected.UserId == _authData.UserId)
                                LinkThis(_authData, CallComplete);
                            else
                            {
                                _socialManager.Logout(_authManager.PrimaryPlatform);
                                SelectOtherId(selected);
                            }
                        }, null);
                }, OnAuthError);
            }
            else
            {
                Tracer.Log("Link is already in storage");
                CallComplete();
            }
        }
    }
}
