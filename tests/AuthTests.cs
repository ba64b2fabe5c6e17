/*
 * Runs AuthManager end to end against one GameServer shared by the whole class, with Game objects
 * as devices whose Pick answers the dialogs. Start runs InitialAuth and then Auth, records
 * register and link events, and waits up to ten seconds for completion, an error or a reload. Each
 * test uses its own odin and player ids, so users made by other tests on the shared server don't
 * collide.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Elravan.Auth;
using Elravan.Network;
using Elravan.Server;
using Elravan.Social;
using Elravan.Stubs;
using Xunit;

public class AuthTests
{
	private const string Url = "http://127.0.0.1:18642/";
	private readonly List<string> _events = new List<string>();

	static AuthTests()
	{
		// A static constructor starts the listener once per class, while xUnit creates a fresh
		// instance, and so fresh _events, for each test.
		new GameServer(Url);
	}

	private AuthManager Start(Game game, string path)
	{
		// Reset on each Start because the last test points the static URL elsewhere.
		HttpRequest.ServerUrl = Url;
		bool done = false;
		AuthManager manager = new AuthManager(path);
		manager.Init(game, game, game, game, false, (code, id) => _events.Add("register " + code));
		manager.InitialAuthComplete += data => manager.Auth();
		manager.AccountLinked += code => _events.Add("linked " + code);
		manager.AuthComplete += data => done = true;
		manager.Error += () => done = true;
		manager.InitialAuth();
		// A reload also ends the wait, since SelectOtherId and CreateNewId end with ReloadApp
		// rather than Complete.
		Assert.True(SpinWait.SpinUntil(() => done || game.Reloaded, 10000));
		return manager;
	}

	private static Game Device(string odin, SocialPlatform platform, string playerId, string pick = "current")
	{
		Game game = new Game(odin) { Pick = pick };
		game.Login(platform, playerId);
		return game;
	}

	[Fact]
	public void FirstStartRegistersNextRestoresAndClearForgets()
	{
		string path = Path.GetTempFileName();
		string userId = Start(new Game("dev-1"), path).AuthData.UserId;
		// The first run registers by odin and links ODIN once. No platform handler runs because
		// this Game has no sign-ins.
		Assert.Equal(new[] { "register ODIN", "linked ODIN" }, _events);
		// Same file, so this run loads the stored user and adds no events, keeping the count at
		// two.
		AuthManager manager = Start(new Game("dev-1"), path);
		Assert.Equal(userId, manager.AuthData.UserId);
		Assert.Equal(2, _events.Count);
		manager.Clear();
		// Clear deleted the file, so Load finds none and gives null.
		Assert.Null(new AuthDataStorage(path).Load());
	}

	[Fact]
	public void GooglePlayIdIsLinked()
	{
		AuthManager manager = Start(Device("dev-2", SocialPlatform.GooglePlay, "g-2"), Path.GetTempFileName());
		Assert.Contains("linked GooglePlay", _events);
		Assert.False(manager.IsLinkable(SocialPlatform.GooglePlay));
		Assert.True(manager.IsLinkable(SocialPlatform.Facebook));
	}

	[Fact]
	public void FacebookIdHeldByAnotherUserSwitchesToThatUser()
	{
		// The first device links Facebook id f-3, and its user becomes the holder.
		string holder = Start(Device("dev-3a", SocialPlatform.Facebook, "f-3"), Path.GetTempFileName()).AuthData.UserId;
		Game game = Device("dev-3b", SocialPlatform.Facebook, "f-3", "other");
		string path = Path.GetTempFileName();
		Start(game, path);
		// With pick "other", the test expects the secondary relink dialog, a restart, and the
		// holder's id stored on the second device.
		Assert.Equal("SecondaryRelink", game.Shown);
		Assert.True(game.Reloaded);
		Assert.Equal(holder, new AuthDataStorage(path).Load().UserId);
	}

	[Fact]
	public void ChangedGooglePlayIdCanStartANewUser()
	{
		string path = Path.GetTempFileName();
		// Same device and file, but the Google Play id moves from g-4a to g-4b. Pick "new" makes
		// Game resolve with null, and a new user is expected to be saved with g-4b linked.
		string oldUser = Start(Device("dev-4", SocialPlatform.GooglePlay, "g-4a"), path).AuthData.UserId;
		Game game = Device("dev-4", SocialPlatform.GooglePlay, "g-4b", "new");
		Start(game, path);
		AuthData saved = new AuthDataStorage(path).Load();
		Assert.Equal("PrimarySelector", game.Shown);
		Assert.True(game.Reloaded);
		Assert.NotEqual(oldUser, saved.UserId);
		Assert.Equal("g-4b", saved.GetLink("GooglePlay"));
	}

	[Fact]
	public void AuthWithoutServerReportsNoConnection()
	{
		AuthManager manager = Start(new Game("dev-5"), Path.GetTempFileName());
		LoaderErrorCode error = LoaderErrorCode.None;
		manager.NetworkError += code => error = code;
		// The test expects this address to refuse the connection, so the link fetch fails in
		// transport and maps to NoConnection.
		HttpRequest.ServerUrl = "http://127.0.0.1:9/";
		// AuthData is still set from the earlier Start, so get_links is the only call made.
		manager.Auth();
		Assert.True(SpinWait.SpinUntil(() => error != LoaderErrorCode.None, 10000));
		Assert.Equal(LoaderErrorCode.NoConnection, error);
	}
}
