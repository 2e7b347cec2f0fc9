// Makes players for the tests: a new guest logs in through the game (which writes every bucket), then the
// store gets the data the tutorial's jobs would have written (tutorial step, monsters, money).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static Game.Tests.Client;

namespace Game.Tests
{
	public static class Seed
	{
		/// <summary>A guest past the tutorial with these monsters (genus/species pairs); returns his game id.</summary>
		public static string FarmPlayer(ServerProcess server, string device, int silver = 20000, int gold = 500, int tutorialStep = 6, params (MonsterGenus, MonsterSpecies, bool)[] monsters)
		{
			Start(server, device);
			LoginAsGuest("NewGameScene");
			string id = server.Get<string>("PID", "G" + device);
			var list = new List<MonsterData>();
			foreach (var m in monsters.Length > 0 ? monsters : new[] { (MonsterGenus.Mimi, MonsterSpecies.Planus, true), (MonsterGenus.Mimi, MonsterSpecies.Planus, false) })
				list.Add(new MonsterData(m.Item1, m.Item2, m.Item3));
			uLink.Network.Disconnect();
			Run(1);
			server.Set("PMon", id, list);
			server.Set("PTut", id, tutorialStep);
			server.Set("PSilver", id, silver);
			server.Set("PGold", id, gold);
			return id;
		}
	}
}
