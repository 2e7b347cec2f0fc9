// The farm's care panels and buttons: the monster info (hearts, skill slots), the item panel (food, potions,
// renaming), the monster panel (status, release, freeze), the training panel, the freezer and the breeding panel.
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void FarmCare()
		{
			Transform bottom = GameObject.Find("bottomUI").transform, menu = GameObject.Find("mainMenuUI").transform;

			GameObject Child(string name, Transform parent, bool active = true) { GameObject go = Obj(name, parent); go.SetActive(active); return go; }
			UILabel Label(string name, Transform parent) { return Obj(name, parent).AddComponent<UILabel>(); }
			T Button<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }
			void Switch(string name, Transform parent, GameObject hide, GameObject show) { var b = Button<ChangeUIButtonClick>(name, parent); b.hideUI = hide; b.showUI = show; }
			GameObject Hearts(string name, Transform parent) { GameObject g = Obj(name, parent); for (int i = 0; i < 10; i++) Obj("heart" + i, g.transform).AddComponent<UISprite>(); return g; }
			// A carousel: a scroll view holding a grid whose centred child is the chosen one.
			Transform Carousel(string grid, Transform parent)
			{
				GameObject view = Obj(grid.Replace("GridParent", "View"), parent);
				view.AddComponent<UIPanel>();
				view.AddComponent<UIScrollView>();
				GameObject g = Obj(grid, view.transform);
				g.AddComponent<UIGrid>();
				g.AddComponent<UICenterOnChild>();
				return g.transform;
			}
			// A monster list entry (monster, freezer and breeding panels): the labels the panels fill by name.
			GameObject Entry<T>() where T : Component
			{
				GameObject e = Obj("monsterButtonPrefab");
				e.AddComponent<T>();
				foreach (string n in new[] { "Genus Species", "Name", "Level", "Age" }) Label(n, e.transform);
				Engine.MakePrefab(e);
				return e;
			}
			// A confirm dialog with its text and its two buttons.
			GameObject Dialog<T>(string name, Transform parent, out UILabel text, string ok, string cancel, System.Action<T, bool> set) where T : Component
			{
				GameObject d = Child(name, parent, false);
				text = Label(name + "Label", d.transform);
				set(Button<T>(ok, d.transform), true);
				set(Button<T>(cancel, d.transform), false);
				return d;
			}

			// Monster info: ten hearts and a slot per skill (collider, Background, Selected; a tap sets the skill).
			Hearts("heartGroup", null);
			Transform skills = Obj("skillGroup").transform;
			for (int i = 0; i < 24; i++)
			{
				GameObject s = Obj("skill" + i, skills);
				s.AddComponent<BoxCollider>();
				s.AddComponent<SkillSlotButtonClick>().skillIndex = i;
				Obj("Background", s.transform).AddComponent<UISprite>();
				Obj("Selected", s.transform);
			}

			// Item panel, a tab of the bottom bar: its Start fills the carousels from the inventory and closes it.
			GameObject itemUI = Obj("itemUI");
			AnimateItemPanel item = itemUI.AddComponent<AnimateItemPanel>();
			item.foodGridParent = Carousel("foodGridParent", itemUI.transform);
			item.itemGridParent = Carousel("itemGridParent", itemUI.transform);
			GameObject slot = Obj("itemButtonPrefab");
			ItemButtonReference slotRef = slot.AddComponent<ItemButtonReference>();
			slot.AddComponent<ManageScaleButton>();
			Obj("icon", slot.transform);
			slotRef.itemNameLabel = Label("itemNameLabel", slot.transform);
			slotRef.itemAmountLabel = Label("itemAmountLabel", slot.transform);
			item.itemButtonPrefab = Engine.MakePrefab(slot);
			item.foodButton = Button<SelectTypeItemButtonClick>("foodButton", itemUI.transform).gameObject;
			item.itemButton = Button<SelectTypeItemButtonClick>("itemButton", itemUI.transform).gameObject;
			item.foodButton.GetComponent<SelectTypeItemButtonClick>().isFood = true;
			foreach (var tab in itemUI.GetComponentsInChildren<SelectTypeItemButtonClick>()) tab.isItemUI = true;
			item.confirmPanel = Dialog<ItemFeedButtonClick>("itemConfirmPanel", itemUI.transform, out item.confirmTextLabel, "ItemOKButton", "ItemCancelButton", (b, ok) => b.isOKButton = ok);
			item.confirmTrainingEffectPanel = Child("potionReplacePanel", itemUI.transform, false);
			item.confirmTrainingEffectTextLabel = Label("potionReplaceLabel", item.confirmTrainingEffectPanel.transform);
			item.showInfoBalloonPanel = Obj("itemInfoBalloon", itemUI.transform);
			item.showInfoBalloonLabel = Label("itemInfoLabel", item.showInfoBalloonPanel.transform);
			item.namingMonsterParent = Child("renamePanel", itemUI.transform, false);
			item.namingMonsterInput = Obj("renameInput", item.namingMonsterParent.transform).AddComponent<UIInput>();
			item.namingMonsterInput.label = Label("renameInputLabel", item.namingMonsterInput.transform);
			item.confirmNamePanel = Dialog<RenamePoionButtonClick>("renameConfirmPanel", itemUI.transform, out item.confirmNameTextLabel, "RenameOKButton", "RenameCancelButton", (b, ok) => b.isOKButton = ok);
			item.satitiesItemLabel = Label("itemSatietyLabel", itemUI.transform);
			Switch("ItemTabButton", bottom, bottom.gameObject, itemUI);
			Switch("ItemCloseButton", itemUI.transform, itemUI, bottom.gameObject);

			// Training panel, the other care tab: part-time jobs and paid courses 1..8 (strength .. skill).
			GameObject trainingUI = Child("trainingUI", null, false);
			AnimateTrainingPanel training = trainingUI.AddComponent<AnimateTrainingPanel>();
			training.partTimeGridParent = Carousel("partTimeGridParent", trainingUI.transform);
			training.extraGridParent = Carousel("extraGridParent", trainingUI.transform);
			for (int i = 1; i <= 8; i++)
				foreach (Transform grid in new[] { training.partTimeGridParent, training.extraGridParent })
				{
					GameObject job = Obj((grid == training.extraGridParent ? "course" : "job") + i, grid);
					job.AddComponent<TrainingButtonReference>().trainingId = i;
					job.AddComponent<ManageScaleButton>();
					Obj("icon", job.transform);
				}
			training.partTimeButton = Button<SelectTypeTrainingButtonClick>("partTimeButton", trainingUI.transform).gameObject;
			training.partTimeButton.GetComponent<SelectTypeTrainingButtonClick>().isPartTime = true;
			training.extraButton = Button<SelectTypeTrainingButtonClick>("extraButton", trainingUI.transform).gameObject;
			training.confirmPartTimePanel = Dialog<TrainingConfirmButtonClick>("jobConfirmPanel", trainingUI.transform, out training.confirmPartTimeMsgLabel, "JobOKButton", "JobCancelButton", (b, ok) => { b.isOKButton = ok; b.isPartTime = true; });
			training.trainingAmountSlider = Obj("trainingAmountSlider", training.confirmPartTimePanel.transform).AddComponent<UISlider>();
			EventDelegate.Add(training.trainingAmountSlider.onChange, training.OnSliderChange);
			training.trainingAmountLabel = Label("trainingAmountLabel", training.confirmPartTimePanel.transform);
			training.staminaValueLabel = Label("trainingStaminaLabel", training.confirmPartTimePanel.transform);
			training.successRatioPartTimeLabel = Label("jobSuccessLabel", training.confirmPartTimePanel.transform);
			training.confirmExtraPanel = Dialog<TrainingConfirmButtonClick>("courseConfirmPanel", trainingUI.transform, out training.confirmExtraMsgLabel, "CourseOKButton", "CourseCancelButton", (b, ok) => b.isOKButton = ok);
			training.successRatioExtraLabel = Label("courseSuccessLabel", training.confirmExtraPanel.transform);
			// The result: the screens shown during and after training, the result button, the stat popup and rewards.
			training.uiRootTraining = Obj("trainingRoot", trainingUI.transform).transform;
			Child("trainingScreen", training.uiRootTraining, false);
			training.uiRootTrainingResult = Obj("trainingResultRoot", trainingUI.transform).transform;
			Button<ResultTrainingButtonClick>("ResultButton", Child("trainingResultScreen", training.uiRootTrainingResult, false).transform);
			training.resultTrainSuccessPanel = Child("trainingSucceeded", training.uiRootTrainingResult, false);
			Label("trainingSucceededLabel", training.resultTrainSuccessPanel.transform).text = "Succeeded!";
			training.resultTrainFailPanel = Child("trainingFailed", training.uiRootTrainingResult, false);
			Label("trainingFailedLabel", training.resultTrainFailPanel.transform).text = "Failed...";
			training.statusParent = Child("trainingStats", training.uiRootTrainingResult, false);
			Transform stats = training.statusParent.transform;
			training.strengthLabel = Label("resultStrength", stats);
			training.magicLabel = Label("resultMagic", stats);
			training.defenseLabel = Label("resultDefense", stats);
			training.immunityLabel = Label("resultImmunity", stats);
			training.speedLabel = Label("resultSpeed", stats);
			training.accuracyLabel = Label("resultAccuracy", stats);
			training.evasionLabel = Label("resultEvasion", stats);
			training.skillLabel = Label("resultSkill", stats);
			training.additionValueLabel = Label("resultGain", stats);
			training.rewardPanel = Child("trainingReward", training.uiRootTrainingResult, false);
			training.rewardValue = Label("rewardSilver", training.rewardPanel.transform);
			training.skillRewardPanel = Child("trainingSkillReward", training.uiRootTrainingResult, false);
			training.skillRewardNameLabel = Label("rewardSkill", training.skillRewardPanel.transform);
			Switch("TrainingTabButton", bottom, bottom.gameObject, trainingUI);
			Switch("TrainingCloseButton", trainingUI.transform, trainingUI, bottom.gameObject);

			// Monster panel (main menu): the list, status, release, freeze, and the way to the freezer.
			GameObject monsterUI = Child("monsterUI", null, false);
			AnimateMonsterPanel monsters = monsterUI.AddComponent<AnimateMonsterPanel>();
			monsters.buttonGrid = Obj("monsterGrid", monsterUI.transform);
			monsters.buttonGrid.AddComponent<UIGrid>();
			monsters.buttonPrefab = Entry<SelectMonsterButtonClick>();
			monsters.heartGroup = Hearts("monsterHearts", monsterUI.transform);
			monsters.statusButton = Button<MonsterUIActiveButtonClick>("StatusButton", monsterUI.transform).gameObject;
			Obj("Background", monsters.statusButton.transform).AddComponent<UISprite>();
			Label("StatusLabel", monsters.statusButton.transform);
			Label("ChangeLabel", monsters.statusButton.transform);
			Button<MonsterReleaseButtonClick>("ReleaseButton", monsterUI.transform);
			monsters.confirmPanel = Dialog<ReleaseConfirmButtonClick>("releaseConfirmPanel", monsterUI.transform, out monsters.confirmTextLabel, "ReleaseOKButton", "ReleaseCancelButton", (b, ok) => b.isOKButton = ok);
			monsters.freezeButton = Button<FreezeMeltButtonClick>("FreezeButton", monsterUI.transform).gameObject;
			monsters.freezeButton.GetComponent<FreezeMeltButtonClick>().isFreezeButton = true;
			monsters.confirmFreezeMonsterPanel = Dialog<FreezerConfirmButtonClick>("freezeConfirmPanel", monsterUI.transform, out monsters.confirmFreezeMonsterLabel, "FreezeOKButton", "FreezeCancelButton", (b, ok) => { b.IsFreezeMonsterButton = ok; b.IsCancelButton = !ok; });
			Button<FreezerRoomButton>("FreezerRoomButton", monsterUI.transform).isInMonsterUI = true;
			monsters.confirmBuyRoomPanel = Dialog<BuyFreezerRoomConfirmButtonClick>("buyRoomConfirmPanel", monsterUI.transform, out monsters.confirmBuyRoomLabel, "BuyRoomOKButton", "BuyRoomCancelButton", (b, ok) => b.isOKButton = ok);
			Switch("MonsterMenuButton", menu, menu.gameObject, monsterUI);
			Switch("MonsterCloseButton", monsterUI.transform, monsterUI, menu.gameObject);

			// Freezer (from the monster panel): ten frozen monsters a room, melt, release, rooms to buy.
			GameObject freezerUI = Child("freezerUI", null, false);
			AnimateFreezingPanel freezer = freezerUI.AddComponent<AnimateFreezingPanel>();
			freezer.buttonGrid = Obj("freezerGrid", freezerUI.transform);
			freezer.buttonGrid.AddComponent<UIGrid>();
			freezer.buttonPrefab = Entry<SelectMonInFreezerButtonClick>();
			freezer.heartGroup = Hearts("freezerHearts", freezerUI.transform);
			freezer.roomNumberLabel = Label("roomNumberLabel", freezerUI.transform);
			Button<FreezeMeltButtonClick>("MeltButton", freezerUI.transform);
			freezer.confirmMeltPanel = Dialog<FreezerConfirmButtonClick>("meltConfirmPanel", freezerUI.transform, out freezer.confirmMeltTextLabel, "MeltOKButton", "MeltCancelButton", (b, ok) => { b.IsMeltButton = ok; b.IsCancelButton = !ok; });
			Button<MonsterReleaseButtonClick>("FrozenReleaseButton", freezerUI.transform).isInFreezerUI = true;
			freezer.confirmPanel = Dialog<ReleaseConfirmButtonClick>("frozenReleaseConfirmPanel", freezerUI.transform, out freezer.confirmTextLabel, "FrozenReleaseOKButton", "FrozenReleaseCancelButton", (b, ok) => { b.isOKButton = ok; b.isInFreezerUI = true; });
			Button<ArrowInFreezerButtonClick>("FreezerNextButton", freezerUI.transform).isRightButton = true;
			Button<ArrowInFreezerButtonClick>("FreezerPreviousButton", freezerUI.transform);
			freezer.confirmBuyRoomPanel = Dialog<FreezerConfirmButtonClick>("freezerBuyRoomPanel", freezerUI.transform, out freezer.confirmBuyRoomLabel, "FreezerBuyRoomOKButton", "FreezerBuyRoomCancelButton", (b, ok) => { b.IsBuyRoomButton = ok; b.IsCancelButton = !ok; });
			Button<FreezerRoomButton>("FreezerCloseButton", freezerUI.transform);

			// Breeding panel (main menu): pick a male and a female, the four possible offspring, breed.
			GameObject breedingUI = Child("breedingUI", null, false);
			AnimateBreedingPanel breeding = breedingUI.AddComponent<AnimateBreedingPanel>();
			breeding.buttonGrid = Obj("breedingGrid", breedingUI.transform);
			breeding.buttonGrid.AddComponent<UIGrid>();
			breeding.buttonPrefab = Entry<SelectMonsterBreedingButtonClick>();
			for (int i = 0; i < 4; i++)
			{
				Transform preview = (breeding.previewMonster[i] = Obj("offspring" + i, breedingUI.transform)).transform;
				Obj("Monster", preview);
				Label("GenusSpecies", preview);
				Label("percent", preview);
				Obj("particle", preview);
				Obj("sprite", preview.Find("particle")).AddComponent<UISprite>();
			}
			Button<MonsterBreedingButtonClick>("BreedButton", breedingUI.transform);
			breeding.confirmPanel = Dialog<BreedingConfrimButtonClick>("breedConfirmPanel", breedingUI.transform, out breeding.confirmTextLabel, "BreedOKButton", "BreedCancelButton", (b, ok) => b.isOKButton = ok);
			breeding.visitEggTrayPanel = Dialog<BreedingConfrimButtonClick>("trayFullPanel", breedingUI.transform, out UILabel trayFull, "TrayFullOKButton", "VisitTrayButton", (b, ok) => { b.isOKButton = ok; b.isVisitEggTrayButton = true; });
			trayFull.text = "Your Egg Tray is full now. Do you want to visit it?";
			breeding.eggRarityMat = Enumerable.Range(0, 8).Select(i => new Material((Shader)null)).ToList();
			Switch("BreedingMenuButton", menu, menu.gameObject, breedingUI);
			Switch("BreedingCloseButton", breedingUI.transform, breedingUI, menu.gameObject);
		}
	}
}
