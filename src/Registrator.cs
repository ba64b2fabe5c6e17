/*
 * Registers an id with the server by sending a RegisterRequest with the id, an MD5 signature of
 * the id plus a fixed suffix, and the tester flag. A successful reply becomes a new AuthData built
 * from the returned user id and auth key, followed by the register callback. A server error code
 * or a request failure calls onError. Dispose detaches and stops a pending request.
 */
using System;
using Elravan.Server;
using Elravan.Server.Result;
using Elravan.Utils;

namespace Elravan.Auth
{
    internal class Registrator : IDisposable
    {
        private readonly string _id;
        private readonly string _sig;
        private readonly bool _isTester;
        private readonly Action _registerCallback;
        private Action _onError;
        private Action<AuthData> _onComplete;
        private RegisterRequest _request;

        public Registrator(string id, bool isTester, Action registerCallback)
        {
            _id = id;
            // The signature depends only on the id, so it is computed once per instance.
            _sig = Md5.GetHash(id + "_REGISTER_SALT_PLACEHOLDER");
            _isTester = isTester;
            _registerCallback = registerCallback;
        }

        public void Start(Action<AuthData> onComplete, Action onError)
        {
            _onError = onError;
            _onComplete = onComplete;
            _request = new RegisterRequest(_id, _sig, _isTester);
            _request.Complete += AuthComplete;
            _request.Error += AuthError;
            _request.Start();
        }

        private void AuthComplete(HttpRequest request)
        {
            request.Complete -= AuthComplete;
            request.Error -= AuthError;
            AuthResult result = ((RegisterRequest) request).Result;
            // A missing result reaches onComplete as null rather than as an error, so callers must
            // handle a null AuthData.
            if (result == null)
            {
                if (_onComplete != null)
                    _onComplete(null);
            }
            else if (result.Error != ServerError.Ok)
            {
                if (_onError != null)
                    _onError();
            }
            else
            {
                // onComplete runs before _registerCallback, so the new AuthData has been delivered
                // by the time the callback fires.
                if (_onComplete != null)
                    _onComplete(new AuthData(result.UserId, result.AuthKey));
                if (_registerCallback != null)
                    _registerCallback();
            }
        }

        private void AuthError(HttpRequest request)
        {
            request.Complete -= AuthComplete;
            request.Error -= AuthError;
            if (_onError != null)
                _onError();
        }

        public void Dispose()
        {
            if (_request != null)
            {
                _request.Complete -= AuthComplete;
                _request.Error -= AuthError;
                _request.Stop();
            }
            _request = null;
        }
    }
}
