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
			Obj("askUseMonsterLabel", ask.transform).AddComponent<UILabel>();
			GameObject naming = Obj("nameInputUI");
			Obj("nameInput", naming.transform).AddComponent<UIInput>();
			GameObject error = Obj("errorUI");
			Obj("errorLabel", error.transform).AddComponent<UILabel>();
			Obj("genusLabel").AddComponent<UILabel>().text = groups[0].transform.GetChild(0).name;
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
			Obj("tutorialLabel", Obj("tutorialFrame").transform).AddComponent<UILabel>();
			GameObject threeButtons = Obj("threeButtonMenuUI"), bottom = Obj("bottomUI"), menu = Obj("mainMenuUI");
			GameObject itemUI = Obj("itemUI"), eggGenUI = Obj("eggGenUI"), eggTrayUI = Obj("eggTrayUI");
			Switch("feedButton", threeButtons, threeButtons, itemUI);
			Switch("menuButton", bottom, bottom, menu);
			Switch("foodButton", menu, menu, itemUI);
			Switch("eggGenButton", menu, menu, eggGenUI);
			Switch("eggTrayButton", menu, menu, eggTrayUI);
			menu.AddComponent<AnimateMainMenuUIOnTutorial>();
			TutorialItemPanel(itemUI);
			TutorialEggGenPanel(eggGenUI);
			TutorialEggTray(eggTrayUI);
			foreach (GameObject panel in new[] { threeButtons, bottom, menu, eggGenUI, eggTrayUI, Obj("optionUI") }) panel.SetActive(false);
		}

		static GameObject Switch(string name, GameObject parent, GameObject hide, GameObject show)
		{
			GameObject button = Obj(name, parent.transform);
			button.AddComponent<BoxCollider>();
			ChangeUIButtonClick click = button.AddComponent<ChangeUIButtonClick>();
			click.hideUI = hide;
			click.showUI = show;
			return button;
		}

		/// <summary>A scroll view holding a grid whose centred child is the chosen one.</summary>
		static Transform Carousel(string name, GameObject parent)
		{
			GameObject view = Obj(name + "View", parent.transform);
			view.AddComponent<UIScrollView>();
			GameObject grid = Obj(name, view.transform);
			grid.AddComponent<UIGrid>();
			grid.AddComponent<UICenterOnChild>();
			return grid.transform;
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

		/// <summary>A dialog (inactive) with its label and OK button; the panel's own fields are set, as names repeat across panels.</summary>
		static GameObject Dialog<T>(string name, GameObject parent, out UILabel label, string ok = null, System.Action<T> set = null) where T : Component
		{
			GameObject dialog = Obj(name, parent.transform);
			label = Obj(name + "Label", dialog.transform).AddComponent<UILabel>();
			if (ok != null) set(Obj(ok, dialog.transform).AddComponent<T>());
			dialog.SetActive(false);
			return dialog;
		}

		static List<Material> RarityMaterials()
		{
			var list = new List<Material>();
			foreach (Rarity r in System.Enum.GetValues(typeof(Rarity))) list.Add(new Material((Shader)null) { name = r.ToString() });
			return list;
		}

		/// <summary>The item panel: food carousel (entries named after the food), the feed prompt and its OK (FeedOKButton).</summary>
		static void TutorialItemPanel(GameObject itemUI)
		{
			AnimateItemPanel panel = itemUI.AddComponent<AnimateItemPanel>();
			panel.foodGridParent = Carousel("foodGridParent", itemUI);
			panel.itemGridParent = Carousel("itemGridParent", itemUI);
			ItemButtonReference reference;
			GameObject child;
			panel.itemButtonPrefab = Engine.MakePrefab(Entry<ManageScaleButton, ItemButtonReference>("itemButtonPrefab", out reference, out child));
			panel.confirmPanel = Dialog<ItemFeedButtonClick>("confirmPanel", itemUI, out panel.confirmTextLabel, "FeedOKButton", b => b.isOKButton = true);
		}

		/// <summary>The egg generator: friend carousel (entries "A" + name), the prompt and its OK (GenEggOKButton), and the
		/// tutorial's "sent to the tray" notice whose OK is an EventDelegate (`send eggGenUI OnTutorailConfirmClick`).</summary>
		static void TutorialEggGenPanel(GameObject eggGenUI)
		{
			AnimateEggGenPanel panel = eggGenUI.AddComponent<AnimateEggGenPanel>();
			panel.centerOnChild = Carousel("friendGrid", eggGenUI).GetComponent<UICenterOnChild>();
			EggGenButtonReference reference;
			GameObject label;
			GameObject entry = Entry<ManageScaleFacebookButton, EggGenButtonReference>("buttonPrefabs", out reference, out label);
			reference.label = label.AddComponent<UILabel>();
			panel.buttonPrefabs = Engine.MakePrefab(entry);
			panel.eggRarityMat = RarityMaterials();
			panel.confirmPanel = Dialog<EggGenConfirmButtonClick>("confirmEggGenPanel", eggGenUI, out panel.confirmTextLabel, "GenEggOKButton", b => b.isOKButton = true);
			UILabel notice;
			panel.showEggGenSendToTrayTutorialPanel = Dialog<Component>("showEggGenSendToTrayTutorialPanel", eggGenUI, out notice);
			notice.text = "The egg has been sent to Egg Tray.";
		}

		/// <summary>The egg tray: 12 slots (named "00".."11" once filled), the lamp in front of them (awake before the tray
		/// first opens; an egg pressed and released on its slot drops into it), the hatch button (HatchButton), and the
		/// naming input (`type inputNameUIPanel NAME`, `send eggTrayUI OnSubmitInput`) with its OK (NameOKButton).</summary>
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
			Obj("HatchButton", eggTrayUI.transform).AddComponent<HatchButtonClick>();
			tray.eggMat = RarityMaterials();
			GameObject naming = Obj("namingPanel", eggTrayUI.transform);
			Obj("inputNameUIPanel", naming.transform).AddComponent<UIInput>();
			naming.SetActive(false);
			tray.confirmNamePanel = Dialog<NamingMonsterConfirmButtonClick>("confirmNamePanel", eggTrayUI, out tray.confirmNameLabel, "NameOKButton", b => b.isOKButton = true);
			UILabel error;
			tray.errorNamePanel = Dialog<Component>("errorNamePanel", eggTrayUI, out error);
			error.text = "Name must be between 2 to 20 characters.";
		}
	}
}
