/*
 * Runs one create-link call as a task. Start sends a CreateLinkRequest with the current user id
 * and auth key plus the link's code, id and key. On success the link is written into the shared
 * AuthData and the whole AuthData is saved through storage before Complete fires with this task.
 * Any other outcome fires Error. Stop only detaches this task from the pending request.
 */
using System;
using Elravan.Common;
using Elravan.Server;

namespace Elravan.Auth
{
    internal class LinkTask : ITask<LinkTask>
    {
        private readonly AuthData _authData;
        private readonly AuthDataStorage _storage;
        private readonly string _linkCode;
        private readonly string _linkId;
        private readonly object _linkKey;
        private CreateLinkRequest _createLinkRequest;

        public int Priority { get; private set; }
        public Action<LinkTask> Complete { get; set; }
        public Action<LinkTask> Error { get; set; }

        public LinkTask(AuthData authData, AuthDataStorage storage, string linkCode, string linkId, object linkKey)
        {
            _authData = authData;
            _storage = storage;
            _linkKey = linkKey;
            _linkId = linkId;
            _linkCode = linkCode;
        }

        public void Start()
        {
            _createLinkRequest = new CreateLinkRequest(_authData.UserId, _authData.AuthKey, _linkCode, _linkId, _linkKey);
            _createLinkRequest.Complete += OnRequestComplete;
            _createLinkRequest.Error += OnRequestError;
            _createLinkRequest.Start();
        }

        private void OnRequestComplete(HttpRequest request)
        {
            request.Complete -= OnRequestComplete;
            request.Error -= OnRequestError;
            // Success is signalled by a null Result. Any non-null Result is treated as a failure
            // and routed to Error.
            if (((CreateLinkRequest) request).Result == null)
            {
                // The link is set and persisted before Complete so listeners already see the
                // stored state.
                _authData.SetLink(_linkCode, _linkId);
                _storage.Save(_authData);
                if (Complete != null)
                    Complete(this);
            }
            else if (Error != null)
                Error(this);
        }

        private void OnRequestError(HttpRequest request)
        {
            request.Complete -= OnRequestComplete;
            request.Error -= OnRequestError;
            if (Error != null)
                Error(this);
        }

        /// <summary>
        /// The HTTP request itself is not stopped here. It may still finish, but its events no
        /// longer reach this task.
        /// </summary>
        public void Stop()
        {
            if (_createLinkRequest != null)
            {
                _createLinkRequest.Complete -= OnRequestComplete;
                _createLinkRequest.Error -= OnRequestError;
            }
            _createLinkRequest = null;
        }
    }
}
