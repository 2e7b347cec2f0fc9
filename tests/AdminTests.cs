// The admin client runs as its own process (`host admin`, as in real use) on the server's store, driven by the typed
// commands and read through its `screen`; the player's client runs in this process. The event client is a process too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.Client;

namespace Game.Tests
{
	/// <summary>
	/// Wraps an admin-side client process started on the server's data directory and port; the
	/// constructor waits for "Security Initialized" in its output before any command is sent.
	/// </summary>
	public sealed class AdminProcess : IDisposable
	{
		public readonly HostProcess Process;

		public AdminProcess(ServerProcess server, string build = "admin")
		{
			Process = new HostProcess(build, server.Dir, server.Port, null);
			Process.WaitFor("Security Initialized");
		}

		/// <summary>
		/// Sends each command in order without waiting for its effect, so callers follow with
		/// WaitShows or WaitFor.
		/// </summary>
		public void Do(params string[] commands) { foreach (string c in commands) Process.Send(c); }

		/// <summary>Runs the client's frames until a screen the admin prints after the commands sent so far shows the text; returns that line.</summary>
		public string WaitShows(string text) { return Process.WaitShows(text); }

		public void Dispose() { Process.Dispose(); }
	}

	/// <summary>
	/// One data copy, one server on it and one admin client, shared by every test in AdminTests;
	/// tests therefore seed distinct device names (mail-a, query-a, notice-a) so their players do
	/// not meet.
	/// </summary>
	public sealed class AdminFixture : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the server starts on this copy,
		/// which tests later write into.
		/// </summary>
		public readonly string DataDir = TestData.Copy();
		public readonly ServerProcess Server;
		public readonly AdminProcess Admin;

		public AdminFixture()
		{
			Server = new ServerProcess(dataDir: DataDir);
			Admin = new AdminProcess(Server);
		}

