// The tutorial's scenes: choosing the first monster (NewGameScene) and the tutorial farm (FarmStart).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The starters stand in a row of groups (one monster each, tapped with `click Mimi`); the prompt's
		/// Yes, the name's submit and the error's OK are EventDelegates on StartPlayManager (`send StartPlayManager ...`).</summary>
		static void NewGameScene()
		{
			Camera();
			Data.Holder<MonsterParameterLocalData>();
			Data.Holder<MonsterPrefabsLocalData>();
			var groups = new List<GameObject>();
			foreach (var starter in new[] { (MonsterGenus.Mimi, MonsterSpecies.Planus), (MonsterGenus.Alpaca, MonsterSpecies.Orca) })
			{
				GameObject group = Obj("group" + groups.Count);
				group.transform.localPosition = new Vector3(10f * groups.Count, 0f, 0f);
				GameObject monster = Obj(starter.Item1.ToString(), group.transform);
				monster.AddComponent<CustomAnimation>();
				SelectCharacterClick select = monster.AddComponent<SelectCharacterClick>();
				select.genus = starter.Item1;
				select.species = starter.Item2;
				groups.Add(group);
			}
			GameObject ask = Obj("askUseMonsterUI");
			Label("askUseMonsterLabel", ask.transform);
			GameObject naming = Obj("nameInputUI");
			Obj("nameInput", naming.transform).AddComponent<UIInput>();
			GameObject error = Obj("errorUI");
			Label("errorLabel", error.transform);
			Label("genusLabel", null, groups[0].transform.GetChild(0).name);
			GameObject spotlight = Obj("spotlightObject"), wall = Obj("wallScreen");
			Obj("StartPlayManager").AddComponent<StartPlayManager>().monsterGroupTransforms = groups;
			foreach (GameObject panel in new[] { ask, naming, error, spotlight, wall }) panel.SetActive(false);
		}

		/// <summary>The tutorial farm. Step 1 is a tap on the monster (`tap`); step 2 opens the item panel from the three-button
		/// menu (feedButton), step 3 the egg generator and step 4 the egg tray from the main menu (menuButton, eggGenButton,
		/// eggTrayButton). Tutorial messages go on with a tap anywhere.</summary>
		static void FarmStart()
		{
			Camera().AddComponent<CameraScript>();
			ClientData();
			GameObject manager = Obj("FarmStartManager");
			manager.AddComponent<FarmReference>();
			manager.AddComponent<FarmStartManager>();
			Label("tutorialLabel", Obj("tutorialFrame").transform);
			WarningPopup();
			GameObject threeButtons = Obj("threeButtonMenuUI"), bottom = Obj("bottomUI"), menu = Obj("mainMenuUI");
			GameObject itemUI = Obj("itemUI"), eggGenUI = Obj("eggGenUI"), eggTrayUI = Obj("eggTrayUI");
			// A menu's button that hides it and shows a panel; the tutorial turns it on and off by its collider.
			void MenuButton(string name, GameObject parent, GameObject show) { Switch(name, parent.transform, parent, show).gameObject.AddComponent<BoxCollider>(); }
			MenuButton("feedButton", threeButtons, itemUI);
			MenuButton("menuButton", bottom, menu);
			MenuButton("foodButton", menu, itemUI);
			MenuButton("eggGenButton", menu, eggGenUI);
			MenuButton("eggTrayButton", menu, eggTrayUI);
			menu.AddComponent<AnimateMainMenuUIOnTutorial>();
			TutorialItemPanel(itemUI);
			TutorialEggGenPanel(eggGenUI);
			TutorialEggTray(eggTrayUI);
			foreach (GameObject panel in new[] { threeButtons, bottom, menu, eggGenUI, eggTrayUI, Obj("optionUI") }) panel.SetActive(false);
		}

		/// <summary>A carousel entry (made a prefab once the caller adds its data): the scripts, and the child it scales.</summary>
		static GameObject Entry<T, TData>(string name, out TData data, out GameObject child) where T : Component where TData : Component
		{
			GameObject entry = Obj(name);
			entry.AddComponent<T>();
			data = entry.AddComponent<TData>();
			child = Obj("label", entry.transform);
			return entry;
		}

		/// <summary>The item panel: food carousel (entries named after the food), the feed prompt and its OK (FeedOKButton).</summary>
		static void TutorialItemPanel(GameObject itemUI)
		{
			AnimateItemPanel panel = itemUI.AddComponent<AnimateItemPanel>();
			panel.foodGridParent = Carousel("foodGridParentView", "foodGridParent", itemUI.transform).transform;
			panel.itemGridParent = Carousel("itemGridParentView", "itemGridParent", itemUI.transform).transform;
			ItemButtonReference reference;
			GameObject child;
			panel.itemButtonPrefab = Engine.MakePrefab(Entry<ManageScaleButton, ItemButtonReference>("itemButtonPrefab", out reference, out child));
			panel.confirmPanel = Dialog<ItemFeedButtonClick>("confirmPanel", itemUI.transform, out panel.confirmTextLabel, "FeedOKButton", null, (b, ok) => b.isOKButton = ok);
		}

		/// <summary>The egg generator: friend carousel (entries "A" + name), the prompt and its OK (GenEggOKButton), and the
		/// tutorial's "sent to the tray" notice whose OK is an EventDelegate (`send eggGenUI OnTutorailConfirmClick`).</summary>
		static void TutorialEggGenPanel(GameObject eggGenUI)
		{
			AnimateEggGenPanel panel = eggGenUI.AddComponent<AnimateEggGenPanel>();
			panel.centerOnChild = Carousel("friendGridView", "friendGrid", eggGenUI.transform);
			EggGenButtonReference reference;
			GameObject label;
			GameObject entry = Entry<ManageScaleFacebookButton, EggGenButtonReference>("buttonPrefabs", out reference, out label);
			reference.label = label.AddComponent<UILabel>();
			panel.buttonPrefabs = Engine.MakePrefab(entry);
			panel.eggRarityMat = RarityMaterials();
			panel.confirmPanel = Dialog<EggGenConfirmButtonClick>("confirmEggGenPanel", eggGenUI.transform, out panel.confirmTextLabel, "GenEggOKButton", null, (b, ok) => b.isOKButton = ok);
			panel.showEggGenSendToTrayTutorialPanel = Dialog<Component>("showEggGenSendToTrayTutorialPanel", eggGenUI.transform, out UILabel notice);
			notice.text = "The egg has been sent to Egg Tray.";
		}

		/// <summary>The egg tray: 12 slots (named "00".."11" once filled), the lamp in front of them (awake before the tray
		/// first opens; an egg pressed and released on its slot drops into it), the hatch button (HatchButton), and the
		/// naming input (`type inputNameUIPanel NAME`, `send eggTrayUI OnSubmitInput`) with its OK (NameOKButton) and its error's
		/// OK (NameErrorOKButton).</summary>
		static void TutorialEggTray(GameObject eggTrayUI)
		{
			EggTrayManager tray = eggTrayUI.AddComponent<EggTrayManager>();
			GameObject slots = Obj("eggParent", eggTrayUI.transform);
			slots.AddComponent<UIGrid>();
			slots.transform.localPosition = new Vector3(0f, 100f, 0f);
			for (int i = 0; i < 12; i++) Obj("box", slots.transform).AddComponent<EggInTrayButtonClick>();
			GameObject egg = Obj("eggObjPrefab"), model = Obj("egg", egg.transform);
			egg.AddComponent<Animation>();
			model.AddComponent<Animation>();
			tray.eggObjPrefab = Engine.MakePrefab(egg);
			GameObject lamp = Obj("lampObj");
			lamp.transform.localPosition = slots.transform.localPosition;
			lamp.AddComponent<BoxCollider>().size = new Vector3(10000f, 10000f, 1f);
			lamp.AddComponent<LampButtonClick>();
			Button<HatchButtonClick>("HatchButton", eggTrayUI.transform);
			tray.eggMat = RarityMaterials();
			GameObject naming = Obj("namingPanel", eggTrayUI.transform);
			Obj("inputNameUIPanel", naming.transform).AddComponent<UIInput>();
			naming.SetActive(false);
			tray.confirmNamePanel = Dialog<NamingMonsterConfirmButtonClick>("confirmNamePanel", eggTrayUI.transform, out tray.confirmNameLabel, "NameOKButton", null, (b, ok) => b.isOKButton = ok);
			tray.errorNamePanel = Dialog<NamingMonsterConfirmButtonClick>("errorNamePanel", eggTrayUI.transform, out UILabel error, "NameErrorOKButton", null, (b, ok) => b.isNamingError = true);
			error.text = "Name must be between 2 to 20 characters.";
		}
	}
}
