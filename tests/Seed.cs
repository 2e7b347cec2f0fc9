// Makes players for the tests: a new player logs in through the game (which writes every bucket), then the
// store gets the data the tutorial's jobs would have written (tutorial step, monsters, money).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Game.Tests.Client;

namespace Game.Tests
{
	public static class Seed
	{
		/// <summary>A player past the tutorial with these monsters (genus, species, male), made by the game's guest login,
		/// or its Facebook login for fbUser (with the friends file, if any); returns his game id.</summary>
		public static string FarmPlayer(ServerProcess server, string device, int silver = 20000, int gold = 500, int tutorialStep = 6, string fbUser = null, string friends = null, params (MonsterGenus, MonsterSpecies, bool)[] monsters)
		{
			var pair = new[] { (MonsterGenus.Mimi, MonsterSpecies.Planus, true), (MonsterGenus.Mimi, MonsterSpecies.Planus, false) };
			return FarmPlayer(server, device, () => (monsters.Length > 0 ? monsters : pair).Select(m => new MonsterData(m.Item1, m.Item2, m.Item3)).ToList(), silver, gold, tutorialStep, fbUser, friends);
		}

		/// <summary>As FarmPlayer, with the monsters the callback makes (while the game's data is loaded).</summary>
		public static string FarmPlayer(ServerProcess server, string device, Func<List<MonsterData>> monsters, int silver = 20000, int gold = 500, int tutorialStep = 6, string fbUser = null, string friends = null)
		{
			Start(server, device, fbUser, friends);
			if (fbUser == null) LoginAsGuest("NewGameScene");
			else LoginWithFacebook("NewGameScene");
			string id = server.Get<string>("PID", fbUser == null ? "G" + device : "F" + fbUser);
			List<MonsterData> list = monsters();
			uLink.Network.Disconnect();
			Run(1);
			server.Set("PMon", id, list);
			server.Set("PTut", id, tutorialStep);
			server.Set("PSilver", id, silver);
			server.Set("PGold", id, gold);
			return id;
		}

		/// <summary>As FarmPlayer, with the buckets seed writes (given the game id), then logged in on the farm; returns his game id.</summary>
		public static string OnFarm(ServerProcess server, string device, Action<string> seed = null, int silver = 20000, int gold = 500, int tutorialStep = 6, string fbUser = null, string friends = null, params (MonsterGenus, MonsterSpecies, bool)[] monsters)
		{
			string id = FarmPlayer(server, device, silver, gold, tutorialStep, fbUser, friends, monsters);
			seed?.Invoke(id);
			Start(server, device, fbUser, friends);
			if (fbUser == null) LoginAsGuest("Farm");
			else LoginWithFacebook("Farm");
			return id;
		}

		/// <summary>A friends file for the Facebook stand-in: players (installed) and friends to invite.</summary>
		public static string Friends(ServerProcess server, string name, params (string id, string name, bool installed)[] friends)
		{
			string file = Path.Combine(server.Dir, name + ".json");
			File.WriteAllText(file, "[" + string.Join(",", friends.Select(f => "{\"id\":\"" + f.id + "\",\"name\":\"" + f.name + "\",\"installed\":" + (f.installed ? "true" : "false") + "}")) + "]");
			return file;
		}
	}
}