		/// <summary>
		/// The admin client is stopped before the server it is connected to.
		/// </summary>
		public void Dispose() { Admin.Dispose(); Server.Dispose(); }
	}

	public class AdminTests : IClassFixture<AdminFixture>
	{
		readonly AdminFixture fixture;
		readonly ServerProcess server;
		readonly AdminProcess admin;

		public AdminTests(AdminFixture fixture) { this.fixture = fixture; server = fixture.Server; admin = fixture.Admin; }

		[Fact]
		public void MailReachesAPlayerWhoLeftAtHisNextLoginAndAnOnlinePlayerAtOnce()
		{
			// The admin addresses this player as "G" followed by the device name, as in "Gmail-a"
			// below.
			string id = Seed.FarmPlayer(server, "mail-a");
			// The popup value is set and SelectMailType sent before the amount is typed and the
			// send button clicked.
			admin.Do("type SendmailIdInput Gmail-a", "set MailTypePopupList UIPopupList.value Gold", "send AdminScript SelectMailType MailTypePopupList",
				"type SendMailItemAmountInput 100", "send AdminScript SendMailButtonClick MailTypePopupList");
			admin.WaitShows("StatusLabel: Successful");
			// Checked in the server's store before the player ever logs in, so the mail waits for
			// an absent player.
			Assert.Contains(server.Get<MailBoxData>("PMail", id).giftMail, m => m.targetType == MailType.Gold && m.amount == 100);
			Start(server, "mail-a");
			LoginAsGuest("Farm");
			Assert.Contains(Data.mailBoxData.giftMail, m => m.targetType == MailType.Gold && m.amount == 100);
			// Sent while the player is online; genus and species typed as 1002 are expected to
			// arrive as an Alpaca egg in the client's data.
			admin.Do("set MailTypePopupList UIPopupList.value Egg", "send AdminScript SelectMailType MailTypePopupList",
				"type SendMailGenusList 1002", "type SendMailSpeciesList 1002", "send AdminScript SendMailButtonClick MailTypePopupList");
			RunUntil(() => Data.mailBoxData.giftMail.Any(m => m.targetType == MailType.Egg && m.genusMonster == MonsterGenus.Alpaca), 30, "the egg mail");
			admin.WaitShows("StatusLabel: Successful");
		}

		[Fact]
		public void AQueryListsThePlayersBuckets()
		{
			Seed.FarmPlayer(server, "query-a", silver: 1234, gold: 56);
			admin.Do("type QuerryIdInput Gquery-a", "send AdminScript QuerryDataButtonClick QuerryIdInput");
			// WaitShows returns the whole shown line, so the asserts below check silver and gold
			// seeded above within that same line, colour markup included.
			string shown = admin.WaitShows("Tutorial Step : [-]6");
			Assert.Contains("Silver : [-]1234 | [00ffff]Gold : [-]56", shown);
			Assert.Contains("Monster : [-] | Mimi Planus", shown);
		}

		[Fact]
		public void AnUnknownIdIsReportedOnTheStatusLabels()
		{
			// An unknown id reaches both the mail and the query paths, and each shows the store's
			// not-found text.
			admin.Do("type SendmailIdInput Gnobody", "set MailTypePopupList UIPopupList.value Text Mail", "send AdminScript SendMailButtonClick MailTypePopupList");
			admin.WaitShows("StatusLabel: Fail : Error - Get PlayerID Error : The key was not found");
			admin.Do("type QuerryIdInput Gnobody", "send AdminScript QuerryDataButtonClick QuerryIdInput");
			admin.WaitShows("[00ffff]Player ID : [-]Gnobody | [00ffff]Error : [-]The key was not found");
		}

		[Fact]
		public void TheCallsWithNoButtonReloadTheSaleNoticeRemoveAPlayerAndEmptyABucket()
		{
			string gone = Seed.FarmPlayer(server, "remove-a");
			string id = Seed.FarmPlayer(server, "notice-a");
			// The sale event is rewritten in this fixture's data copy to run today, then reloaded;
			// the login after the reload must see it.
			TestData.RunToday(Path.Combine(fixture.DataDir, "SaleEvent.xml"));
			admin.Do("send AdminScript ReloadFestivalData");
			admin.Process.WaitFor("Server Recieve Admin Reload Festival request.");
			Start(server, "notice-a");
			LoginAsGuest("Farm");
			Assert.True(Data.isNowSaleEvent);
			admin.Do("send AdminScript SendNoticeToServer Maintenance at noon");
			RunUntil(() => FarmReference.Instance.noticeLabel.text == "Maintenance at noon", 30, "the notice");
			admin.Do("send AdminScript RemovePlayer Gremove-a");
			// Both the id key and the monster bucket of the removed player must go, while the
			// other player's bucket stays.
			RunUntil(() => !server.Has("PID", "Gremove-a") && !server.Has("PMon", gone), 30, "the player's removal");
			Assert.True(server.Has("PMon", id));
			admin.Do("send AdminScript RemoveBucket PEventS");
			RunUntil(() => !server.Has("PEventS", id), 30, "the emptied bucket");
		}

		[Fact]
		public void TheEventClientIsApproved()
		{
			// The "event" build goes through the same constructor, so it has already passed
			// "Security Initialized" before the assert.
			using (var events = new AdminProcess(server, "event"))
				Assert.Contains("Now connected to server", events.Process.Output);
		}

		[Fact]
		public void KeyGShutsTheServerDownAfterNoticesAtTenFiveTwoAndOneMinutes()
		{
			// At 120 times speed, the ten-minute countdown takes about five real seconds.
			using (var fast = new ServerProcess(env: new Dictionary<string, string> { { "UNITY_TIMESCALE", "120" } }))
			using (var admin = new AdminProcess(fast))
			{
				Seed.OnFarm(fast, "shut-a");
				var notices = new List<string>();
				admin.Do("key G");
				RunUntil(() =>
				{
					// The farm may be gone while disconnecting; each distinct non-empty notice is
					// kept once, in the order it first showed.
					string text = FarmReference.Instance != null ? FarmReference.Instance.noticeLabel.text : null;
					if (!string.IsNullOrEmpty(text) && !notices.Contains(text)) notices.Add(text);
					return uLink.Network.status == uLink.NetworkStatus.Disconnected;
				}, 30, "the shutdown");
				Assert.Equal(new[] { 10, 5, 2, 1 }.Select(m => "Server will shuting down in " + m + " minute."), notices);
				fast.WaitFor("Server Quiting Done.");
				// After the server quits, a new guest login must fail to connect.
				LoginAsGuestExpectingError("Cannot connect to server", 30);
			}
		}
	}
}
