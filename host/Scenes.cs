// What each scene and prefab holds: the objects the code looks up itself (singletons, tagged XxxLocalData
// holders, FindObjectOfType targets, the buttons a player presses) and the fields their inspectors set.
// Every other inspector reference is a blank placeholder filled in by the engine stand-in.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public const string GameVersion = "0.01";

		/// <summary>Registers the scenes of a build and returns the first one, or null for an unknown build.</summary>
		public static string Register(string build)
		{
			switch (build)
			{
				case "server":
					Engine.RegisterScene("Server", Server);
					return "Server";
				case "client":
					Engine.RegisterScene("MainOnline", MainOnline);
					RegisterClientScenes();
					RegisterPlayerPrefab();
					return "MainOnline";
				case "book":
					Engine.RegisterScene("BookApp", BookApp);
					return "BookApp";
				case "admin":
					Engine.RegisterScene("Admin", Admin);
					RegisterPlayerPrefab();
					return "Admin";
				case "event":
					Engine.RegisterScene("Event", Event);
					RegisterPlayerPrefab();
					return "Event";
			}
			return null;
		}

		public static GameObject Obj(string name, string tag = null)
		{
			var go = new GameObject(name);
			if (tag != null) go.tag = tag;
			return go;
		}

		public static GameObject Obj(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.parent = parent;
			return go;
		}

		/// <summary>The player object (PlayerData + PlayerLocalData + network view) that the server instantiates for each player.</summary>
		static void RegisterPlayerPrefab()
		{
			GameObject prefab = null;
			Engine.Build(() =>
			{
				prefab = Obj("Player");
				prefab.AddComponent<uLink.NetworkView>();
				prefab.AddComponent<PlayerData>().gameVersion = GameVersion;
				prefab.AddComponent<PlayerLocalData>();
				Engine.MakePrefab(prefab);
			});
			uLink.Network.RegisterPrefab("Player", prefab);
		}

		static void DataHolders()
		{
			Data.Holder<ItemLocalData>();
			Data.Holder<ThemeLocalData>();
			Data.Holder<MonsterParameterLocalData>();
			Data.Holder<MissionLocalData>();
			Data.Holder<CashItemLocalData>();
			Data.Holder<AchievementLocalData>();
			Data.Holder<BattleTeamLocalData>();
		}

		static void Server()
		{
			Obj("CurrentPlayer").AddComponent<CurrentPlayer>();
			GameObject admin = Obj("AdminScript");
			admin.AddComponent<uLink.NetworkView>().viewID = new uLink.NetworkViewID(AdminViewID);
			admin.AddComponent<AdminScript>().serverPort = ServerPort;
			Obj("SaleEventLocalData").AddComponent<SaleEventLocalData>().fileName = Data.PathOf("SaleEvent.xml");
			Obj("FestivalEventLocalData").AddComponent<FestivalEventLocalData>().fileName = Data.PathOf("FestivalEvent.xml");
			DataHolders();
			RegisterPlayerPrefab();
		}

		/// <summary>Where the server runs: the settings SERVER_HOST (default localhost) and SERVER_PORT (default 7100, the
		/// port ClientLogic names); the inspectors of AdminScript and of the clients point at them.</summary>
		static string ServerHost { get { return Environment.GetEnvironmentVariable("SERVER_HOST") ?? "localhost"; } }
		static int ServerPort { get { return int.Parse(Environment.GetEnvironmentVariable("SERVER_PORT") ?? "7100"); } }
		const int AdminViewID = 1;

		static void MainOnline()
		{
			GameObject client = Obj("ClientLogic");
			ClientLogic logic = client.AddComponent<ClientLogic>();
			logic.serverIP = ServerHost;
			logic.serverPort = ServerPort;
			client.AddComponent<OptionSetting>().gameVersion = GameVersion;
			client.AddComponent<InAppBillingEventListener>();
			Obj("Main Camera", "MainCamera").AddComponent<Camera>();
			MainManager main = Obj("MainManager").AddComponent<MainManager>();
			Data.Holder<ThemeLocalData>();
			Obj("GuestButton").AddComponent<LoginButtonClick>().isGustLogin = true;
			Obj("FacebookButton").AddComponent<LoginButtonClick>().isFacebookLogin = true;
			Obj("FacebookNewGameButton").AddComponent<LoginButtonClick>().isFacebookNewGame = true;
			Obj("FacebookLogoutButton").AddComponent<LoginButtonClick>().isFacebookLogout = true;
			Obj("ErrorOKButton").AddComponent<ErrorOKButtonMainMenu>();
		}
	}
}
