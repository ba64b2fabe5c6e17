/*
 * Writes each message straight to the console on its own line.
 */
using System;

namespace Elravan.Log
{
	public static class Tracer
	{
		public static void Log(string message)
		{
			Console.WriteLine(message);
		}
	}
}
