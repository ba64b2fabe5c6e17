// Stand-in for the game around the auth module: its sign-ins, device id, conflict dialogs, loading screen and restart.
using System;
using System.Collections.Generic;
using Elravan.Auth;
using Elravan.Social;

namespace Elravan.Stubs
{
	public class Game : ISocialManager, IOdinProvider, ILinkConflictResolverFactory, ILinkConflictResolver, ILoadingUiPresenter, IAppReloader
	{
		private readonly string _odin;
		private readonly Dictionary<SocialPlatform, string> _players = new Dictionary<SocialPlatform, string>();

		public string Pick { get; set; } = "current";
		public string Shown { get; private set; }
		public bool Reloaded { get; private set; }
		public SocialPlatform PrimaryPlatform { get; } = SocialPlatform.GooglePlay;
		public List<SocialPlatform> SecondaryPlatforms { get; } = new List<SocialPlatform> { SocialPlatform.Facebook };

		public Game(string odin)
		{
			_odin = odin;
		}

		public void Login(SocialPlatform platform, string playerId)
		{
			_players[platform] = playerId;
		}

		public string GetUserId(SocialPlatform platform)
		{
			return _players.GetValueOrDefault(platform);
		}

		public void GetAccessToken(SocialPlatform platform, Action<object> onReceived)
		{
			onReceived("token-" + _players[platform]);
		}

		public void Logout(SocialPlatform platform)
		{
			_players.Remove(platform);
		}

		public string GetOdin()
		{
			return _odin;
		}

		public ILinkConflictResolver CreatePrimarySelector()
		{
			return Create("PrimarySelector");
		}

		public ILinkConflictResolver CreatePrimaryRelink()
		{
			return Create("PrimaryRelink");
		}

		public ILinkConflictResolver CreateSecondarySelector()
		{
			return Create("SecondarySelector");
		}

		public ILinkConflictResolver CreateSecondaryRelink()
		{
			return Create("SecondaryRelink");
		}

		private ILinkConflictResolver Create(string dialog)
		{
			Shown = dialog;
			return this;
		}

		public ILoadingUiPresenter CreateLoadingUi()
		{
			return this;
		}

		public void Show(AuthData current, AuthData other, Action<AuthData> onResolved, Action onCancel = null)
		{
			Console.WriteLine("{0}: current user {1}, other user {2}, pick {3}", Shown, current.UserId, other == null ? "none" : other.UserId, Pick);
			if (Pick == "cancel")
			{
				if (onCancel != null)
					onCancel();
			}
			else if (onResolved != null)
				onResolved(Pick == "current" ? current : Pick == "other" ? other : null);
		}

		public void Show()
		{
		}

		public void Close()
		{
		}

		public void ReloadApp()
		{
			Reloaded = true;
			Console.WriteLine("Restart asked");
		}
	}
}
