/*
 * Shared base for the handlers that AuthManager runs in turn, one per link code and id, each
 * reporting through Complete, Error and Linked. Subclasses implement Start and combine the
 * protected helpers. LinkThis fetches a link key and runs a LinkTask behind a loading UI.
 * ResaveLink records the link locally and completes. SelectOtherId saves another user's data and
 * reloads the app. CreateNewId registers a new user, links it and reloads. _request and _linkTask
 * keep whatever is in flight so that Dispose can stop it.
 */
using System;
using Elravan.Social;

namespace Elravan.Auth
{
	internal abstract class AuthHandlerBase : IDisposable
	{
		protected readonly IAuthManager _authManager;
		protected readonly ISocialManager _socialManager;
		protected readonly IOdinProvider _odinProvider;
		protected readonly LinkKeyProvider _keyProvider;
		protected readonly ILinkConflictResolverFactory _uiFactory;
		protected readonly IAppReloader _appReloader;
		protected readonly AuthDataStorage _storage;
		protected readonly string _linkCode;
		protected readonly string _linkId;
		protected readonly bool _isTester;
		protected readonly Action<string, string> _registerCallback;
		/// <summary>
		/// Not set here; ResaveLink writes into it, so a subclass must assign it before calling
		/// ResaveLink.
		/// </summary>
		protected AuthData _authData;
		protected IDisposable _request;
		private LinkTask _linkTask;

		public Action Complete { get; set; }
		public Action Error { get; set; }
		public Action<string> Linked { get; set; }

		protected AuthHandlerBase(IAuthManager authManager, ISocialManager socialManager, IOdinProvider odinProvider,
			LinkKeyProvider keyProvider, ILinkConflictResolverFactory uiFactory, IAppReloader appReloader,
			AuthDataStorage storage, string linkCode, string linkId, bool isTester, Action<string, string> registerCallback)
		{
			_authManager = authManager;
			_socialManager = socialManager;
			_odinProvider = odinProvider;
			_keyProvider = keyProvider;
			_uiFactory = uiFactory;
			_appReloader = appReloader;
			_storage = storage;
			_linkCode = linkCode;
			_linkId = linkId;
			_isTester = isTester;
			_registerCallback = registerCallback;
		}

		public abstract void Start();

		/// <summary>
		/// The loading UI opens before the key fetch and closes on both outcomes. On success,
		/// Linked gets the code before onComplete runs. A failed task goes to Error, and onComplete
		/// never runs.
		/// </summary>
		protected void LinkThis(AuthData authData, Action onComplete)
		{
			ILoadingUiPresenter loadingUi = _uiFactory.CreateLoadingUi();
			loadingUi.Show();
			_keyProvider.GetLinkKey(_linkCode, _linkId, linkKey =>
			{
				_linkTask = new LinkTask(authData, _storage, _linkCode, _linkId, linkKey);
				_linkTask.Complete = task =>
				{
					loadingUi.Close();
					if (Linked != null)
						Linked(_linkCode);
					if (onComplete != null)
						onComplete();
				};
				_linkTask.Error = task =>
				{
					loadingUi.Close();
					OnAuthError();
				};
				_linkTask.Start();
			});
		}

		protected void ResaveLink()
		{
			_authData.SetLink(_linkCode, _linkId);
			_storage.Save(_authData);
			CallComplete();
		}

		/// <summary>
		/// The caller picks which dialog through createUi. The resolver gets both users and answers
		/// through onResolved or onCancel.
		/// </summary>
		protected void ShowSelectUi(AuthData current, AuthData other, Func<ILinkConflictResolver> createUi, Action<AuthData> onResolved, Action onCancel)
		{
			createUi().Show(current, other, onResolved, onCancel);
		}

		/// <summary>
		/// The link is set on the other user before saving, so the stored data already carries it.
		/// This path never calls Complete or Error; ReloadApp is its only follow-up.
		/// </summary>
		protected void SelectOtherId(AuthData other)
		{
			other.SetLink(_linkCode, _linkId);
			_storage.Save(other);
			_appReloader.ReloadApp();
		}

		protected void CreateNewId(string linkCode)
		{
			// The register callback reports the linkCode passed in, paired with this handler's
			// _linkId and not the odin.
			Registrator registrator = new Registrator(_odinProvider.GetOdin(), _isTester, () => _registerCallback(linkCode, _linkId));
			_request = registrator;
			// On success the new user is linked and the app reloaded, without calling Complete; on
			// failure Error is raised.
			registrator.Start(data => LinkThis(data, _appReloader.ReloadApp), OnAuthError);
		}

		protected void CallComplete()
		{
			if (Complete != null)
				Complete();
		}

		protected void OnAuthError()
		{
			if (Error != null)
				Error();
		}

		/// <summary>
		/// Either field is still null if its work never started.
		/// </summary>
		public void Dispose()
		{
			if (_request != null)
				_request.Dispose();
			if (_linkTask != null)
				_linkTask.Stop();
		}
	}
}
