// The farm's eggs panels and buttons: the egg tray (with its lamp and bin), the egg-gen panel (an egg from a Facebook
// friend) and the gasha panel, each opened from the main menu. Their objects are set on the panels' fields by hand
// (names of their own, so the other panels' fields of the same names don't take them).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmEggs()
		{
			Transform menu = GameObject.Find("mainMenuUI").transform;
			EggTray(menu);
			EggGenPanel(menu);
			GashaPanel(menu);
		}

		/// <summary>A panel a player opens: hidden, with the main menu's button that opens it and (if named) its button back
		/// to the bottom bar.</summary>
		static GameObject EggPanel(string name, Transform menu, string button, bool facebookOnly = false, string back = null)
		{
			GameObject panel = Hidden(name);
			Switch(button, menu, menu.gameObject, panel, facebookOnly);
			if (back != null) Switch(back, panel.transform, panel, GameObject.Find("bottomUI"));
			return panel;
		}

		/// <summary>A box the drag's raycast hits (NGUI's drag scripts raycast from the egg along z).</summary>
		static GameObject EggDropTarget(string name, float x, float y)
		{
			GameObject go = Obj(name);
			go.transform.position = new Vector3(x, y, 0f);
			go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 100f);
			return go;
		}

		/// <summary>The egg tray: 12 slots a page (each with its "sprite" and "banner"), the lamp and the bin the eggs are
		/// dragged onto, the hatch, refill and page buttons and their confirm panels.</summary>
		static void EggTray(Transform menu)
		{
			// The lamp's LampButtonClick wakes with the scene, before the tray's OnEnable reads LampButtonClick.Instance.
			GameObject lamp = EggDropTarget("EggLamp", 600f, 0f);
			lamp.AddComponent<LampButtonClick>();
			GameObject bin = EggDropTarget("EggBin", 600f, -300f);
			bin.AddComponent<Animation>();

			GameObject tray = EggPanel("eggTrayUI", menu, "EggTrayButton", back: "EggTrayBackButton");
			Transform t = tray.transform;
			EggTrayManager m = tray.AddComponent<EggTrayManager>();
			m.lampObj = lamp;
			m.eggInLamp = Obj("EggInLamp", lamp.transform);
			m.eggInLamp.transform.localPosition = Vector3.zero;
			m.trashObj = bin;
			m.eggParent = Obj("EggSlots", t).transform;
			UIGrid grid = m.eggParent.gameObject.AddComponent<UIGrid>();
			grid.maxPerLine = 4;
			grid.cellWidth = grid.cellHeight = 100f;
			for (int i = 0; i < 12; i++)
			{
				GameObject slot = Obj("box", m.eggParent);
				slot.AddComponent<EggInTrayButtonClick>();
				Obj("sprite", slot.transform);
				Obj("banner", slot.transform).AddComponent<UISprite>();
			}
			m.eggObjPrefab = EggPrefab();
			m.eggMat = RarityMaterials();
			m.hatchButtonClick = Button<HatchButtonClick>("HatchButton", t);
			Button<EggEnergyRefilButtonClick>("EggEnergyRefilButton", t);
			Button<ArrowInTrayButtonClick>("TrayLeftButton", t).isLeftButton = true;
			Button<ArrowInTrayButtonClick>("TrayRightButton", t);
			m.trayNumberLabel = Label("TrayNumberLabel", t);
			m.reChargeTimeLabel = Label("RechargeTimeLabel", t);

			m.confirmRechargePanel = Hidden("RechargePanel", t);
			EnergyRefilConfirmButtonClick ok = Button<EnergyRefilConfirmButtonClick>("RechargeOKButton", m.confirmRechargePanel.transform);
			ok.isOKButton = ok.isEnergyRefilButton = true;
			m.confirmRechargeCantWaitPanel = Hidden("RechargeCantWaitPanel", t);
			Button<EnergyRefilConfirmButtonClick>("CantWaitRefillButton", m.confirmRechargeCantWaitPanel.transform).isEnergyRefilCantWaitButton = true;
			m.removeEggConfirmPanel = Hidden("RemoveEggPanel", t);
			ok = Button<EnergyRefilConfirmButtonClick>("RemoveEggOKButton", m.removeEggConfirmPanel.transform);
			ok.isOKButton = ok.isRemoveEggButton = true;
			Button<EnergyRefilConfirmButtonClick>("RemoveEggCancelButton", m.removeEggConfirmPanel.transform).isRemoveEggButton = true;
			m.confirmBuyTrayPanel = Hidden("BuyTrayPanel", t);
			m.confirmBuyTrayLabel = Label("BuyTrayLabel", m.confirmBuyTrayPanel.transform);
			ok = Button<EnergyRefilConfirmButtonClick>("BuyTrayOKButton", m.confirmBuyTrayPanel.transform);
			ok.isOKButton = ok.isBuyTrayButton = true;
			EggHatching(m, t, "Tray");
		}

		/// <summary>The hatch show of the tray or the egg-gen panel: the monster's labels, the share button and the naming
		/// input (its parent opens when the show ends) with its confirm and error panels.</summary>
		static void EggHatching(dynamic panel, Transform parent, string prefix)
		{
			GameObject show = Hidden(prefix + "HatchShow", parent);
			panel.eggHatchParent = show;
			panel.genusHatchLabel = Label(prefix + "GenusLabel", show.transform);
			panel.speciesHatchLabel = Label(prefix + "SpeciesLabel", show.transform);
			panel.shareButton = Hidden(prefix + "ShareButton", show.transform);
			Transform naming = Hidden(prefix + "Naming", show.transform).transform;
			panel.inputNameUIPanel = Obj(prefix + "NameInput", naming);
			((GameObject)panel.inputNameUIPanel).AddComponent<UIInput>();
			panel.confirmNamePanel = Hidden(prefix + "NameConfirm", naming);
			panel.confirmNameLabel = Label(prefix + "NameConfirmLabel", ((GameObject)panel.confirmNamePanel).transform);
			Button<NamingMonsterConfirmButtonClick>(prefix + "NameOKButton", ((GameObject)panel.confirmNamePanel).transform).isOKButton = true;
			panel.errorNamePanel = Hidden(prefix + "NameError", naming);
			Button<NamingMonsterConfirmButtonClick>(prefix + "NameErrorOKButton", ((GameObject)panel.errorNamePanel).transform).isNamingError = true;
		}

		/// <summary>The egg model a tray slot holds: its idle-rotation child and its art are placeholders.</summary>
		static GameObject EggPrefab()
		{
			var egg = new GameObject("egg") { isPlaceholder = true };
			new GameObject("model") { isPlaceholder = true }.transform.parent = egg.transform;
			return Engine.MakePrefab(egg);
		}

		/// <summary>The egg-gen panel (Facebook players only): the friends' carousel (a scroll view whose grid centres a
		/// friend button) with its letter filter and arrows, the confirm, full-tray and hatch-now panels, and its hatch show.</summary>
		static void EggGenPanel(Transform menu)
		{
			GameObject gen = EggPanel("eggGenUI", menu, "EggGenButton", true, "EggGenBackButton");
			Transform t = gen.transform;
			AnimateEggGenPanel p = gen.AddComponent<AnimateEggGenPanel>();
			p.centerOnChild = Carousel("FriendScrollView", "FriendGrid", t, false);
			p.selectedFrameAlphabet = Letters(t, true);
			ListArrows("eggGen", t, b => b.isEggGenPanel = true);
			p.buttonPrefabs = EggFriendButtonPrefab();
			p.eggRarityMat = RarityMaterials();
			p.confirmPanel = Confirm<EggGenConfirmButtonClick>("EggGen", t, b => b.isOKButton = true);
			p.confirmTextLabel = Label("EggGenConfirmLabel", p.confirmPanel.transform);
			p.askVisitEggTrayPanel = Hidden("EggGenFullTrayPanel", t);
			Button<EggGenConfirmButtonClick>("EggGenVisitTrayButton", p.askVisitEggTrayPanel.transform).isAskVisitEggTrayButton = true;
			p.askHatchPanel = Hidden("AskHatchPanel", t);
			EggGenConfirmButtonClick ok = Button<EggGenConfirmButtonClick>("HatchNowButton", p.askHatchPanel.transform);
			ok.isOKButton = ok.isAskHatchButton = true;
			Button<EggGenConfirmButtonClick>("HatchLaterButton", p.askHatchPanel.transform).isAskHatchButton = true;
			EggHatching(p, t, "Gen");
		}

		/// <summary>A friend's button in the carousel: its look (the first child, scaled when centred), name and picture.</summary>
		static GameObject EggFriendButtonPrefab()
		{
			var button = new GameObject("FriendEggButton");
			Obj("Look", button.transform);
			EggGenButtonReference r = button.AddComponent<EggGenButtonReference>();
			r.label = Label("Name", button.transform);
			r.sprite = Obj("Picture", button.transform);
			button.AddComponent<ManageScaleFacebookButton>();
			return Engine.MakePrefab(button);
		}

		/// <summary>The gasha panel: a spin button per mode (Egg, Golden, and Festival on the festival's tab) and amount (1, 5,
		/// 10), the confirm panel, the full-tray and no-gold panels, the coupon badge; the egg shows are placeholder prefabs.</summary>
		static void GashaPanel(Transform menu)
		{
			GameObject gasha = EggPanel("gashaUI", menu, "GashaButton");
			Transform t = gasha.transform;
			AnimateGashaPanel p = gasha.AddComponent<AnimateGashaPanel>();
			p.confirmPanel = Confirm<GashaConfirmButtonClick>("Gasha", t, b => b.isOkButton = true);
			p.confirmTextLabel = Label("GashaConfirmLabel", p.confirmPanel.transform);
			p.askVisitEggTrayPanel = Hidden("GashaFullTrayPanel", t);
			Button<BackGashaButtonClick>("GashaVisitTrayButton", p.askVisitEggTrayPanel.transform).isAskVisitEggTrayButton = true;
			p.askVisitGetCoinPanel = Hidden("GashaNoGoldPanel", t);
			Button<BackGashaButtonClick>("GashaGetGoldButton", p.askVisitGetCoinPanel.transform).isAskVisitGetGoldButton = true;
			Button<BackGashaButtonClick>("GashaBackButton", t).isBackButton = true;
			p.freeWithCouponObj = Obj("GashaCouponBadge", t);
			p.freeWithCouponAmount = Label("GashaCouponLabel", p.freeWithCouponObj.transform);
			p.eventGashaTab = Obj("FestivalGashaTab", t);
			p.gashaAnim = new List<Animation>(new Animation[3]);
			p.gashaAnimObj = new List<GameObject>();
			string[] modes = { "Egg", "Golden", "Festival" };
			foreach (int amount in new[] { 1, 5, 10 })
			{
				p.gashaAnimObj.Add(Engine.MakePrefab(new GameObject("GashaShow" + amount) { isPlaceholder = true }));
				for (int mode = 0; mode < 3; mode++)
				{
					GashaSpinButtonClick spin = Button<GashaSpinButtonClick>("Gasha" + modes[mode] + amount, mode == 2 ? p.eventGashaTab.transform : t);
					spin.gashaMode = mode;
					spin.spinAmount = amount;
				}
			}
		}
	}
}
