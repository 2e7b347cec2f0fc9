// What each scene and prefab holds: the objects the code looks up itself (singletons, tagged XxxLocalData
// holders, FindObjectOfType targets, the buttons a player presses) and the fields their inspectors set.
// Every other inspector reference is a blank placeholder filled in by the engine stand-in.
using System;
using System.Collections.Generic;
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

		// The pieces every area's scenes are built of. A button is an object with its click script (the typed commands tap
		// it without a collider).

		static UILabel Label(string name, Transform parent, string text = null)
		{
			UILabel label = Obj(name, parent).AddComponent<UILabel>();
			if (text != null) label.text = text;
			return label;
		}

		/// <summary>A button with its click script, which set (if any) sets up.</summary>
		static T Button<T>(string name, Transform parent, Action<T> set = null) where T : Component
		{
			T button = Obj(name, parent).AddComponent<T>();
			if (set != null) set(button);
			return button;
		}

		/// <summary>A button that hides one panel and shows another; a Facebook-only one leaves guests where they are.</summary>
		static ChangeUIButtonClick Switch(string name, Transform parent, GameObject hide, GameObject show, bool facebookOnly = false)
		{
			ChangeUIButtonClick change = Button<ChangeUIButtonClick>(name, parent);
			change.hideUI = hide;
			change.showUI = show;
			change.isNotChangeWhenGuest = facebookOnly;
			return change;
		}

		/// <summary>A button that only hides a popup over the scene (the warning, the credits), as a scene's click setting
		/// the popup inactive does.</summary>
		static GameObject Close(string name, Transform parent, GameObject popup)
		{
			GameObject button = Obj(name, parent);
			UIEventListener.Get(button).onClick = go => NGUITools.SetActiveSelf(popup, false);
			return button;
		}

		/// <summary>A panel or popup that starts hidden; fill (if any) builds what it holds first.</summary>
		static GameObject Hidden(string name, Transform parent = null, Action<GameObject> fill = null)
		{
			GameObject go = Obj(name, parent);
			if (fill != null) fill(go);
			go.SetActive(false);
			return go;
		}

		/// <summary>A hidden dialog: its text (named label, else name + "Label"), its OK button (set(button, true)) and its
		/// cancel button (set(button, false)); a button without a name is left out.</summary>
		static GameObject Dialog<T>(string name, Transform parent, out UILabel text, string ok = null, string cancel = null, Action<T, bool> set = null, string label = null) where T : Component
		{
			GameObject dialog = Hidden(name, parent);
			text = Label(label ?? name + "Label", dialog.transform);
			if (ok != null) set(Button<T>(ok, dialog.transform), true);
			if (cancel != null) set(Button<T>(cancel, dialog.transform), false);
			return dialog;
		}

		/// <summary>A hidden popup (or button group) name + "ConfirmPanel" with its name + "OKButton", which ok sets up, and its name + "CancelButton".</summary>
		static GameObject Confirm<T>(string name, Transform parent, Action<T> ok) where T : Component
		{
			GameObject panel = Hidden(name + "ConfirmPanel", parent);
			Button(name + "OKButton", panel.transform, ok);
			Button<T>(name + "CancelButton", panel.transform);
			return panel;
		}

		/// <summary>A carousel: a scroll view (with its panel) holding the list whose centred child is the chosen one; a grid
		/// lays the list out, else its owner places the children.</summary>
		static UICenterOnChild Carousel(string view, string list, Transform parent, bool grid = true)
		{
			GameObject scroll = Obj(view, parent);
			scroll.AddComponent<UIPanel>();
			scroll.AddComponent<UIScrollView>();
			GameObject children = Obj(list, scroll.transform);
			if (grid) children.AddComponent<UIGrid>();
			return children.AddComponent<UICenterOnChild>();
		}

		/// <summary>A list's two arrows (ItemArrowButtonClick, prefix + "LeftArrow" / "RightArrow"); flag names the panel's list.</summary>
		static void ListArrows(string prefix, Transform panel, Action<ItemArrowButtonClick> flag)
		{
			foreach (bool right in new[] { false, true })
				Button<ItemArrowButtonClick>(prefix + (right ? "RightArrow" : "LeftArrow"), panel, b => { flag(b); b.isRightButton = right; });
		}

		/// <summary>The letter filter of a friend list: a button per letter ("All", A to Z, "#"; each a label the panel greys out
		/// when no friend's name starts with it) and the frame that moves onto the chosen one, which it returns.</summary>
		static GameObject Letters(Transform panel, bool eggGen)
		{
			GameObject frame = Obj("selectedFrameAlphabet", panel);
			Obj("frameSprite", frame.transform).AddComponent<UISprite>();
			var letters = new List<string> { "All", "#" };
			for (char c = 'A'; c <= 'Z'; c++) letters.Add(c.ToString());
			for (int i = 0; i < letters.Count; i++)
			{
				UILabel label = Label(letters[i], panel, letters[i]);
				label.transform.localPosition = new Vector3(40f * i, 300f, 0f);
				AnotherFBAlphabetButtonClick letter = label.gameObject.AddComponent<AnotherFBAlphabetButtonClick>();
				letter.firstCharacter = letters[i];
				letter.isInEggGen = eggGen;
				letter.isInFriends = !eggGen;
			}
			return frame;
		}

		/// <summary>A prefab (kept out of the scene) that the callback fills.</summary>
		static GameObject Prefab(string name, Action<GameObject> fill)
		{
			GameObject prefab = null;
			Engine.Build(() =>
			{
				prefab = Obj(name);
				fill(prefab);
				Engine.MakePrefab(prefab);
			});
			return prefab;
		}

		/// <summary>An egg material for each rarity, named after it (the egg lists are indexed by rarity).</summary>
		static List<Material> RarityMaterials()
		{
			var list = new List<Material>();
			foreach (Rarity r in Enum.GetValues(typeof(Rarity))) list.Add(new Material((Shader)null) { name = r.ToString() });
			return list;
		}

		/// <summary>The player object (PlayerData + PlayerLocalData + network view) that the server instantiates for each player.</summary>
		static void RegisterPlayerPrefab()
		{
			uLink.Network.RegisterPrefab("Player", Prefab("Player", p =>
			{
				p.AddComponent<uLink.NetworkView>();
				p.AddComponent<PlayerData>().gameVersion = GameVersion;
				p.AddComponent<PlayerLocalData>();
			}));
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
			// The error dialog: its text, and its OK (retries the login, opens the store, or goes back to the login buttons).
			main.errorPanel = Hidden("errorPanel", null, p =>
			{
				main.errorText = Label("errorText", p.transform);
				Button<ErrorOKButtonMainMenu>("ErrorOKButton", p.transform, b => { b.ErrorLabel = main.errorText; b.GameUrl = "https://store.example/"; });
			});
		}
	}
}
