using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine.StandIn;

namespace Host
{
	/// <summary>
	/// The start: builds the scene, runs the player loop in real time until Ctrl+C or for
	/// `--seconds N`, then quits as the engine does (OnApplicationPause(true), OnApplicationQuit).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			double seconds = double.PositiveInfinity;
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--seconds")
				{
					seconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			bool quit = false;
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit = true; };

			GameScene.Build();

			var clock = Stopwatch.StartNew();
			double frameTime = 0;
			var screen = UIManager.Screen.None;
			while (!quit && clock.Elapsed.TotalSeconds < seconds)
			{
				Engine.Frame();
				if (UIManager.Instance.CurrentScreen != screen)
				{
					screen = UIManager.Instance.CurrentScreen;
					Console.WriteLine("[host] screen: " + screen);
				}
				frameTime += Engine.DeltaTime;
				int wait = (int)((frameTime - clock.Elapsed.TotalSeconds) * 1000);
				if (wait > 0)
				{
					Thread.Sleep(wait);
				}
			}

			Engine.Pause(true);
			Engine.Quit();
			Console.WriteLine("[host] quit; player file: " + Path.Combine(UnityEngine.Application.persistentDataPath, "FIFPlayerDataL.dat"));
			return 0;
		}
	}
}
