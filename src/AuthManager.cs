/*
 * Drives sign-in. InitialAuth loads the saved user or registers a new one by odin. Auth then
 * fetches the user's links, merges them into the stored data and runs one handler per known id,
 * one at a time. The chain is the odin first, then the primary platform, then the secondary ones,
 * each only when the social manager has a user id for it. Each handler's Complete starts the next,
 * and AuthComplete follows the last; a handler error raises Error, and a failed link fetch raises
 * NetworkError. Init must come before InitialAuth, and AuthData must be set before Auth.
 */
using System;
using System.Collections.Generic;
using Elravan.Network;
using Elravan.Social;

namespace Elravan.Auth
{
	public class AuthManager : IAuthManager
	{
		private readonly AuthDataStorage _storage;
		private ISocialManager _socialManager;
		private IOdinProvider _odinProvider;
		private ILinkConflictResolverFactory _linkConflictResolverFactory;
		private IAppReloader _appReloader;
		private bool _isTester;
		private Action<string, string> _registerCallback;
		private LinkKeyProvider _keyProvider;
		private IDisposable _request;
		/// <summary>
		/// Only the handler now running; StartNext replaces it, so Dispose stops just that one.
		/// </summary>
		private AuthHandlerBase _handler;

		public event Action<AuthData> InitialAuthComplete;
		public event Action<AuthData> AuthComplete;
		public event Action<string> AccountLinked;
		public event Action AuthDataSaved;
		public event Action Error;
		public event Action<LoaderErrorCode> NetworkError;

		public AuthData AuthData { get; private set; }

		public SocialPlatform PrimaryPlatform
		{
			get { return _socialManager.PrimaryPlatform; }
		}

		public List<SocialPlatform> SecondaryPlatforms
		{
			get { return _socialManager.SecondaryPlatforms; }
		}

		public AuthManager(string storagePath)
		{
			_storage = new AuthDataStorage(storagePath);
			// Handlers share this storage instance, so their saves also raise AuthDataSaved.
			_storage.Saved = () =>
			{
				if (AuthDataSaved != null)
					AuthDataSaved();
			};
		}

		public void Init(ISocialManager socialManager, IOdinProvider odinProvider, ILinkConflictResolverFactory linkConflictResolverFactory, IAppReloader appReloader, bool isTester,
			Action<string, string> registerCallback)
		{
			_socialManager = socialManager;
			_odinProvider = odinProvider;
			_linkConflictResolverFactory = linkConflictResolverFactory;
			_appReloader = appReloader;
			_isTester = isTester;
			_registerCallback = registerCallback;
			// One key provider per Init, shared by every handler created afterwards.
			_keyProvider = new LinkKeyProvider(socialManager);
		}

		public void InitialAuth()
		{
			// A stored user skips registration, and InitialAuthComplete fires synchronously with
			// the loaded data.
			AuthData = _storage.Load();
			if (AuthData != null)
			{
				if (InitialAuthComplete != null)
					InitialAuthComplete(AuthData);
				return;
			}
			string odin = _odinProvider.GetOdin();
			// The register callback gets the ODIN code and this device's odin.
			Registrator registrator = new Registrator(odin, _isTester, () => _registerCallback(LinkCodes.ODIN, odin));
			_request = registrator;
			registrator.Start(data =>
			{
				// A null result counts as failure, so AuthData stays null and nothing is saved.
				if (data == null)
				{
					OnError();
					return;
				}
				AuthData = data;
				_storage.Save(data);
				if (InitialAuthComplete != null)
					InitialAuthComplete(data);
			}, OnError);
		}

		public void Auth(bool requestAuthLinks = true)
		{
			// With false, the server is skipped and the handlers run on the links already in
			// AuthData.
			if (!requestAuthLinks)
			{
				StartHandlers();
				return;
			}
			// Reads AuthData, so this throws if InitialAuth has not set it or Clear has removed
			// it.
			LinkGetter getter = new LinkGetter(AuthData.UserId, AuthData.AuthKey);
			_request = getter;
			getter.Start(links =>
			{
				// Server links overwrite local ones with the same code, and local codes the server
				// lacks are kept: local {ODIN:a, Facebook:f} merged with server {ODIN:a} still
				// holds Facebook:f.
				foreach (KeyValuePair<string, string> link in links)
					AuthData.SetLink(link.Key, link.Value);
				_storage.Save(AuthData);
				StartHandlers();
			}, code =>
			{
				if (NetworkError != null)
					NetworkError(code);
			});
		}

		private void StartHandlers()
		{
			Queue<AuthHandlerBase> handlers = new Queue<AuthHandlerBase>();
			// The odin handler always runs first and never as primary.
			handlers.Enqueue(CreateHandler(false, LinkCodes.ODIN, _odinProvider.GetOdin()));
			List<SocialPlatform> platforms = new List<SocialPlatform> { PrimaryPlatform };
			platforms.AddRange(SecondaryPlatforms);
			foreach (SocialPlatform platform in platforms)
			{
				string id = _socialManager.GetUserId(platform);
				// The primary check compares platform values, so any entry equal to
				// PrimaryPlatform gets a primary handler. Example: GooglePlay signed in and
				// Facebook not gives the queue ODIN, GooglePlay.
				if (id != null)
					handlers.Enqueue(CreateHandler(platform == PrimaryPlatform, LinkCodes.GetCode(platform), id));
			}
			StartNext(handlers);
		}

		private AuthHandlerBase CreateHandler(bool primary, string linkCode, string linkId)
		{
			if (primary)
				return new PrimaryAuthHandler(this, _socialManager, _odinProvider, _keyProvider, _linkConflictResolverFactory, _appReloader, _storage, linkCode, linkId, _isTester, _registerCallback);
			return new SecondaryAuthHandler(this, _socialManager, _odinProvider, _keyProvider, _linkConflictResolverFactory, _appReloader, _storage, linkCode, linkId, _isTester, _registerCallback);
		}

		/// <summary>
		/// Each run goes through Complete callbacks over one shared queue. An empty queue,
		/// including an empty queue after the last handler, raises AuthComplete with the current
		/// AuthData.
		/// </summary>
		private void StartNext(Queue<AuthHandlerBase> handlers)
		{
			if (handlers.Count == 0)
			{
				if (AuthComplete != null)
					AuthComplete(AuthData);
				return;
			}
			_handler = handlers.Dequeue();
			_handler.Linked = code =>
			{
				if (AccountLinked != null)
					AccountLinked(code);
			};
			// An error ends the chain, and handlers still queued never start.
			_handler.Error = OnError;
			_handler.Complete = () => StartNext(handlers);
			_handler.Start();
		}

		private void OnError()
		{
			if (Error != null)
				Error();
		}

		public void Clear()
		{
			// In-flight work is stopped before the file is deleted and AuthData is dropped; Auth
			// or IsLinkable then throw until InitialAuth runs again.
			Dispose();
			_storage.Clear();
			AuthData = null;
		}

		public bool IsLinkable(SocialPlatform platform)
		{
			// Linkable only when AuthData has no link under the platform's code.
			return AuthData.GetLink(LinkCodes.GetCode(platform)) == null;
		}

		public void Dispose()
		{
			if (_request != null)
				_request.Dispose();
			if (_handler != null)
				_handler.Dispose();
		}
	}
}
