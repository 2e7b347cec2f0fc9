/*
 * Runs the battle-mode selection screen: a carousel of battle buttons, a balloon describing the
 * centered mode, a confirm dialog, a festival countdown, and two sub-panels for picking a team and
 * listing missions. OnEnable hooks the carousel's finish callback, and each completed centering
 * stores the centered BattleButtonReference and refreshes the balloon. The chosen team is kept in
 * PlayerLocalData.Instance.playerMonTeamIndex as indexes into FarmManager's monsterInFarm, and the
 * team buttons, mission team icons and start buttons all read it. Each sub-panel is rebuilt by a
 * coroutine that moves it offscreen, destroys its old buttons, waits a frame, adds fresh buttons
 * and then moves it back to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimateBattlePanel : MonoBehaviour
{
	/// <summary>
	/// Set only in FinishCenter, and only when centering ends on an object; other methods read the
	/// mode from centerOnChild.centeredObject directly instead.
	/// </summary>
	public BattleButtonReference battleButtonReference { get; set; }

	public UISprite buttonChangeColor;
	public UICenterOnChild centerOnChild;
	public GameObject missionMainButton;

	public GameObject confirmPanel;
	public UILabel confirmTextLabel;

	public GameObject showInfoBalloonPanel;
	public UILabel showInfoBalloonLabel;

	public GameObject EventInfoObj;
	public UILabel  EventNameLabel;
	public UILabel  EventRemainingTimeLabel;
	public UILabel  EventDescriptionLabel;

	public GameObject teamSelectPanel;
	public GameObject teamButtonGrid;
	public GameObject buttonTeamPrefab;
	public GameObject startTeamBattle;
	public GameObject startTeamBattleNotReady;
	public GameObject startTeamSetForMission;

	public GameObject missionSelectPanel;
	public GameObject missionSelectGrid;
	public GameObject buttonMissionPrefab;
	/// <summary>
	/// SetMissionTeamIcon writes slots 0 to 4 of this array and of missionTeamBGIcon, so both need
	/// at least five entries.
	/// </summary>
	public UISprite[] missionTeamIcon;
	public UISprite[] missionTeamBGIcon;

	/// <summary>
	/// Copy of the team taken when the mission team picker opens, so closing it without confirming
	/// can put the old team back.
	/// </summary>
	public List<int> beforeChangeTeamIndex;
	public List<GameObject> eventTabInButton;

	/// <summary>
	/// Assigned in Awake, so it refers to whichever instance woke last.
	/// </summary>
	public static AnimateBattlePanel Instance;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		//only show mission if complete tute
		if(PlayerLocalData.Instance.data.tutorialStep < 6) {
			NGUITools.SetActiveSelf(missionMainButton,false);
		}
		else{
			NGUITools.SetActiveSelf(missionMainButton,true);

		}

		// The callback is assigned before Recenter so the centering started here can reach
		// FinishCenter.
		centerOnChild.onFinished = FinishCenter;
		centerOnChild.Recenter ();

		// Refreshes the festival flag before it is read below.
		PlayerLocalData.Instance.data.CheckEventStillActive(1);
		if(PlayerLocalData.Instance.data.isNowFestivalEvent){
			NGUITools.SetActiveSelf(EventInfoObj, true);
			SetActiveEventTabForButton(true);

			// Keeps the countdown label updating each frame until the festival flag clears.
			StartCoroutine(UpdateEventLabel());
		}else{
			NGUITools.SetActiveSelf(EventInfoObj, false);

			SetActiveEventTabForButton(false);
		}
	}

	void FinishCenter()
	{
		// centeredObject can be null, for example when nothing has been centered yet.
		if (centerOnChild.centeredObject != null) {
			battleButtonReference =		centerOnChild.centeredObject.GetComponent<BattleButtonReference>();

			FarmReference.Instance.allScreenWall.SetActive(false);

			showInfoBalloon();
		}
	}


	/// <summary>
	/// Routes by mode: 4 needs at least 3 farm monsters and opens the team picker, 5 opens the
	/// mission list, and any other mode asks for confirmation using the target monster's name. The
	/// balloon refresh at the end writes nothing once the confirm panel is showing.
	/// </summary>
	public void showConfirmPanel(int battleId){
		if (battleId == 4) {
			if(FarmManager.Instance.monsterInFarm.Count < 3){
				FarmManager.Instance.showWarningUI("To enter the Team Battle, you need to have at " +
				                                   "least 3 monsters in your home.");
			} else {
				StartCoroutine(ShowTeamSelect(battleId));
			}
		}
		else if (battleId == 5) {
			StartCoroutine(ShowMissionSelect());
		}
		else{
			confirmTextLabel.text = "Do you want " + FarmManager.Instance.targetMonster.monsterName + " to enter the battle?";
			NGUITools.SetActiveSelf(confirmPanel, true);
		}
		if (centerOnChild.centeredObject != null) {
			showInfoBalloon();
		}
	}

	/// <summary>
	/// Takes the mode from the centered button and does nothing while the confirm panel is active;
	/// unknown modes reuse the mode 0 text.
	/// </summary>
	public void showInfoBalloon(){
		if(!confirmPanel.activeSelf){
			switch (centerOnChild.centeredObject.GetComponent<BattleButtonReference> ().battleMode) {
			case 0:
				showInfoBalloonLabel.text = "A fair 1-1 battle against a single random enemy. Try to beat it and get a reward.";
				break;
			case 1:
				showInfoBalloonLabel.text = "Continual battles that won't end until you lose or give up. Let's see how far you can go.";
				break;
			case 2:
				showInfoBalloonLabel.text = "Use the Bluetooth connection to fight against your friends. Show them how great you are.";
				break;
			case 3:
				showInfoBalloonLabel.text = "An endless battle that the enemies never stop coming. How long can you survive?";
				break;
			case 4:
				showInfoBalloonLabel.text = "Choose your best 3 monsters to fight a team of unknown enemies. Try to beat them and get a reward.";
				break;
			case 5:
				showInfoBalloonLabel.text = "Complete missions for world peace, justice and rewards.";
				break;
			default:
				showInfoBalloonLabel.text = "A fair 1-1 battle against a single random enemy. Try to beat it and get a reward.";
				break;
			}
		}
	}

	/// <summary>
	/// Name and description are set once; only the remaining time is recomputed each frame.
	/// </summary>
	IEnumerator UpdateEventLabel(){
		FestivalEventData festivalData = PlayerLocalData.Instance.data.festivalEventData;

		EventNameLabel.text = festivalData.eventName ;
		EventDescriptionLabel.text = festivalData.description;

		while(true){
			// The loop itself never calls CheckEventStillActive, so it ends only when other code
			// clears the flag.
			if(!PlayerLocalData.Instance.data.isNowFestivalEvent){
				NGUITools.SetActiveSelf(EventInfoObj, false);

				SetActiveEventTabForButton(false);

				break;
			}
			// Remaining time is measured against server time, which is UTC now shifted by
			// serverDateTimeDiff seconds.
			TimeSpan remainingTime = festivalData.endDate - DateTime.UtcNow.AddSeconds
				(PlayerLocalData.Instance.serverDateTimeDiff);

			// Each unit is truncated by the int cast, so 1.8 days reads "1 day left", and 0.9 days
			// falls through to hours and reads "21 hours left".
			if( ((int)remainingTime.TotalDays) > 0 ){
				if( ((int)remainingTime.TotalDays) > 1){
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalDays) + " days left";
				}else{
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalDays) + " day left";
				}
			}
			else if( ((int)remainingTime.TotalHours) > 0 ){
				if( ((int)remainingTime.TotalHours) > 1){
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalHours) + " hours left";
				}else{
					EventRemainingTimeLabel.text = ((int)remainingTime.TotalHours) + " hour left";
				}
			}
			else if( ((int)remainingTime.TotalMinutes) > 1 ){
				EventRemainingTimeLabel.text = ((int)remainingTime.TotalMinutes) + " minutes left";
			}else{
				EventRemainingTimeLabel.text = ((int)remainingTime.TotalMinutes) + " minute left";
			}
			yield return null;
		}
	}

	/// <summary>
	/// Mode 4 clears the team and shows the not-ready button; mode 5 keeps the current team and
	/// shows the set-for-mission button.
	/// </summary>
	IEnumerator ShowTeamSelect(int battleId){

		if (battleId == 4) {
			PlayerLocalData.Instance.playerMonTeamIndex.Clear ();
			NGUITools.SetActiveSelf (startTeamSetForMission, false);
			NGUITools.SetActiveSelf (startTeamBattle, false);
			NGUITools.SetActiveSelf (startTeamBattleNotReady, true);
		}
		if (battleId == 5) {
			NGUITools.SetActiveSelf (startTeamSetForMission, true);
			NGUITools.SetActiveSelf (startTeamBattle, false);
			NGUITools.SetActiveSelf (startTeamBattleNotReady, false);
		}

		// The panel is held offscreen while its buttons are rebuilt, then returned to zero at the
		// end.
		teamSelectPanel.transform.localPosition= new Vector3(0, -800 , 0);
		NGUITools.SetActiveSelf(teamSelectPanel, true);

		// Children are destroyed from the last index down to the first.
		for (int i = teamButtonGrid.transform.childCount - 1 ; i >= 0; i--) {
			Destroy(teamButtonGrid.transform.GetChild(i).gameObject);
		}

		// Destroy takes effect at the end of the frame, so waiting one frame lets the grid
		// reposition only the new buttons.
		yield return null;

		// One button per farm monster; monsterIndex set below ties each button to its position in
		// monsterInFarm and so to the values stored in playerMonTeamIndex.
		for(int i=0; i < FarmManager.Instance.monsterInFarm.Count; i++){
			GameObject tempObj = (GameObject)Instantiate(buttonTeamPrefab);
			tempObj.name = "mon" + i;
			tempObj.transform.parent = teamButtonGrid.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = Vector3.zero;

			var tempMon = FarmManager.Instance.monsterInFarm[i].GetComponent<Monster>();

			for(int j=0 ; j<tempObj.transform.childCount ; j++){

				// Children are matched by name substring, and each test runs on its own, so a
				// child whose name holds several keys gets every matching update.
				if(tempObj.transform.GetChild(j).name.Contains("Genus Species" )){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.genus + " " + tempMon.species.ToString().ToLower();
				}

				if(tempObj.transform.GetChild(j).name.Contains("Name" )){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.monsterName;
				}

				if(tempObj.transform.GetChild(j).name.Contains("Level" )){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.level.ToString();
				}

				if(tempObj.transform.GetChild(j).name.Contains("Age" )){
					// An age override wins over the real age; values other than 0, 1 or 2 leave
					// the prefab's text unchanged.
					if(tempMon.isOverRideAge){
						switch (tempMon.ageOverRide) {
						case 0:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Baby";
							break;
						case 1:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Juvenile";
							break;
						case 2:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Adult";
							break;
						default:
							break;
						}
					} else {
						switch (tempMon.age) {
						case 0  :
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Baby";
							break;
						case 1  :
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Juvenile";
							break;
						case 2  :
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Adult";
							break;
						default :
							break;
						}
					}
				}

				// sex true shows the male sprite and false shows the female one.
				if(tempObj.transform.GetChild(j).name.Contains("SexSpritemale" )){
					NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, tempMon.sex);
				}
				if(tempObj.transform.GetChild(j).name.Contains("SexSpriteFemale" )){
					NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, !tempMon.sex);
				}
				if(tempObj.transform.GetChild(j).name.Contains("icon" )){
					// Only the first sprite whose name contains "icon sprite" gets the genus icon.
					foreach(var monIcon in tempObj.transform.GetChild(j).GetComponentsInChildren<UISprite>()){
						if(monIcon.name.Contains("icon sprite")){
							monIcon.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMon.genus).id;
							monIcon.MakePixelPerfect();
							break;
						}
					}
				}
			}
			tempObj.GetComponent<TeamSelectButtonClick>().monsterIndex = i;

		}
		teamButtonGrid.GetComponent<UIGrid>().Reposition();

		teamSelectPanel.transform.localPosition= Vector3.zero;

		// Highlights buttons for the current team once the grid is built.
		UpdateTeamSelection();
	}

	/// <summary>
	/// Marks team members with their 1-based place in the team, then enables the start button in
	/// mode 4 only when exactly 3 are picked. Example: a team of [2, 0] shows "1" on monster 2 and
	/// "2" on monster 0.
	/// </summary>
	public void UpdateTeamSelection(){

		for (int i = 0; i < teamButtonGrid.transform.childCount; i++) {
			TeamSelectButtonClick temp = teamButtonGrid.transform.GetChild(i).GetComponent<TeamSelectButtonClick>();

			if(PlayerLocalData.Instance.playerMonTeamIndex.Contains(temp.monsterIndex)){
				NGUITools.SetActiveSelf(temp.highlightParent, true);
				temp.highlightLabel.text = (PlayerLocalData.Instance.playerMonTeamIndex.IndexOf(temp.monsterIndex)+1).ToString();
			}else{
				NGUITools.SetActiveSelf(temp.highlightParent, false);
			}
		}

		int battleId	= centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode;

		if (battleId == 4) {
			if(PlayerLocalData.Instance.playerMonTeamIndex.Count != 3){
				NGUITools.SetActiveSelf (startTeamBattle, false);
				NGUITools.SetActiveSelf (startTeamBattleNotReady, true);
			} else {
				NGUITools.SetActiveSelf (startTeamBattle, true);
				NGUITools.SetActiveSelf (startTeamBattleNotReady, false);
			}
		}
	}

	/// <summary>
	/// Resets the team to the default before showing it, then lists completed missions in sorted
	/// order, followed by the current mission if it exists.
	/// </summary>
	public IEnumerator ShowMissionSelect(){

		SetDefaultTeamForMission();

		SetMissionTeamIcon();

		missionSelectPanel.transform.localPosition = new Vector3(0, -800 , 0);
		NGUITools.SetActiveSelf(missionSelectPanel, true);

		for (int i = missionSelectGrid.transform.childCount - 1 ; i >= 0; i--) {
			Destroy(missionSelectGrid.transform.GetChild(i).gameObject);
		}

		yield return null;

		// Sorts the stored list in place, not a copy.
		PlayerLocalData.Instance.data.completedMission.Sort();

		for(int i=0; i < PlayerLocalData.Instance.data.completedMission.Count; i++){
			MissionData missionData = MissionLocalData.Instance.GetLocalData(PlayerLocalData.Instance.data.completedMission[i]);

			GameObject tempObj = NGUITools.AddChild(missionSelectGrid, buttonMissionPrefab );
			// The name is 9999 minus the mission number, so a higher mission gets a smaller name:
			// "012" gives "9987" and "074" gives "9925". int.Parse throws if the id is not
			// numeric.
			tempObj.name = (9999 - int.Parse(missionData.id)).ToString();
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = Vector3.zero;

			MissionButtonReference button = tempObj.GetComponent<MissionButtonReference>();
			button.missionID = missionData.id;
			button.missionNumberLabel.text = int.Parse(missionData.id).ToString();
			
			button.missionNameLabel.text = missionData.missionName;
			button.missionDescriptionLabel.text = missionData.description;

			// Completed missions show only their normal silver reward and no new marker.
			NGUITools.SetActiveSelf(button.firstReward, true);
			NGUITools.SetActiveSelf(button.secondReward, false);

			button.firstRewardSprite.spriteName = "S Coin";
			button.firstRewardSprite.MakePixelPerfect();
			button.firstRewardLabel.text = String.Format("{0:n0}",missionData.normalRewardSilver);

			NGUITools.SetActiveSelf(button.iconNewObj, false);
		}

		//STILL NOT DONE ON THIS MISSION
		MissionData tempMissionData = MissionLocalData.Instance.GetLocalData(PlayerLocalData.Instance.data.currentMission);

		// The current mission gets a button only when the lookup returns data.
		if (tempMissionData != null ) {

			GameObject tempObj = NGUITools.AddChild(missionSelectGrid, buttonMissionPrefab );
			tempObj.name = (9999 - int.Parse(tempMissionData.id)).ToString();
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = Vector3.zero;

			MissionButtonReference button = tempObj.GetComponent<MissionButtonReference>();
			button.missionID = tempMissionData.id;
			button.missionNumberLabel.text = int.Parse(tempMissionData.id).ToString();

			button.missionNameLabel.text = tempMissionData.missionName;
			button.missionDescriptionLabel.text = tempMissionData.description;

			NGUITools.SetActiveSelf(button.secondReward, false);

			// The first enabled reward fills the first slot and later ones the second. With gold,
			// egg and potion all set, gold goes first, egg second, and the potion then overwrites
			// the egg.
			bool isFirstReward = true;

			//special check for mission 74 to get specific words
			if(tempMissionData.id.Contains("074")){
				NGUITools.SetActiveSelf(button.firstReward, true);
				button.firstRewardSprite.spriteName = "";
				button.firstRewardLabel.text = "Great amount of food!";

				NGUITools.SetActiveSelf(button.iconNewObj, true);

				missionSelectGrid.GetComponent<UITable>().Reposition();
				
				missionSelectPanel.transform.localPosition= Vector3.zero;

				yield break;
			}


			// Gold is checked first, so it can only ever fill the first slot.
			if(tempMissionData.firstTimeGold){
				NGUITools.SetActiveSelf(button.firstReward, true);
				button.firstRewardSprite.spriteName = "G Coin";
				button.firstRewardSprite.MakePixelPerfect();
				button.firstRewardLabel.text = String.Format("{0:n0}",tempMissionData.firstTimeGoldValue);

				isFirstReward = false;
			}

			if(tempMissionData.firstTimeEgg){
				if(isFirstReward){
					NGUITools.SetActiveSelf(button.firstReward, true);
					button.firstRewardSprite.spriteName = "Egg-mail-icon";
					button.firstRewardSprite.MakePixelPerfect();
					button.firstRewardLabel.text = tempMissionData.firstTimeEggGenus + " " + tempMissionData.firstTimeEggSpecies;

					isFirstReward = false;
				}	else{
					NGUITools.SetActiveSelf(button.secondReward, true);
					button.secondRewardSprite.spriteName = "Egg-mail-icon";
					button.secondRewardSprite.MakePixelPerfect();
					button.secondRewardLabel.text = tempMissionData.firstTimeEggGenus + " " + tempMissionData.firstTimeEggSpecies;
				}
			}

			if(tempMissionData.firstTimeToken){
				if(isFirstReward){
					NGUITools.SetActiveSelf(button.firstReward, true);
					button.firstRewardSprite.spriteName = "Egg-mail-icon";
					button.firstRewardSprite.MakePixelPerfect();
					button.firstRewardLabel.text = tempMissionData.firstTimeTokenValue + " Gasha Token";
					
					isFirstReward = false;
				}	else{
					NGUITools.SetActiveSelf(button.secondReward, true);
					button.secondRewardSprite.spriteName = "Egg-mail-icon";
					button.secondRewardSprite.MakePixelPerfect();
					button.secondRewardLabel.text = tempMissionData.firstTimeTokenValue + " Gasha Token";
				}
			}

			if(tempMissionData.firstTimePotion){
				if(isFirstReward){
					NGUITools.SetActiveSelf(button.firstReward, true);
					button.firstRewardSprite.spriteName = "Item-mail-icon";
					button.firstRewardSprite.MakePixelPerfect();
					button.firstRewardLabel.text = ItemLocalData.Instance.GetLocalData(tempMissionData.firstTimePotionID).showName + " x "
						+ String.Format("{0:n0}", tempMissionData.firstTimePotionAmount);
					
					isFirstReward = false;
				}else{
					NGUITools.SetActiveSelf(button.secondReward, true);
					button.secondRewardSprite.spriteName = "Item-mail-icon";
					button.secondRewardSprite.MakePixelPerfect();
					button.secondRewardLabel.text = ItemLocalData.Instance.GetLocalData(tempMissionData.firstTimePotionID).showName + " x "
						+ String.Format("{0:n0}", tempMissionData.firstTimePotionAmount);
				}
			}


			if(tempMissionData.firstTimeSilver){
				if(isFirstReward){
					NGUITools.SetActiveSelf(button.firstReward, true);
					button.firstRewardSprite.spriteName = "S Coin";
					button.firstRewardSprite.MakePixelPerfect();
					button.firstRewardLabel.text = String.Format("{0:n0}",tempMissionData.firstTimeSilverValue);
					
					isFirstReward = false;
				}	else{
					NGUITools.SetActiveSelf(button.secondReward, true);
					button.secondRewardSprite.spriteName = "S Coin";
					button.secondRewardSprite.MakePixelPerfect();
					button.secondRewardLabel.text = String.Format("{0:n0}",tempMissionData.firstTimeSilverValue);
				}
			}

			NGUITools.SetActiveSelf(button.iconNewObj, true);
		}

		missionSelectGrid.GetComponent<UITable>().Reposition();
		
		missionSelectPanel.transform.localPosition= Vector3.zero;
	}

	/// <summary>
	/// Team indexes are looked up in PlayerLocalData's data.monster list, not in monsterInFarm. The
	/// first Count slots get genus icons on a "box" background, and the rest up to five are cleared
	/// with a "stroke" background.
	/// </summary>
	public void SetMissionTeamIcon(){
		for(int i=0; i < PlayerLocalData.Instance.playerMonTeamIndex.Count; i++){
			missionTeamIcon[i].spriteName = MonsterParameterLocalData.Instance.GetStingIDFromInt(true, (int)PlayerLocalData.Instance.data.monster[PlayerLocalData.Instance.playerMonTeamIndex[i]].genus);

			missionTeamIcon[i].MakePixelPerfect();
			missionTeamBGIcon[i].spriteName = "box";
		}

		for(int i = PlayerLocalData.Instance.playerMonTeamIndex.Count ; i < 5; i++){
			missionTeamIcon[i].spriteName = "";

			missionTeamBGIcon[i].spriteName = "stroke";
		}
	}

	/// <summary>
	/// ShowTeamSelect with mode 5 runs up to its first yield before the copy is taken, but it does
	/// not touch the team list, so the copy holds the team as it was.
	/// </summary>
	public void OnClickChangeTeam(){
		StartCoroutine(ShowTeamSelect(5));

		beforeChangeTeamIndex.Clear();

		for(int i=0 ; i<PlayerLocalData.Instance.playerMonTeamIndex.Count; i++ ){
			beforeChangeTeamIndex.Add(PlayerLocalData.Instance.playerMonTeamIndex[i]);
		}
	}

	/// <summary>
	/// Builds up to five consecutive farm indexes starting at targetCameraMonster and wrapping to
	/// 0. Example: 4 monsters with target 2 give [2, 3, 0, 1], and 7 monsters with target 5 give
	/// [5, 6, 0, 1, 2]. No monsters gives an empty team.
	/// </summary>
	public void SetDefaultTeamForMission(){
		PlayerLocalData.Instance.playerMonTeamIndex.Clear();

		int tempInt = FarmManager.Instance.targetCameraMonster;

		for (int i=0; i < 5; i++) {
			if(i >= FarmManager.Instance.monsterInFarm.Count){
				break;
			}else{
				if(tempInt >= FarmManager.Instance.monsterInFarm.Count){
					tempInt = 0;
				}
				PlayerLocalData.Instance.playerMonTeamIndex.Add(tempInt);
				tempInt ++;
			}
		}
	}

	/// <summary>
	/// Restores the copy taken in OnClickChangeTeam only in mode 5; in other modes the team is left
	/// as it is.
	/// </summary>
	public void OnClickCloseTeamForMissionResetDefault(){
		if(centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode == 5){
			PlayerLocalData.Instance.playerMonTeamIndex.Clear();

			for(int i=0 ; i < beforeChangeTeamIndex.Count ; i++ ){
				PlayerLocalData.Instance.playerMonTeamIndex.Add(beforeChangeTeamIndex[i]);
			}
			SetMissionTeamIcon();
		}
	}

	public void SetActiveEventTabForButton(bool isSetToActive){
		foreach (GameObject tab in eventTabInButton) {
			NGUITools.SetActiveSelf(tab, isSetToActive);
		}
	}
}
