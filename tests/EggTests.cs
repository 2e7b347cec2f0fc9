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
	public sealed class FestivalServer : IDisposable
	{
		public readonly ServerProcess Server;

		public FestivalServer()
		{
			string data = ServerProcess.NewDir();
			foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
				File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
			string festival = Path.Combine(data, "FestivalEvent.xml");
			File.WriteAllText(festival, File.ReadAllText(festival)
				.Replace("<StartYear>2015", "<StartYear>" + (DateTime.UtcNow.Year - 1)).Replace("<EndYear>2015", "<EndYear>" + (DateTime.UtcNow.Year + 1)));
			Server = new ServerProcess(dataDir: data);
		}

		public void Dispose() { Server.Dispose(); }
	}

	public class EggTests : IClassFixture<FestivalServer>
	{
		readonly ServerProcess server;

		public EggTests(FestivalServer fixture) { server = fixture.Server; }

		static readonly MonsterGenus[] Genera = { MonsterGenus.Mimi, MonsterGenus.Alpaca, MonsterGenus.Teddi };

		/// <summary>A guest past the tutorial with these eggs (genus by turns, so each egg is told by its genus and date).</summary>
		string Player(string device, int eggs, int trays = 2, int gold = 500, int energy = 10, int monsters = 2)
		{
			string id = Seed.FarmPlayer(server, device, gold: gold, monsters: Enumerable.Repeat((MonsterGenus.Mimi, MonsterSpecies.Planus, true), monsters).ToArray());
			var list = new List<MonsterEgg>();
			for (int i = 0; i < eggs; i++)
				list.Add(new MonsterEgg(Genera[i % Genera.Length], MonsterSpecies.Planus, 0, "", new DateTime(2020, 1, 1).AddDays(i)));
			server.Set("PEgg", id, list);
			server.Set("PEggTN", id, trays);
			server.Set("PEggEn", id, energy);
			Start(server, device);
			LoginAsGuest("Farm");
			return id;
		}

		static void OpenTray()
		{
			Do("click EggTrayButton");
			RunUntil(() => EggTrayManager.Instance != null && EggTrayManager.Instance.gameObject.activeSelf && GameObject.Find("00") != null, 10, "egg tray");
			Run(1);
		}

		List<MonsterEgg> Eggs(string id) { return server.Get<List<MonsterEgg>>("PEgg", id); }

		/// <summary>Waits until the server's store holds a value that passes the check (its writes finish after it answers).</summary>
		void Stored<T>(string bucket, string id, Func<T, bool> check)
		{
			RunUntil(() => { try { return check(server.Get<T>(bucket, id)); } catch (Exception) { return false; } }, 10, bucket + " in the store");
		}

		static IEnumerable<DateTime> Dates(IEnumerable<MonsterEgg> eggs) { return eggs.Select(e => e.genDate); }

		[Fact]
		public void HatchFromTheTrayOnPagesOneAndTwo()
		{
			string id = Player("hatch-a", 14);
			List<MonsterEgg> eggs = Eggs(id);
			OpenTray();
			Do("click TrayRightButton");
			Do("drag 01 EggLamp");
			Do("click HatchButton");
			RunUntil(() => Data.monster.Count == 3 && Shows("TrayGenusLabel: Alpaca"), 15, "hatched monster");
			eggs.RemoveAt(13);
			Stored<List<MonsterEgg>>("PEgg", id, e => Dates(e).SequenceEqual(Dates(eggs)));
			Stored<List<MonsterData>>("PMon", id, m => m.Count == 3 && m[2].genus == MonsterGenus.Alpaca);
			Stored<List<MyBook>>("PBook", id, b => b.Any(x => x.genusID == "1002"));
			Stored<List<ScoreEntry>>("PMedal", id, m => m.Any(x => x.Name == "1002"));
			Stored<int>("PEggEn", id, e => e == 9);
			Stored<int>("PAchHE", id, n => n == 1);
			Assert.Equal(9, Data.eggHatchEnergy);
			RunUntil(() => GameObject.Find("TrayNameInput") != null, 15, "naming");
			Do("type TrayNameInput Bob");
			Do("send eggTrayUI OnSubmitInput");
			Do("click TrayNameOKButton");
			Stored<List<MonsterData>>("PMon", id, m => m[2].monsterName == "Bob");

			Start(server, "hatch-a");
			LoginAsGuest("Farm");
			OpenTray();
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
			foreach (var (drag, index) in new[] { ("drag 02 EggBin", 2), ("drag 04 EggLamp|drag EggLamp EggBin", 4), ("click TrayRightButton|drag 01 EggBin", 13), ("drag 00 EggLamp|drag EggLamp EggBin", 12) })
			{
				foreach (string command in drag.Split('|')) Do(command);
				Assert.True(GameObject.Find("RemoveEggPanel") != null, drag);
				Do("click RemoveEggOKButton");
				eggs.RemoveAt(index);
				RunUntil(() => Data.monsterEggs.Count == eggs.Count, 10, "egg removed");
				Stored<List<MonsterEgg>>("PEgg", id, e => Dates(e).SequenceEqual(Dates(eggs)));
				Run(0.5);
			}
			// Put back: the egg goes back to its slot, nothing is sent.
			Do("drag 00 EggBin");
			Do("click RemoveEggCancelButton");
			Run(1);
			Assert.Equal(new Vector3(0, 0, -50), GameObject.Find("00").transform.GetChild(2).localPosition);
			Assert.Equal(Dates(eggs), Dates(Data.monsterEggs));
		}

		[Fact]
		public void RefillHatchEnergyWithGold()
		{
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
			Do("click EggEnergyRefilButton");
			Assert.True(Shows("warningLabel: Energy full"));
			Assert.Null(GameObject.Find("RechargePanel"));
		}

		[Fact]
		public void BuyEggTraysAtDoublingPrices()
		{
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
			Do("click TrayRightButton");
			Do("click BuyTrayOKButton");
			RunUntil(() => Shows("warningLabel: Not enought Gold Coin."), 10, "refusal");
			Assert.Equal(3, Data.maximumEggTrays);
		}

		[Fact]
		public void HatchingIsRefusedWithoutAnEggInTheLampWithTenMonstersOrWithoutEnergy()
		{
			string id = Player("refuse-a", 1, trays: 10, energy: 0, monsters: 10);
			OpenTray();
			Do("click HatchButton");
			Assert.True(Shows("warningLabel: Please drag some egg to the hatching machine first."));
			Do("drag 00 EggLamp");
			Do("click HatchButton");
			Assert.True(Shows("warningLabel: Your home is already full."));
			for (int page = 2; page <= 10; page++) Do("click TrayRightButton");
			Do("click TrayRightButton");
			Assert.True(Shows("TrayNumberLabel: 10/10") && GameObject.Find("BuyTrayPanel") == null, "no eleventh tray");

			id = Player("refuse-b", 1, energy: 0);
			OpenTray();
			Do("drag 00 EggLamp");
			Do("click HatchButton");
			Assert.NotNull(GameObject.Find("RechargeCantWaitPanel"));
			Do("click CantWaitRefillButton");
			Do("click RechargeOKButton");
			RunUntil(() => Data.eggHatchEnergy == 1, 10, "refill");
			Do("click HatchButton");
			RunUntil(() => Data.monster.Count == 3 && Data.eggHatchEnergy == 0, 10, "hatch");
			Stored<List<MonsterData>>("PMon", id, m => m.Count == 3);
		}
	}
}
