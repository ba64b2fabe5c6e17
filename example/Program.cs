// One start of the game on one device: SERVER_URL STORAGE_FILE DEVICE_ID [GooglePlay=ID] [Facebook=ID] [current|other|new|cancel]
using System;
using System.Threading;
using Elravan.Auth;
using Elravan.Server;
using Elravan.Social;
using Elravan.Stubs;

// Builds one device from the command line, then runs InitialAuth; its InitialAuthComplete handler
// calls Auth, so loading or registering always comes before the link checks. The main thread spins
// until AuthComplete, Error or NetworkError sets done, or the Game reports a reload.
HttpRequest.ServerUrl = args[0];
Game game = new Game(args[2]);
// Arguments from the fourth on are either sign-ins or the dialog pick: "GooglePlay=g1" splits into
// two parts and logs in, while "other" stays whole and becomes Pick.
foreach (string arg in args[3..])
{
	string[] signIn = arg.Split('=');
	if (signIn.Length == 2)
		game.Login(Enum.Parse<SocialPlatform>(signIn[0]), signIn[1]);
	else
		game.Pick = arg;
}
bool done = false;
AuthManager manager = new AuthManager(args[1]);
manager.Init(game, game, game, game, false, (code, id) => Console.WriteLine("Registered a new user by {0} {1}", code, id));
manager.InitialAuthComplete += data =>
{
	Console.WriteLine("User {0}", data.UserId);
	manager.Auth();
};
manager.AccountLinked += code => Console.WriteLine("Linked " + code);
manager.AuthComplete += data =>
{
	Console.WriteLine("AuthComplete: user {0}, links {1}", data.UserId, string.Join(", ", data.Links));
	done = true;
};
manager.Error += () =>
{
	Console.WriteLine("Error");
	done = true;
};
manager.NetworkError += code =>
{
	Console.WriteLine("NetworkError: " + code);
	done = true;
};
manager.InitialAuth();
SpinWait.SpinUntil(() => done || game.Reloaded);
