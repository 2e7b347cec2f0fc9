// The eggs jobs: hatching (egg tray pages 1 and 2, egg-gen "hatch now"), hatch energy, egg trays, throwing eggs
// away, gasha spins, eggs from Facebook friends and sharing a hatched monster; one server (with a festival running
// today) for the class.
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
	/// Starts one server for the whole test class, on a data copy whose festival runs from
	/// yesterday to a week ahead, so the festival gasha spins are on sale.
	/// </summary>
	public sealed class FestivalServer : IDisposable
	{
		public readonly ServerProcess Server = new ServerProcess(dataDir: TestData.WithEventsToday(false, true));
		public void Dispose() { Server.Dispose(); }
	}

	/// <summary>
	/// All tests share the fixture's server, so each one works under its own device name and
	/// therefore its own player.
	/// </summary>
	public class EggTests : IClassFixture<FestivalServer>
	{
		readonly ServerProcess server;

		public EggTests(FestivalServer fixture) { server = fixture.Server; }

		/// <summary>
		/// Seeded eggs take these genera in turn: egg i gets Genera[i % 3], so egg 13 is an Alpaca
		/// and egg 3 is a Mimi.
		/// </summary>
		static readonly MonsterGenus[] Genera = { MonsterGenus.Mimi, MonsterGenus.Alpaca, MonsterGenus.Teddi };

		/// <summary>A guest past the tutorial with these eggs (genus by turns, so each egg is told by its genus and date).</summary>
		string Player(string device, int eggs, int trays = 2, int gold = 500, int energy = 10, int monsters = 2, int coupon = 0)
		{
			// The callback writes the player's buckets before the client logs in, because the
			// server store may only be written while that player is offline.
			return Seed.OnFarm(server, device, id =>
			{
				var list = new List<MonsterEgg>();
				for (int i = 0; i < eggs; i++)
					list.Add(new MonsterEgg(Genera[i % Genera.Length], MonsterSpecies.Planus, 0, "", new DateTime(2020, 1, 1).AddDays(i)));
				server.Set("PEgg", id, list);
				server.Set("PEggTN", id, trays);
				server.Set("PEggEn", id, energy);
				server.Set("PGashaCP", id, coupon);
			}, gold: gold, monsters: Enumerable.Repeat((MonsterGenus.Mimi, MonsterSpecies.Planus, true), monsters).ToArray());
		}

		static void OpenTray()
		{
			Do("click EggTrayButton");
			// Slot 00 must exist before any drag can find it, and the second of running afterwards
			// lets the tray's opening animation finish.
			RunUntil(() => EggTrayManager.Instance != null && EggTrayManager.Instance.gameObject.activeSelf && GameObject.Find("00") != null, 10, "egg tray");
			Run(1);
		}

		List<MonsterEgg> Eggs(string id) { return server.Get<List<MonsterEgg>>("PEgg", id); }

		/// <summary>
		/// The 10-second wait covers the server writing its store a few frames after it has already
		/// answered the client.
		/// </summary>
		void Stored<T>(string bucket, string id, Func<T, bool> check) { server.Stored(bucket, id, check, seconds: 10); }

		/// <summary>
		/// Comparing date sequences checks both which eggs remain and their order.
		/// </summary>
		static IEnumerable<DateTime> Dates(IEnumerable<MonsterEgg> eggs) { return eggs.Select(e => e.genDate); }

		[Fact]
		public void HatchFromTheTrayOnPagesOneAndTwo()
		{
			string id = Player("hatch-a", 14);
			List<MonsterEgg> eggs = Eggs(id);
			OpenTray();
			// Twelve slots fill a page: slot 01 on the second page is list index 13, which is the
			// Alpaca the next wait looks for.
			Do("click TrayRightButton");
			Do("drag 01 EggLamp");
			Do("click HatchButton");
			RunUntil(() => Data.monster.Count == 3 && Shows("TrayGenusLabel: Alpaca"), 15, "hatched monster");
			// The expected list drops the same egg, so the stored order has to match exactly.
			eggs.RemoveAt(13);
			Stored<List<MonsterEgg>>("PEgg", id, e => Dates(e).SequenceEqual(Dates(eggs)));
			Stored<List<MonsterData>>("PMon", id, m => m.Count == 3 && m[2].genus == MonsterGenus.Alpaca);
			Stored<List<MyBook>>("PBook", id, b => b.Any(x => x.genusID == "1002"));
			Stored<List<ScoreEntry>>("PMedal", id, m => m.Any(x => x.Name == "1002"));
			// Hatching costs one energy, so the seeded 10 drops to 9, and the hatch counter in
			// PAchHE reaches 1.
			Stored<int>("PEggEn", id, e => e == 9);
			Stored<int>("PAchHE", id, n => n == 1);
			Assert.Equal(9, Data.eggHatchEnergy);
			RunUntil(() => GameObject.Find("TrayNameInput") != null, 15, "naming");
			Do("type TrayNameInput Bob");
			Do("send eggTrayUI OnSubmitInput");
			Do("click TrayNameOKButton");
			Stored<List<MonsterData>>("PMon", id, m => m[2].monsterName == "Bob");
			// The tray goes back to the bottom bar, whose menu button opens the main menu again.
			RunUntil(() => !Active("eggTrayUI"), 10, "the tray closed");
			Press("menuButton");
			Assert.True(Active("EggTrayButton"));

			// Restarting the client on the same device shows that the hatch and the name survived;
			// the saved guest login leads straight to the farm.
			Start(server, "hatch-a");
			LoginAsGuest("Farm");
			OpenTray();
			// The tray reopens on page one, so slot 03 is index 3 of the already shortened list,
			// and energy drops again to 8.
			Do("drag 03 EggLamp");
			Do("click HatchButton");
			RunUntil(() => Data.monster.Count == 4, 10, "hatched monster");
			eggs.RemoveAt(3);
			Stored<List<MonsterEgg>>("PEgg", id, e => Dates(e).SequenceEqual(Dates(eggs)));
			Stored<int>("PEggEn", id, e => e == 8);
		}

		[Fact]
		public void ThrowEggsAwayFromTheTrayAndTheLampOnPagesOneAndTwo()
		{
			string id = Player("trash-a", 17);
			List<MonsterEgg> eggs = Eggs(id);
			OpenTray();
			// Each entry pairs its commands, split on '|', with the list index removed: a direct
			// drop in the bin, a drop from the lamp, and the same two on page two, where slots 01
			// and 00 are indices 13 and 12.
			foreach (var (drag, index) in new[] { ("drag 02 EggBin", 2), ("drag 04 EggLamp|drag EggLamp EggBin", 4), ("click TrayRightButton|drag 01 EggBin", 13), ("drag 00 EggLamp|drag EggLamp EggBin", 12) })
			{
				foreach (string command in drag.Split('|')) Do(command);
				Assert.True(GameObject.Find("RemoveEggPanel") != null, drag);
				Do("click RemoveEggOKButton");
				eggs.RemoveAt(index);
				// Waiting on the local count first means the stored list is only checked after the
				// client has applied the removal.
				RunUntil(() => Data.monsterEggs.Count == eggs.Count, 10, "egg removed");
				Stored<List<MonsterEgg>>("PEgg", id, e => Dates(e).SequenceEqual(Dates(eggs)));
				Run(0.5);
			}
			// Put back: the egg goes back to its slot, nothing is sent.
			Do("drag 00 EggBin");
			Do("click RemoveEggCancelButton");
			Run(1);
			// After the cancel, the dragged egg is back at its resting place in slot 00, and the
			// local list still matches the expected 13 eggs.
			Assert.Equal(new Vector3(0, 0, -50), GameObject.Find("00").transform.GetChild(2).localPosition);
			Assert.Equal(Dates(eggs), Dates(Data.monsterEggs));
		}

		[Fact]
		public void RefillHatchEnergyWithGold()
		{
			// Each refill turns 5 G into one energy: 17 G and 8 energy become 12 G and 9, then 7 G
			// and 10.
			string id = Player("energy-a", 1, trays: 1, gold: 17, energy: 8);
			OpenTray();
			for (int i = 1; i <= 2; i++)
			{
				Do("click EggEnergyRefilButton");
				Do("click RechargeOKButton");
				RunUntil(() => Data.eggHatchEnergy == 8 + i && Data.gold == 17 - 5 * i, 10, "refill");
				Stored<int>("PEggEn", id, e => e == 8 + i);
				Stored<int>("PGold", id, g => g == 17 - 5 * i);
			}
			// At 10 energy a third tap only shows the full warning and opens no recharge panel.
			Do("click EggEnergyRefilButton");
			Assert.True(Shows("warningLabel: Energy full"));
			Assert.Null(GameObject.Find("RechargePanel"));
		}

		[Fact]
		public void BuyEggTraysAtDoublingPrices()
		{
			// Paging right past the last tray offers to buy a new one: 60 G pays 16 and then 32,
			// and leaves 12.
			string id = Player("tray-a", 1, trays: 1, gold: 60);
			OpenTray();
			foreach (var (price, trays) in new[] { (16, 2), (32, 3) })
			{
				Do("click TrayRightButton");
				Assert.True(Shows("BuyTrayLabel: Do you want to spend " + price + " G for a new tray?"));
				Do("click BuyTrayOKButton");
				RunUntil(() => Shows("TrayNumberLabel: " + trays + "/" + trays), 10, "new tray");
				Stored<int>("PEggTN", id, n => n == trays);
			}
			Stored<int>("PGold", id, g => g == 12);
			// The 12 G left don't buy a fourth tray, so the count stays at 3.
			Do("click TrayRightButton");
			Do("click BuyTrayOKButton");
			RunUntil(() => Shows("warningLabel: Not enought Gold Coin."), 10, "refusal");
			Assert.Equal(3, Data.maximumEggTrays);
		}

		[Fact]
		public void HatchingIsRefusedWithoutAnEggInTheLampWithTenMonstersOrWithoutEnergy()
		{
			// Ten monsters and no energy at once: the full-home warning shows, not the energy
			// prompt, so the monster limit is checked first.
			string id = Player("refuse-a", 1, trays: 10, energy: 0, monsters: 10);
			OpenTray();
			Do("click HatchButton");
			Assert.True(Shows("warningLabel: Please drag some egg to the hatching machine first."));
			Do("drag 00 EggLamp");
			Do("click HatchButton");
			Assert.True(Shows("warningLabel: Your home is already full."));
			// Nine more taps reach page 10; one more shows 10/10 with no offer to buy, since ten
			// trays is the cap.
			for (int page = 2; page <= 10; page++) Do("click TrayRightButton");
			Do("click TrayRightButton");
			Assert.True(Shows("TrayNumberLabel: 10/10") && GameObject.Find("BuyTrayPanel") == null, "no eleventh tray");

			id = Player("refuse-b", 1, energy: 0);
			OpenTray();
			Do("drag 00 EggLamp");
			Do("click HatchButton");
			// With an egg in the lamp and no energy, hatching opens the can't-wait panel instead,
			// and its refill leads on to the same gold recharge.
			Assert.NotNull(GameObject.Find("RechargeCantWaitPanel"));
			Do("click CantWaitRefillButton");
			Do("click RechargeOKButton");
			RunUntil(() => Data.eggHatchEnergy == 1, 10, "refill");
			Do("click HatchButton");
			RunUntil(() => Data.monster.Count == 3 && Data.eggHatchEnergy == 0, 10, "hatch");
			Stored<List<MonsterData>>("PMon", id, m => m.Count == 3);
		}

		[Fact]
		public void GashaSpinsNormalWithACouponThenGoldGoldenAndFestival()
		{
			string id = Player("gasha-a", 6, trays: 5, gold: 1774, coupon: 1);
			Do("click GashaButton");
			RunUntil(() => GameObject.Find("GashaEgg1") != null, 10, "gasha panel");
			Run(1);
			int gold = 1774, eggs = 6;
			// The coupon pays for the first single spin. The other spins cost 1754 G in total, so
			// 1774 leaves 20, and they add 49 eggs to the seeded 6, giving 55.
			foreach (var (spin, price, text) in new[] { ("Egg1", 0, "1 Gasha Token for Egg Gashapon"), ("Egg1", 5, "5 Gold for Egg Gashapon"),
				("Egg5", 22, "22 Gold for 5 Egg Gashapon"), ("Egg10", 40, "40 Gold for 10 Egg Gashapon"),
				("Golden1", 100, "100 Gold for Golden Gashapon"), ("Golden5", 450, "450 Gold for 5 Golden"), ("Golden10", 800, "800 Gold for 10 Golden"),
				("Festival1", 25, "25 Gold for Festival"), ("Festival5", 112, "112 Gold for 5 Festival"), ("Festival10", 200, "200 Gold for 10 Festival") })
			{
				Do("click Gasha" + spin);
				Assert.True(Shows("GashaConfirmLabel: Do you want to spend " + text), spin);
				Do("click GashaOKButton");
				gold -= price;
				// Takes the count from the spin's name, so "Golden10" gives "10"; that count also
				// names the show prefab the next assert looks for.
				string amount = new string(spin.Where(char.IsDigit).ToArray());
				eggs += int.Parse(amount);
				RunUntil(() => Data.gold == gold && Data.monsterEggs.Count == eggs, 10, spin);
				Assert.NotNull(GameObject.Find("GashaShow" + amount + "(Clone)"));
			}
			// The shows wait for a tap on the screen.
			Run(8.5);
			Do("tap");
			RunUntil(() => !AnimateGashaPanel.Instance.GetComponentsInChildren<Transform>().Any(x => x.name.StartsWith("GashaShow")) && Shows("warningLabel: The egg has been sent to Egg Tray."), 10, "shows end");
			// Looks up the festival's two genera from the game's local data by their ids.
			var festival = new[] { "6003", "6004" }.Select(g => (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, g));
			// The last 16 eggs come from the three festival spins (1 + 5 + 10), and each must be
			// one of those genera.
			Assert.All(Data.monsterEggs.Skip(eggs - 16), e => Assert.Contains(e.genus, festival));
			// Every egg after the six seeded ones must be marked as coming from the gasha.
			Stored<List<MonsterEgg>>("PEgg", id, e => e.Count == eggs && e.Skip(6).All(x => x.genOwner == "Gashapon"));
			Stored<int>("PGold", id, g => g == 20);
			Stored<int>("PGashaCP", id, c => c == 0);
			// With 55 eggs, ten more don't fit but five do, so the second attempt gets past the
			// tray check and fails on its 22 G price against 20 G.
			Do("click GashaEgg10");
			Assert.NotNull(GameObject.Find("GashaFullTrayPanel"));
			Do("click GashaEgg5");
			Do("click GashaOKButton");
			Assert.NotNull(GameObject.Find("GashaNoGoldPanel"));
			Assert.Equal(20, Data.gold);
		}

		/// <summary>A Facebook player past the tutorial, friends with Ann and Bob, with these eggs.</summary>
		string FbPlayer(string device, string fbId, int eggs, int gold = 50)
		{
			// These eggs are all the same, so this player's tests count eggs and check their
			// owners rather than their dates.
			return Seed.OnFarm(server, device, id => server.Set("PEgg", id, Enumerable.Range(0, eggs).Select(i => new MonsterEgg(MonsterGenus.Mimi, MonsterSpecies.Planus, 0, "")).ToList()),
				gold: gold, fbUser: fbId, friends: Seed.Friends(server, "friends", ("11", "Ann", true), ("12", "Bob", true)));
		}

		[Fact]
		public void EggsFromFacebookFriendsHatchNowAndShare()
		{
			string id = FbPlayer("fb-a", "501", 0);
			Do("click EggGenButton");
			RunUntil(() => GameObject.Find("ABob") != null, 10, "friends");
			Run(1);
			foreach (string friend in new[] { "Ann", "Bob" })
			{
				if (friend == "Bob")
				{
					// The first tap brings Bob to the centre, the second picks him.
					Do("click ABob");
					// The wait reads the carousel's centred button, whose facebookID holds the
					// friend's name here.
					RunUntil(() => AnimateEggGenPanel.Instance.eggGenButtonReference.facebookID == "Bob", 10, "Bob centred");
				}
				Do("click A" + friend);
				RunUntil(() => GameObject.Find("EggGenConfirmPanel") != null, 10, "confirm");
				Do("click EggGenOKButton");
				RunUntil(() => GameObject.Find("AskHatchPanel") != null, 10, "ask to hatch");
				Assert.Equal(friend, Data.monsterEggs.Last().genOwner);
				// genFrom 1 marks an egg made from a friend; its owner is that friend's name.
				Stored<List<MonsterEgg>>("PEgg", id, e => e.Count > 0 && e.Last().genOwner == friend && e.Last().genFrom == 1);
				// Ann's egg is kept for later; Bob's is hatched at once below.
				if (friend == "Ann") Do("click HatchLaterButton");
			}
			// The egg is read before hatching because hatching removes it from the list.
			MonsterEgg egg = Data.monsterEggs.Last();
			Do("click HatchNowButton");
			RunUntil(() => Data.monster.Count == 3 && Shows("GenGenusLabel: " + egg.genus), 15, "hatch");
			// Only Ann's egg stays in the tray after Bob's hatches.
			Stored<List<MonsterEgg>>("PEgg", id, e => e.Count == 1 && e[0].genOwner == "Ann");
			Stored<List<MonsterData>>("PMon", id, m => m.Count == 3 && m[2].genus == egg.genus && m[2].species == egg.species);

			// Share the monster on the player's wall.
			string picture = MonsterParameterLocalData.Instance.GetLocalData(true, (int)egg.genus).id + "_" + MonsterParameterLocalData.Instance.GetLocalData(false, (int)egg.species).id + ".jpg";
			// The feed call is checked through what it prints, so the console is redirected while
			// it runs and restored in the finally block, even if the send throws.
			var log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try { Do("send eggGenUI shareButtonClick"); Run(0.5); }
			finally { Console.SetOut(console); }
			Assert.Contains("[FB] Feed \"" + egg.genus + " " + egg.species + "\"", log.ToString());
			Assert.Contains("/" + picture, log.ToString());
			// The feed's id starts with the player's Facebook id, 501.
			Assert.Contains("{\"id\":\"501_", log.ToString());
		}

		[Fact]
		public void AFullTrayOrTooLittleGoldIsRefusedAndTheServerAnswersTheRefusal()
		{
			string id = FbPlayer("fb-b", "502", 12, gold: 3);
			Do("click EggGenButton");
			RunUntil(() => GameObject.Find("AAnn") != null, 10, "friends");
			Run(1);
			Do("click AAnn");
			// Twelve eggs fill this player's tray, so the client stops at the full-tray panel.
			Assert.NotNull(GameObject.Find("EggGenFullTrayPanel"));
			// The server refuses too (it used to send a null egg, which can't be sent, so no answer came).
			PlayerLocalData.Instance.GenEggFromFBID("Ann");
			RunUntil(() => Shows("warningLabel: Cannot Generate monster's egg!"), 10, "refusal");
			Do("click EggGenVisitTrayButton");
			RunUntil(() => GameObject.Find("RemoveEggCancelButton") == null && GameObject.Find("00") != null, 10, "egg tray");
			Run(1);
			Do("drag 00 EggBin");
			Do("click RemoveEggOKButton");
			Stored<List<MonsterEgg>>("PEgg", id, e => e.Count == 11);
			// The direct request skips the client's gold check; with 3 G the server refuses, and
			// both the egg count and the gold stay as they were.
			PlayerLocalData.Instance.GenEggFromGasha(0, 1);
			RunUntil(() => Shows("warningLabel: Error Occur. Generate Egg From Gasha Fail.."), 10, "refusal");
			Assert.Equal(11, Data.monsterEggs.Count);
			Assert.Equal(3, Data.gold);
		}
	}
}
