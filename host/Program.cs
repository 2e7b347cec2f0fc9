// The host: the short example that does the engine's part. It picks a build (server, client, admin, event),
// registers what each scene and prefab holds, runs the frame loop and reads typed commands from stdin.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string build = args.Length > 0 ? args[0] : "";
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			string first = Scenes.Register(build);
			if (first == null)
			{
				Console.Error.WriteLine("usage: host server|client|admin|event|book");
				return 2;
			}
			var commands = new BlockingCollection<string>();
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) commands.Add(line);
			}) { IsBackground = true };
			reader.Start();
			Engine.LoadScene(first);
			Time.timeScale = float.Parse(Environment.GetEnvironmentVariable("UNITY_TIMESCALE") ?? "1"); // a faster game clock, e.g. for a shutdown countdown
			var clock = Stopwatch.StartNew();
			const double frame = 1.0 / 30.0;
			long frames = 0;
			while (!Engine.quitRequested)
			{
				string line;
				while (commands.TryTake(out line)) Commands.Run(line);
				Engine.Step((float)frame);
				frames++;
				double ahead = frames * frame - clock.Elapsed.TotalSeconds;
				if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			}
			uLink.Network.Disconnect();
			return 0;
		}
	}
}
