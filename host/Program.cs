// Starts the game at its first scene and plays it from typed commands, one a line; after each command
// prints the screen and a line ">". `dotnet run --project host -- Ranking` sets SceneManager's develop scene.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class Program
{
	// A port on 127.0.0.1 that nothing listens on now.
	public static int FreePort ()
	{
		TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		return port;
	}

	static void Main (string[] args)
	{
		string data = Environment.GetEnvironmentVariable ("GAME_DATA");
		PlayerLoop.dataPath = string.IsNullOrEmpty (data) ? Path.Combine (Directory.GetCurrentDirectory (), "data") : data;
		Directory.CreateDirectory (PlayerLoop.dataPath);

		int port = FreePort ();
		using (RankingServer server = new RankingServer (port)) {
			HostScreen.server = server;
			RankingManager.serverUrl = "http://127.0.0.1:" + port + "/";
			if (args.Length > 0) {
				Scenes.developScene = (SceneManager.Scene)Enum.Parse (typeof (SceneManager.Scene), args [0], true);
			}
			Scenes.RegisterAll ();
			PlayerLoop.LoadFirst ("Title");
			PlayerLoop.Wait (1.2f);
			Console.WriteLine (HostScreen.Render ());
			Console.WriteLine (">");

			string line;
			while (!PlayerLoop.quitCalled && (line = Console.ReadLine ()) != null) {
				Console.WriteLine (Commands.Run (line));
				Console.WriteLine (">");
			}
		}
	}
}
