/*
 * Handles a newly connected primary social account by comparing its id with the link stored for
 * the same code in the current AuthData. A matching link completes immediately. Otherwise an
 * Auther asks the server which account, if any, holds this id. The answer either links the id to
 * the current user, resaves the existing link, or opens a conflict dialog whose choice keeps the
 * current account, switches to another one, or creates a new id.
 */
using System;
using Elravan.Log;
using Elravan.Server;
using Elravan.Social;

namespace Elravan.Auth
{
    internal class PrimaryAuthHandler : AuthHandlerBase
    {
        public PrimaryAuthHandler(IAuthManager authManager, ISocialManager socialManager, IOdinProvider odinProvider,
            LinkKeyProvider keyProvider, ILinkConflictResolverFactory uiFactory, IAppReloader appReloader,
            AuthDataStorage storage, string linkCode, string linkId, bool isTester, Action<string, string> registerCallback)
            : base(authManager, socialManager, odinProvider, keyProvider, uiFactory, appReloader, storage, linkCode, linkId, isTester, registerCallback)
        {
        }

        public override void Start()
        {
            Tracer.Log(string.Format("AuthHandler: {0} (primary) id = {1} connected", _linkCode, _linkId));
            _authData = _authManager.AuthData;
            string link = _authData.GetLink(_linkCode);
            // No id of this code is stored yet, so first learn who owns the incoming one.
            if (link == null)
            {
                Auther auther = new Auther(_linkCode, _linkId, _keyProvider);
                _request = auther;
                auther.Start(linkedData =>
                {
                    // A null answer means no account holds the id, so it is attached to the
                    // current user. The same user id means only the local copy needs resaving. Any
                    // other user id is a conflict shown in the relink dialog.
                    if (linkedData == null)
                        LinkThis(_authData, CallComplete);
                    else if (linkedData.UserId == _authData.UserId)
                        ResaveLink();
                    else
                        ShowSelectUi(_authData, linkedData, _uiFactory.CreatePrimaryRelink, selected =>
                        {
                            if (selected.UserId == _authData.UserId)
                                LinkThis(_authData, CallComplete);
                            else
                                SelectOtherId(selected);
                        }, () =>
                        {
                            // Declining the relink signs out of the primary platform and finishes
                            // without linking, keeping the current account.
                            _socialManager.Logout(_authManager.PrimaryPlatform);
                            CallComplete();
                        });
                }, OnAuthError);
            }
            else if (link != _linkId)
            {
                // The current account is already linked to a different id of this code, so check
                // who owns the new one.
                Auther auther = new Auther(_linkCode, _linkId, _keyProvider);
                _request = auther;
                auther.Start(linkedData =>
                {
                    // Only ownership by the current user skips the dialog. linkedData may be null
                    // here and is passed to the selector unchanged.
                    if (linkedData != null && _authData.UserId == linkedData.UserId)
                        ResaveLink();
                    else
                        ShowSelectUi(_authData, linkedData, _uiFactory.CreatePrimarySelector, selected =>
                        {
                            // A null choice creates a fresh account for this code. Picking the
                            // current account signs out of the primary platform and keeps the old
                            // link.
                            if (selected == null)
                                CreateNewId(_linkCode);
                            else if (selected.UserId == _authData.UserId)
                            {
                                _socialManager.Logout(_authManager.PrimaryPlatform);
                                CallComplete();
                            }
                            else
                            {
                                SelectOtherId(selected);
                            }
                        }, null);
                }, OnAuthError);
            }
            else
            {
                // The stored link equals the incoming id, so no server call is made.
                Tracer.Log("Link is already in storage");
                CallComplete();
            }
        }
    }
}
