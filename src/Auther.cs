/*
 * Signs in by an existing link: it gets a key from the provider, posts an auth request with the
 * code, id and key, and turns the reply into AuthData.
 */
using System;
using Elravan.Server;
using Elravan.Server.Result;

namespace Elravan.Auth
{
	internal class Auther : IDisposable
	{
		private readonly string _linkCode;
		private readonly string _linkId;
		private readonly LinkKeyProvider _keyProvider;
		private AuthRequest _request;

		public Auther(string linkCode, string linkId, LinkKeyProvider keyProvider)
		{
			_linkCode = linkCode;
			_linkId = linkId;
			_keyProvider = keyProvider;
		}

		public void Start(Action<AuthData> onComplete, Action onError)
		{
			_keyProvider.GetLinkKey(_linkCode, _linkId, linkKey =>
			{
				_request = new AuthRequest(_linkCode, _linkId, linkKey);
				_request.Complete = request =>
				{
					AuthResult result = ((AuthRequest) request).Result;
					// A missing result body gives onComplete(null), a non-Ok error gives onError,
					// and only an Ok result builds AuthData from the returned id and key.
					if (result == null)
					{
						if (onComplete != null)
							onComplete(null);
					}
					else if (result.Error != ServerError.Ok)
					{
						if (onError != null)
							onError();
					}
					else if (onComplete != null)
						onComplete(new AuthData(result.UserId, result.AuthKey));
				};
				// Transport and HTTP failures also go to onError, without their LoaderErrorCode.
				_request.Error = request =>
				{
					if (onError != null)
						onError();
				};
				_request.Start();
			});
		}

		public void Dispose()
		{
			// A stopped HttpRequest returns before raising either callback.
			if (_request != null)
				_request.Stop();
			_request = null;
		}
	}
}
