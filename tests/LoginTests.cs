/*
 * Each test runs its own server process and starts the client against it, so stores and ports
 * never carry over from one test to the next. The tests cover four things: what a new guest is
 * given, what survives a server restart on the same store, a second device taking over an account,
 * and logins being refused. The last test checks that the title banner and fog follow a festival
 * dated today, and that both are absent when no festival runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	public class LoginTests
	{
		[Fact]
		public void GuestOnANewDeviceIsANewPlayerAndComesBackAfterARestart()
		{
			string dir;
			string gameId;
			using (var server = new ServerProcess())
			{
				// The directory is kept so that the second server below opens the same store.
				dir = server.Dir;
				Start(server, "phone-a");
				LoginAsGuest("NewGameScene");
				// A guest's game id is stored under the device id with a leading G.
				gameId = server.Get<string>("PID", "Gphone-a");
				Assert.Equal(2000, server.Get<int>("PSilver", gameId));
				Assert.Equal(50, server.Get<int>("PGold", gameId));
				Assert.Single(server.Get<List<MonsterEgg>>("PEgg", gameId));
				StackStorage cookies = server.Get<InventoryData>("PInv", gameId).food.Single();
				Assert.Equal("FD0056", cookies.targetID);
				Assert.Equal(5, cookies.amount);
				// New players start with 2000 silver, 50 gold, one egg, five FD0056 cookies and
				// mission 0001.
				Assert.Equal("0001", server.Get<string>("PCMisNo", gameId));
				// The server's daily statistics: its first pass at start-up writes the day's log.
				Assert.Contains("Player Login today : 0 players.", File.ReadAllText(Directory.GetFiles(server.Dir, "*Daily_Stat_Log_*").Single()));

				Start(server, "phone-b");
				LoginAsGuest("NewGameScene");
				// A different device gets a different player.
				Assert.NotEqual(gameId, server.Get<string>("PID", "Gphone-b"));
			}
			// A restarted server on the same store gives the same device back its id and its data.
			using (var server = new ServerProcess(dir))
			{
				Start(server, "phone-a");
				LoginAsGuest("NewGameScene");
				Assert.Equal(gameId, server.Get<string>("PID", "Gphone-a"));
				Assert.Equal(2000, Data.silver);
				Assert.Single(Data.monsterEggs);
			}
		}

		[Fact]
		public void ASecondLoginOfTheSameAccountKicksTheFirst()
		{
			using (var server = new ServerProcess())
			{
				Start(server, "phone-d");
				LoginAsGuest("NewGameScene");
				// A second client process with the same device id logs into the same account, and
				// the first client is then told its account was taken over.
				using (var other = new HostProcess("client", server.Dir, server.Port, new Dictionary<string, string> { { "UNITY_DEVICE_ID", "phone-d" } }))
				{
					other.WaitFor("FB.Init completed");
					other.Send("click GuestButton");
					WaitForScene("MainOnline");
					RunUntil(() => Shows("Another device has accessed your account recently"), 30, "the duplicate-login message");
					other.WaitFor("Load scene NewGameScene");
				}
			}
		}

		[Fact]
		public void LoginsAreRefusedWithTheirReasons()
		{
			using (var server = new ServerProcess())
			{
				Start(server);
				WaitForTitle();
				// An old game version in the client is refused before any login.
				Do("set ClientLogic OptionSetting.gameVersion 0.2");
				Do("click GuestButton");
				RunUntil(() => Shows("Error occur : Game version is not update"), 30, "the version refusal");
				Do("click ErrorOKButton");
				Assert.False(Active("errorPanel"));

				Start(server);
				WaitForTitle();
				// A wrong password shows up in the client only as a failed connection; the server
				// log records the denial.
				Do("set ClientLogic ClientLogic.password wrong");
				Do("click GuestButton");
				RunUntil(() => Shows("Cannot connect to server"), 30, "the password refusal");
				Assert.Contains("Deny login", File.ReadAllText(Directory.GetFiles(server.Dir, "*ServerLog_*").Single()));
			}

			// The error's OK tries again: once a server listens there, the login goes through.
			int port = HostProcess.FreePort();
			Start(null, port: port);
			LoginAsGuestExpectingError("Cannot connect to server");
			// A server started late on that port lets the error's OK retry succeed.
			using (var late = new HostProcess("server", null, port, null))
			{
				late.WaitFor("Start Server Complete...");
				Do("click ErrorOKButton");
				WaitForScene("NewGameScene", 60);
			}
		}

		[Fact]
		public void AServerThatHasNotFinishedStartingRefusesLogins()
		{
			string dir = HostProcess.NewDir();
			// A PMaxLV record that isn't Json is placed in the store; the wait is for an earlier
			// start-up line rather than the completion line, so the login meets a server that is
			// still starting.
			Directory.CreateDirectory(Path.Combine(dir, "db", "PMaxLV"));
			File.WriteAllText(Path.Combine(dir, "db", "PMaxLV", "Fbroken"), "not json");
			using (var server = new ServerProcess(dir, waitFor: "All Player FID"))
			{
				Start(server);
				LoginAsGuestExpectingError("Error occur : Server is starting");
			}
		}

		[Fact]
		public void TheTitleShowsTheFestivalRunningToday()
		{
			using (var server = new ServerProcess(dataDir: TestData.WithEventsToday(false, true)))
			{
				Start(server);
				RunUntil(() => Shows("BannerEventHeadLabel: Harvest Festival"), 30, "the festival banner");
				Assert.Equal(ThemeLocalData.Instance.GetLocalData("EV0001").fogColor, RenderSettings.fogColor);
			}
			using (var server = new ServerProcess())
			{
				Start(server);
				RunUntil(() => OptionSetting.Instance.isInitFB, 30, "title screen");
				// The title screen gets two seconds to show a banner, so its absence isn't just a
				// banner that hasn't appeared yet.
				Run(2);
				Assert.False(MainManager.instance.BannerEventObj.activeSelf);
			}
		}
	}
}
