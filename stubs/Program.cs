// Stand-in for the game's auth server: serves GameServer on the URL given until stopped.
using System;
using System.Threading;
using Elravan.Stubs;

new GameServer(args[0]);
Console.WriteLine("Serving on " + args[0]);
Thread.Sleep(Timeout.Infinite);
