/*
 * Fetches a user's link map from the server by wrapping a GetLinksRequest and turning its events
 * into two callbacks. Start creates and sends the request. At most one callback fires. A failed or
 * empty server result still goes to onComplete as an empty dictionary, and only request-level
 * failures reach onError with their LoaderErrorCode. Dispose detaches and stops a pending request.
 */
using System;
using System.Collections.Generic;
using Elravan.Network;
using Elravan.Server;

namespace Elravan.Auth
{
    internal class LinkGetter : IDisposable
    {
        private readonly string _userId;
        private readonly string _authKey;
        private Action<Dictionary<string, string>> _onComplete;
        private Action<LoaderErrorCode> _onError;
        private GetLinksRequest _request;

        public LinkGetter(string userId, string authKey)
        {
            _userId = userId;
            _authKey = authKey;
        }

        public void Start(Action<Dictionary<string, string>> onComplete, Action<LoaderErrorCode> onError)
        {
            _onError = onError;
            _onComplete = onComplete;
            _request = new GetLinksRequest(_userId, _authKey);
            _request.Complete += RequestComplete;
            _request.Error += RequestError;
            _request.Start();
        }

        private void RequestComplete(HttpRequest request)
        {
            request.Complete -= RequestComplete;
            request.Error -= RequestError;
            GetLinksRequest getLinksRequest = (GetLinksRequest) request;
            
            // A missing result or a non-Ok server code is not reported as an error, so callers see
            // the user as simply having no links.
            if (getLinksRequest.Result == null || getLinksRequest.Result.Error != ServerError.Ok)
            {
                if (_onComplete != null)
                    _onComplete(new Dictionary<string, string>());
            }
            else if (_onComplete != null)
                _onComplete(getLinksRequest.Links);
            // Clearing both callbacks after the first event ensures the caller is never invoked
            // twice by this instance.
            _onComplete = null;
            _onError = null;
        }

        private void RequestError(HttpRequest request)
        {
            request.Complete -= RequestComplete;
            request.Error -= RequestError;
            if (_onError != null)
                _onError(request.ErrorCode);
            _onComplete = null;
            _onError = null;
        }
        
        /// <summary>
        /// Can run before Start because _request is null-checked. Unsubscribing before Stop means
        /// no callback reaches the owner after disposal.
        /// </summary>
        public void Dispose()
        {
            if (_request != null)
            {
                _request.Complete -= RequestComplete;
                _request.Error -= RequestError;
                _request.Stop();
            }
            _request = null;
        }
    }
}
