// The farm's care panels and buttons: the monster info (hearts, skill slots), the item panel (food, potions,
// renaming), the monster panel (status, release, freeze), the training panel, the freezer and the breeding panel.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Ten UISprite children, heart0 to heart9, under one group object, which is returned so a
		/// panel can hold it as its heartGroup.
		/// </summary>
		static GameObject Hearts(string name, Transform parent) { GameObject g = Obj(name, parent); for (int i = 0; i < 10; i++) Obj("heart" + i, g.transform).AddComponent<UISprite>(); return g; }

		/// <summary>Monster info: ten hearts and a slot per skill (collider, Background, Selected; on the player's own farm
		/// a tap sets the skill).</summary>
		static void MonsterInfo(bool own)
		{
			// This copy of the hearts goes in with no parent, unlike the monster and freezer
			// panels' groups, which sit inside their panels.
			Hearts("heartGroup", null);
			Transform skills = Obj("skillGroup").transform;
			// Slot numbers run 0 to 23 and equal their skillIndex. Without own, a slot keeps its
			// collider and children but gets no click handler.
			for (int i = 0; i < 24; i++)
			{
				GameObject s = Obj("skill" + i, skills);
				s.AddComponent<BoxCollider>();
				if (own) s.AddComponent<SkillSlotButtonClick>().skillIndex = i;
				Obj("Background", s.transform).AddComponent<UISprite>();
				Obj("Selected", s.transform);
			}
		}

		/// <summary>
		/// Builds the care panels in order: monster info, item panel, training panel, monster
		/// panel, freezer and breeding panel. Each panel's component receives its child objects
		/// through its fields.
		/// </summary>
		static void FarmCare()
		{
			// Looked up by name, so Farm must have made bottomUI and mainMenuUI before calling
			// this; if either is missing, .transform fails on null.
			Transform bottom = GameObject.Find("bottomUI").transform, menu = GameObject.Find("mainMenuUI").transform;

			// A monster list (monster, freezer and breeding panels): the grid, and the entry prefab with the labels the panels fill by name.
			GameObject MonsterList<T>(string name, Transform parent, out GameObject entry) where T : Component
			{
				GameObject grid = Obj(name, parent);
				grid.AddComponent<UIGrid>();
				entry = Obj("monsterButtonPrefab");
				// The component and labels are added before MakePrefab, so the prefab carries
				// them. Each call makes another object named monsterButtonPrefab, and the out
				// parameter hands that object to the panel.
				entry.AddComponent<T>();
				foreach (string n in new[] { "Genus Species", "Name", "Level", "Age" }) Label(n, entry.transform);
				Engine.MakePrefab(entry);
				return grid;
			}

			// Called with true here, so every skill slot of the player's own farm answers taps.
			MonsterInfo(true);

			// Item panel, a tab of the bottom bar: its Start fills the carousels from the inventory and closes it.
			GameObject itemUI = Obj("itemUI");
			AnimateItemPanel item = itemUI.AddComponent<AnimateItemPanel>();
			item.foodGridParent = Carousel("foodView", "foodGridParent", itemUI.transform).transform;
			item.itemGridParent = Carousel("itemView", "itemGridParent", itemUI.transform).transform;
			// The item slot is completed, with its icon and both labels, before MakePrefab turns
			// it into the panel's itemButtonPrefab.
			GameObject slot = Obj("itemButtonPrefab");
			ItemButtonReference slotRef = slot.AddComponent<ItemButtonReference>();
			slot.AddComponent<ManageScaleButton>();
			Obj("icon", slot.transform);
			slotRef.itemNameLabel = Label("itemNameLabel", slot.transform);
			slotRef.itemAmountLabel = Label("itemAmountLabel", slot.transform);
			item.itemButtonPrefab = Engine.MakePrefab(slot);
			ListArrows("item", itemUI.transform, b => b.isItemPanel = true);
			// Only the food tab gets isFood; the item tab keeps the default.
			item.foodButton = Button<SelectTypeItemButtonClick>("foodButton", itemUI.transform, b => b.isFood = true).gameObject;
			item.itemButton = Button<SelectTypeItemButtonClick>("itemButton", itemUI.transform).gameObject;
			// Runs after both tabs exist, so each SelectTypeItemButtonClick under itemUI is marked
			// as belonging to the item panel.
			foreach (var tab in itemUI.GetComponentsInChildren<SelectTypeItemButtonClick>()) tab.isItemUI = true;
			// The callback sets isOKButton from its flag, so only the OK button confirms feeding.
			item.confirmPanel = Dialog<ItemFeedButtonClick>("itemConfirmPanel", itemUI.transform, out item.confirmTextLabel, "ItemOKButton", "ItemCancelButton", (b, ok) => b.isOKButton = ok);
			item.confirmTrainingEffectPanel = Hidden("potionReplacePanel", itemUI.transform);
			item.confirmTrainingEffectTextLabel = Label("potionReplaceLabel", item.confirmTrainingEffectPanel.transform);
			item.showInfoBalloonPanel = Obj("itemInfoBalloon", itemUI.transform);
			item.showInfoBalloonLabel = Label("itemInfoLabel", item.showInfoBalloonPanel.transform);
			item.namingMonsterParent = Hidden("renamePanel", itemUI.transform);
			item.namingMonsterInput = Obj("renameInput", item.namingMonsterParent.transform).AddComponent<UIInput>();
			// The input's label is a child created here, so typed names show on renameInputLabel.
			item.namingMonsterInput.label = Label("renameInputLabel", item.namingMonsterInput.transform);
			item.confirmNamePanel = Dialog<RenamePoionButtonClick>("renameConfirmPanel", itemUI.transform, out item.confirmNameTextLabel, "RenameOKButton", "RenameCancelButton", (b, ok) => b.isOKButton = ok);
			item.satitiesItemLabel = Label("itemSatietyLabel", itemUI.transform);
			// The tab hides the bottom bar and shows the item panel; the close button below swaps
			// them back.
			Switch("ItemTabButton", bottom, bottom.gameObject, itemUI);
			Switch("ItemCloseButton", itemUI.transform, itemUI, bottom.gameObject);

			// Training panel, the other care tab: part-time jobs and paid courses 1..8 (strength .. skill).
			GameObject trainingUI = Hidden("trainingUI");
			AnimateTrainingPanel training = trainingUI.AddComponent<AnimateTrainingPanel>();
			training.partTimeGridParent = Carousel("partTimeView", "partTimeGridParent", trainingUI.transform).transform;
			training.extraGridParent = Carousel("extraView", "extraGridParent", trainingUI.transform).transform;
			// Each id from 1 to 8 is made once per grid: job1 in the part-time grid and course1 in
			// the extra grid both carry trainingId 1, sixteen buttons in all.
			for (int i = 1; i <= 8; i++)
				foreach (Transform grid in new[] { training.partTimeGridParent, training.extraGridParent })
				{
					GameObject job = Obj((grid == training.extraGridParent ? "course" : "job") + i, grid);
					job.AddComponent<TrainingButtonReference>().trainingId = i;
					job.AddComponent<ManageScaleButton>();
					Obj("icon", job.transform);
				}
			ListArrows("training", trainingUI.transform, b => b.isTrainingPanel = true);
			training.partTimeButton = Button<SelectTypeTrainingButtonClick>("partTimeButton", trainingUI.transform, b => b.isPartTime = true).gameObject;
			training.extraButton = Button<SelectTypeTrainingButtonClick>("extraButton", trainingUI.transform).gameObject;
			// Both job dialog buttons are flagged isPartTime, so the handler can tell them from
			// the course dialog's buttons, which keep the default.
			training.confirmPartTimePanel = Dialog<TrainingConfirmButtonClick>("jobConfirmPanel", trainingUI.transform, out training.confirmPartTimeMsgLabel, "JobOKButton", "JobCancelButton", (b, ok) => { b.isOKButton = ok; b.isPartTime = true; });
			training.trainingAmountSlider = Obj("trainingAmountSlider", training.confirmPartTimePanel.transform).AddComponent<UISlider>();
			// Registers the panel's OnSliderChange on the slider's onChange list, so moving the
			// slider calls back into AnimateTrainingPanel.
			EventDelegate.Add(training.trainingAmountSlider.onChange, training.OnSliderChange);
			training.trainingAmountLabel = Label("trainingAmountLabel", training.confirmPartTimePanel.transform);
			training.staminaValueLabel = Label("trainingStaminaLabel", training.confirmPartTimePanel.transform);
			training.successRatioPartTimeLabel = Label("jobSuccessLabel", training.confirmPartTimePanel.transform);
			training.confirmExtraPanel = Dialog<TrainingConfirmButtonClick>("courseConfirmPanel", trainingUI.transform, out training.confirmExtraMsgLabel, "CourseOKButton", "CourseCancelButton", (b, ok) => b.isOKButton = ok);
			training.successRatioExtraLabel = Label("courseSuccessLabel", training.confirmExtraPanel.transform);
			// The result: the screens shown during and after training, the result button, the stat popup and rewards.
			training.uiRootTraining = Obj("trainingRoot", trainingUI.transform).transform;
			Hidden("trainingScreen", training.uiRootTraining);
			training.uiRootTrainingResult = Obj("trainingResultRoot", trainingUI.transform).transform;
			Button<ResultTrainingButtonClick>("ResultButton", Hidden("trainingResultScreen", training.uiRootTrainingResult).transform);
			training.resultTrainSuccessPanel = Hidden("trainingSucceeded", training.uiRootTrainingResult);
			Label("trainingSucceededLabel", training.resultTrainSuccessPanel.transform, "Succeeded!");
			training.resultTrainFailPanel = Hidden("trainingFailed", training.uiRootTrainingResult);
			Label("trainingFailedLabel", training.resultTrainFailPanel.transform, "Failed...");
			training.statusParent = Hidden("trainingStats", training.uiRootTrainingResult);
			// One label per stat, in the order strength, magic, defense, immunity, speed,
			// accuracy, evasion and skill, plus the gain label.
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
			training.rewardPanel = Hidden("trainingReward", training.uiRootTrainingResult);
			training.rewardValue = Label("rewardSilver", training.rewardPanel.transform);
			training.skillRewardPanel = Hidden("trainingSkillReward", training.uiRootTrainingResult);
			training.skillRewardNameLabel = Label("rewardSkill", training.skillRewardPanel.transform);
			// The training tab swaps the bottom bar for the training panel like the item tab does;
			// the close button swaps them back.
			Switch("TrainingTabButton", bottom, bottom.gameObject, trainingUI);
			Switch("TrainingCloseButton", trainingUI.transform, trainingUI, bottom.gameObject);

			// Monster panel (main menu): the list, status, release, freeze, and the way to the freezer.
			GameObject monsterUI = Hidden("monsterUI");
			AnimateMonsterPanel monsters = monsterUI.AddComponent<AnimateMonsterPanel>();
			// The monster list's grid and entry prefab fill the panel's buttonGrid and
			// buttonPrefab.
			monsters.buttonGrid = MonsterList<SelectMonsterButtonClick>("monsterGrid", monsterUI.transform, out monsters.buttonPrefab);
			monsters.heartGroup = Hearts("monsterHearts", monsterUI.transform);
			monsters.statusButton = Button<MonsterUIActiveButtonClick>("StatusButton", monsterUI.transform).gameObject;
			Obj("Background", monsters.statusButton.transform).AddComponent<UISprite>();
			Label("StatusLabel", monsters.statusButton.transform);
			Label("ChangeLabel", monsters.statusButton.transform);
			Button<MonsterReleaseButtonClick>("ReleaseButton", monsterUI.transform);
			monsters.confirmPanel = Dialog<ReleaseConfirmButtonClick>("releaseConfirmPanel", monsterUI.transform, out monsters.confirmTextLabel, "ReleaseOKButton", "ReleaseCancelButton", (b, ok) => b.isOKButton = ok);
			monsters.freezeButton = Button<FreezeMeltButtonClick>("FreezeButton", monsterUI.transform, b => b.isFreezeButton = true).gameObject;
			// On each freeze dialog button exactly one flag is true: IsFreezeMonsterButton on OK,
			// IsCancelButton on Cancel.
			monsters.confirmFreezeMonsterPanel = Dialog<FreezerConfirmButtonClick>("freezeConfirmPanel", monsterUI.transform, out monsters.confirmFreezeMonsterLabel, "FreezeOKButton", "FreezeCancelButton", (b, ok) => { b.IsFreezeMonsterButton = ok; b.IsCancelButton = !ok; });
			// The same FreezerRoomButton component serves as FreezerCloseButton in the freezer;
			// isInMonsterUI tells the two apart.
			Button<FreezerRoomButton>("FreezerRoomButton", monsterUI.transform).isInMonsterUI = true;
			monsters.confirmBuyRoomPanel = Dialog<BuyFreezerRoomConfirmButtonClick>("buyRoomConfirmPanel", monsterUI.transform, out monsters.confirmBuyRoomLabel, "BuyRoomOKButton", "BuyRoomCancelButton", (b, ok) => b.isOKButton = ok);
			Switch("MonsterMenuButton", menu, menu.gameObject, monsterUI);
			Switch("MonsterCloseButton", monsterUI.transform, monsterUI, menu.gameObject);

			// Freezer (from the monster panel): ten frozen monsters a room, melt, release, rooms to buy.
			GameObject freezerUI = Hidden("freezerUI");
			AnimateFreezingPanel freezer = freezerUI.AddComponent<AnimateFreezingPanel>();
			freezer.buttonGrid = MonsterList<SelectMonInFreezerButtonClick>("freezerGrid", freezerUI.transform, out freezer.buttonPrefab);
			freezer.heartGroup = Hearts("freezerHearts", freezerUI.transform);
			freezer.roomNumberLabel = Label("roomNumberLabel", freezerUI.transform);
			Button<FreezeMeltButtonClick>("MeltButton", freezerUI.transform);
			// Melt follows the freeze pattern: OK sets IsMeltButton and Cancel sets
			// IsCancelButton.
			freezer.confirmMeltPanel = Dialog<FreezerConfirmButtonClick>("meltConfirmPanel", freezerUI.transform, out freezer.confirmMeltTextLabel, "MeltOKButton", "MeltCancelButton", (b, ok) => { b.IsMeltButton = ok; b.IsCancelButton = !ok; });
			Button<MonsterReleaseButtonClick>("FrozenReleaseButton", freezerUI.transform).isInFreezerUI = true;
			// The freezer's release button and both of its confirm buttons carry isInFreezerUI,
			// which separates them from the monster panel's release flow.
			freezer.confirmPanel = Dialog<ReleaseConfirmButtonClick>("frozenReleaseConfirmPanel", freezerUI.transform, out freezer.confirmTextLabel, "FrozenReleaseOKButton", "FrozenReleaseCancelButton", (b, ok) => { b.isOKButton = ok; b.isInFreezerUI = true; });
			// Only the next arrow sets isRightButton; the previous arrow keeps the default.
			Button<ArrowInFreezerButtonClick>("FreezerNextButton", freezerUI.transform).isRightButton = true;
			Button<ArrowInFreezerButtonClick>("FreezerPreviousButton", freezerUI.transform);
			// The freezer's room purchase uses FreezerConfirmButtonClick with IsBuyRoomButton,
			// while the monster panel's uses BuyFreezerRoomConfirmButtonClick.
			freezer.confirmBuyRoomPanel = Dialog<FreezerConfirmButtonClick>("freezerBuyRoomPanel", freezerUI.transform, out freezer.confirmBuyRoomLabel, "FreezerBuyRoomOKButton", "FreezerBuyRoomCancelButton", (b, ok) => { b.IsBuyRoomButton = ok; b.IsCancelButton = !ok; });
			Button<FreezerRoomButton>("FreezerCloseButton", freezerUI.transform);

			// Breeding panel (main menu): pick a male and a female, the four possible offspring, breed.
			GameObject breedingUI = Hidden("breedingUI");
			AnimateBreedingPanel breeding = breedingUI.AddComponent<AnimateBreedingPanel>();
			breeding.buttonGrid = MonsterList<SelectMonsterBreedingButtonClick>("breedingGrid", breedingUI.transform, out breeding.buttonPrefab);
			// Four offspring previews, offspring0 to offspring3, one per possible result.
			for (int i = 0; i < 4; i++)
			{
				// Assigns by index, so previewMonster must already have room for four entries, or
				// the assignment throws.
				Transform preview = (breeding.previewMonster[i] = Obj("offspring" + i, breedingUI.transform)).transform;
				Obj("Monster", preview);
				Label("GenusSpecies", preview);
				Label("percent", preview);
				Obj("particle", preview);
				// Looks up the particle child made on the line above, so that line must come
				// first.
				Obj("sprite", preview.Find("particle")).AddComponent<UISprite>();
			}
			Button<MonsterBreedingButtonClick>("BreedButton", breedingUI.transform);
			breeding.confirmPanel = Dialog<BreedingConfrimButtonClick>("breedConfirmPanel", breedingUI.transform, out breeding.confirmTextLabel, "BreedOKButton", "BreedCancelButton", (b, ok) => b.isOKButton = ok);
			// Both buttons are flagged isVisitEggTrayButton. TrayFullOKButton also has isOKButton
			// set, and VisitTrayButton fills the cancel position with isOKButton false.
			breeding.visitEggTrayPanel = Dialog<BreedingConfrimButtonClick>("trayFullPanel", breedingUI.transform, out UILabel trayFull, "TrayFullOKButton", "VisitTrayButton", (b, ok) => { b.isOKButton = ok; b.isVisitEggTrayButton = true; });
			// The dialog's label is returned through the out variable so its fixed text can be set
			// here.
			trayFull.text = "Your Egg Tray is full now. Do you want to visit it?";
			breeding.eggRarityMat = RarityMaterials();
			// The menu's breeding button hides the main menu and opens this panel; the close
			// button swaps them back.
			Switch("BreedingMenuButton", menu, menu.gameObject, breedingUI);
			Switch("BreedingCloseButton", breedingUI.transform, breedingUI, menu.gameObject);
		}
	}
}
