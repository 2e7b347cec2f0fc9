// Test harness: the server runs as its own process (the host program), the client runs in this process on the
// engine stand-in and is driven by the same typed commands a player would use.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A build of the host program in its own process, driven by typed commands on its stdin.</summary>
	public class HostProcess : IDisposable
	{
		readonly Process process;
		readonly List<string> output = new List<string>();

		public readonly string Dir;
		public readonly int Port;

		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public static string NewDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public HostProcess(string build, string dir, int port, Dictionary<string, string> env)
		{
			Dir = dir ?? NewDir();
			Port = port;
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + build)
			{
				WorkingDirectory = Dir,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			start.Environment["UGAMEDB_DIR"] = Path.Combine(Dir, "db");
			start.Environment["UNITY_PREFS_DIR"] = Path.Combine(Dir, "prefs-" + build);
			start.Environment["SERVER_PORT"] = Port.ToString();
			foreach (var e in env ?? new Dictionary<string, string>()) start.Environment[e.Key] = e.Value;
			process = Process.Start(start);
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
			process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		public string[] Output { get { lock (output) return output.ToArray(); } }

		public void WaitFor(string text, double seconds = 60)
		{
			var clock = Stopwatch.StartNew();
			while (!Output.Any(l => l.Contains(text)))
			{
				if (process.HasExited || clock.Elapsed.TotalSeconds > seconds)
					throw new TimeoutException("never printed '" + text + "':\n" + string.Join("\n", Output));
				Thread.Sleep(50);
			}
		}

		public void Send(string command)
		{
			process.StandardInput.WriteLine(command);
			if (command == "screen") screens++;
		}

		int screens;

		/// <summary>Runs the in-process client's frames, sending this process the command every tenth frame, until done.</summary>
		public void Repeat(string command, Func<bool> done, string what, double seconds = 30)
		{
			int frames = 0;
			Client.RunUntil(() =>
			{
				if (frames++ % 10 == 0) foreach (string c in command.Split('\n')) Send(c);
				return done();
			}, seconds, what);
		}

		/// <summary>As Repeat (the command, if any, then `screen`) until a screen this process prints after the commands sent
		/// so far shows the text; returns that line.</summary>
		public string WaitShows(string text, string command = null, double seconds = 30)
		{
			Client.RunUntil(() => Output.Count(l => l.StartsWith("== ") && l.EndsWith(" ==")) == screens, 30, "the earlier screens");
			int mark = Output.Length;
			string line = null;
			Repeat((command == null ? "" : command + "\n") + "screen", () => (line = Output.Skip(mark).FirstOrDefault(l => l.Contains(text))) != null,
				"the screen to show " + text, seconds);
			return line;
		}

		public void Dispose()
		{
			try
			{
				if (!process.HasExited) { Send("quit"); process.WaitForExit(5000); }
				if (!process.HasExited) process.Kill(true);
			}
			catch (Exception) { }
		}
	}

	public sealed class ServerProcess : HostProcess
	{
		/// <summary>Starts `host server` on a fresh store (or the given one) and waits until it accepts logins.</summary>
		public ServerProcess(string dir = null, string dataDir = null, string waitFor = "Start Server Complete...", Dictionary<string, string> env = null)
			: base("server", dir, FreePort(), With(env, "GAME_DATA_DIR", dataDir))
		{
			if (waitFor != null) WaitFor(waitFor);
		}

		static Dictionary<string, string> With(Dictionary<string, string> env, string key, string value)
		{
			env = new Dictionary<string, string>(env ?? new Dictionary<string, string>());
			if (value != null) env[key] = value;
			return env;
		}

		/// <summary>A value from the server's store, read back through the game's own Json codecs.</summary>
		public T Get<T>(string bucket, string key)
		{
			return Jboy.Json.ReadObject<T>(File.ReadAllText(FileOf(bucket, key)));
		}

		/// <summary>Writes a value into the server's store as the game's own Json codecs would (only while its player is offline).</summary>
		public void Set<T>(string bucket, string key, T value)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FileOf(bucket, key)));
			File.WriteAllText(FileOf(bucket, key), Jboy.Json.WriteToString(value));
		}

		public bool Has(string bucket, string key) { return File.Exists(FileOf(bucket, key)); }

		/// <summary>Runs the client's frames until the stored value passes the check (the server writes a few frames after it answers).</summary>
		public void Stored<T>(string bucket, string key, Func<T, bool> check, string what = null, double seconds = 30)
		{
			Client.RunUntilSaved(() => check(Get<T>(bucket, key)), what ?? bucket + " in the store", seconds);
		}

		string FileOf(string bucket, string key) { return Path.Combine(Dir, "db", uGameDB.Bucket.Escape(bucket), uGameDB.Bucket.Escape(key)); }

	}

	/// <summary>A server on a fresh store for a test class.</summary>
	public sealed class ServerFixture : IDisposable
	{
		public readonly ServerProcess Server = new ServerProcess();
		public void Dispose() { Server.Dispose(); }
	}

	public static class TestData
	{
		/// <summary>A copy of data/ to change.</summary>
		public static string Copy()
		{
			string dir = HostProcess.NewDir();
			foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
				File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			return dir;
		}

		/// <summary>Makes every event of a sale or festival file run from yesterday to a week ahead.</summary>
		public static void RunToday(string file)
		{
			var xml = System.Xml.Linq.XDocument.Load(file);
			foreach (var e in xml.Descendants("Event"))
			{
				DateTime from = DateTime.UtcNow.AddDays(-1), to = DateTime.UtcNow.AddDays(7);
				e.Element("StartDay").Value = from.Day.ToString(); e.Element("StartMonth").Value = from.Month.ToString(); e.Element("StartYear").Value = from.Year.ToString();
				e.Element("EndDay").Value = to.Day.ToString(); e.Element("EndMonth").Value = to.Month.ToString(); e.Element("EndYear").Value = to.Year.ToString();
			}
			xml.Save(file);
		}

		/// <summary>A copy of data/ whose sale and/or festival event runs from yesterday to a week ahead.</summary>
		public static string WithEventsToday(bool sale, bool festival)
		{
			string dir = Copy();
			if (sale) RunToday(Path.Combine(dir, "SaleEvent.xml"));
			if (festival) RunToday(Path.Combine(dir, "FestivalEvent.xml"));
			return dir;
		}
	}

	/// <summary>The client build, in this process. One world at a time, as Unity's statics allow.</summary>
	public static class Client
	{
		static Client()
		{
			System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			Scenes.Register("client");
		}

		/// <summary>Starts the client as a device (its own PlayerPrefs) pointed at the server, on the title screen.</summary>
		public static void Start(ServerProcess server, string device = null, string fbUser = null, string friendsFile = null, int port = 0)
		{
			uLink.Network.Disconnect();
			FB.Logout();
			Engine.Reset();
			Environment.SetEnvironmentVariable("SERVER_PORT", (port != 0 ? port : server.Port).ToString());
			Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", device ?? "device-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Path.Combine(server?.Dir ?? ServerProcess.NewDir(), "prefs"));
			Environment.SetEnvironmentVariable("UGAMEDB_DIR", server == null ? null : Path.Combine(server.Dir, "db"));
			Environment.SetEnvironmentVariable("FB_USER_ID", fbUser);
			Environment.SetEnvironmentVariable("FB_FRIENDS_FILE", friendsFile);
			Engine.LoadScene("MainOnline");
		}

		public static void Do(string command) { Commands.Run(command); }

		/// <summary>Runs frames (1/30 s of game time each, a little faster than real time) until the condition holds.</summary>
		public static void RunUntil(Func<bool> condition, double seconds = 30, string what = null)
		{
			var clock = Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > seconds)
					throw new TimeoutException("timed out waiting for " + (what ?? "condition") + "\n" + Commands.Screen());
				Engine.Step(1f / 30f);
				Thread.Sleep(5);
			}
		}

		/// <summary>As RunUntil, an exception (a file of the store being written) counting as not yet.</summary>
		public static void RunUntilSaved(Func<bool> condition, string what, double seconds = 30)
		{
			RunUntil(() => { try { return condition(); } catch (Exception) { return false; } }, seconds, what);
		}

		public static void Run(double gameSeconds)
		{
			float end = Time.time + (float)gameSeconds;
			RunUntil(() => Time.time >= end, gameSeconds * 2 + 10);
		}

		public static string Screen() { return Commands.Screen(); }

		public static bool Shows(string text) { return Screen().Contains(text); }

		/// <summary>Whether an active object has that name (or path).</summary>
		public static bool Active(string name) { return GameObject.Find(name) != null; }

		public static void WaitForScene(string scene, double seconds = 30)
		{
			RunUntil(() => Application.loadedLevelName == scene && !Application.isLoadingLevel, seconds, "scene " + scene);
			Run(0.5);
		}

		/// <summary>Waits for the title screen to take a tap on its login button.</summary>
		public static void WaitForTitle(string button = "GuestButton")
		{
			RunUntil(() => GameObject.Find(button) != null && MainManager.instance != null && OptionSetting.Instance.isInitFB, 30, "title screen");
			Run(1.5);
		}

		/// <summary>Taps the guest login on the title screen and waits for the scene the saved tutorial step leads to.</summary>
		public static void LoginAsGuest(string expectedScene) { Login("GuestButton", expectedScene); }

		/// <summary>Taps the Facebook login (the stand-in signs in FB_USER_ID) and waits for the scene the step leads to.</summary>
		public static void LoginWithFacebook(string expectedScene) { Login("FacebookButton", expectedScene); }

		static void Login(string button, string expectedScene)
		{
			WaitForTitle(button);
			// A device that last played as a guest (2) or with Facebook (1) logs in again by itself.
			if (PlayerPrefs.GetInt("FBLOGINBF") == 0) Do("click " + button);
			WaitForScene(expectedScene);
		}

		/// <summary>Taps the guest login and waits for the refusal's text.</summary>
		public static void LoginAsGuestExpectingError(string text, double seconds = 90)
		{
			WaitForTitle();
			Do("click GuestButton");
			RunUntil(() => Shows(text), seconds, "'" + text + "'");
		}

		/// <summary>The farm's input wall: up while its panels open and close.</summary>
		public static bool Wall { get { return FarmReference.Instance.allScreenWall.activeSelf; } }

		/// <summary>Taps a button and lets the panels it opens or closes settle.</summary>
		public static void Press(string button) { Do("click " + button); Run(0.2); RunUntil(() => !Wall, 10, "the panels"); }

		/// <summary>Taps a carousel slot a few frames after it shows: the first tap brings it to the centre (waited for, and
		/// for the farm's panels to settle), a tap on the centred slot uses it.</summary>
		public static void Pick(string slot)
		{
			Run(0.1);
			GameObject target = Commands.Find(slot);
			Assert.NotNull(target);
			UICenterOnChild list = target.transform.parent.GetComponent<UICenterOnChild>();
			Func<bool> settled = () => list.centeredObject != null && (FarmReference.Instance == null || !Wall);
			RunUntil(settled, 10, "carousel");
			if (list.centeredObject != target)
			{
				Do("click " + slot);
				RunUntil(() => settled() && list.centeredObject == target, 10, slot + " centred");
			}
			Do("click " + slot);
		}

		/// <summary>The warning popup's text while it shows, else null.</summary>
		public static string Warning { get { return FarmReference.Instance.warningUI.activeSelf ? FarmReference.Instance.warningLabel.text : null; } }

		/// <summary>Opens the farm's battle tab and picks the mode in its carousel.</summary>
		public static void OpenMode(int mode)
		{
			Do("click BattleButton");
			RunUntil(() => AnimateBattlePanel.Instance != null && AnimateBattlePanel.Instance.gameObject.activeInHierarchy, 10, "battle panel");
			Run(1);
			Pick("mode" + mode);
			Run(0.5);
		}

		public static PlayerData Data { get { return PlayerLocalData.Instance.data; } }
	}
}
