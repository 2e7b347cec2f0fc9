/*
 * Runs a paged freezer screen that lists stored monsters ten to a page, shows the selected
 * monster's stats and hearts, and opens confirm dialogs for releasing a monster, returning one
 * home and buying another room. OnEnable starts the SetupMonsterButton coroutine on page 1. That
 * coroutine clears the grid, builds one button per monster, selects the page's first slot and
 * refreshes the labels through UpdateLabelInfo. CurrentPageNumber and CurrentMonIndex are shared
 * state, read by the confirm panels and the completion handlers. CurrentMonIndex is an index into
 * the whole monsterInFreezer list, not a position on the page.
 */
using UnityEngine;
using System.Collections;

public class AnimateFreezingPanel : MonoBehaviour {
	public GameObject highlightBG;
	public float speedHighlightDuration;
	public GameObject buttonGrid;
	public GameObject heartGroup;
	public UILabel happinessLabel;
	public UISlider happinessSlider;
	public UILabel satietyLabel;
	public UISlider satietySlider;
	public UILabel staminaLabel;
	public UISlider staminaSlider;
	public UILabel healthLabel;
	public UISlider healthSlider;
	public UILabel roomNumberLabel;
	public GameObject buttonPrefab;
	public GameObject confirmPanel;
	public UILabel confirmTextLabel;
	/// <summary>
	/// When this is 0 the release prompt asks plainly; any other value shows the stronger "lose
	/// forever" warning. Nothing in this class changes it.
	/// </summary>
	public int releaseCount;
	public GameObject confirmMeltPanel;
	public UILabel confirmMeltTextLabel;
	public GameObject confirmBuyRoomPanel;
	public UILabel confirmBuyRoomLabel;
	
	
	public int CurrentPageNumber;
	/// <summary>
	/// Index into monsterInFreezer, or -1 when the shown page has no monsters.
	/// </summary>
	public int CurrentMonIndex;
	
	/// <summary>
	/// Set in Awake, so a second panel would overwrite it with itself.
	/// </summary>
	public static AnimateFreezingPanel Instance;
	
	void Awake(){
		Instance = this;
		CurrentPageNumber = 0;
	}
	
	void OnEnable () {
		// Each time the panel is enabled it reopens at room 1, whatever page was shown before.
		StartCoroutine(SetupMonsterButton(1));
	}
	
	public IEnumerator SetupMonsterButton(int pageIndex){
		CurrentPageNumber = pageIndex;
		roomNumberLabel.text = "Room NO. " + CurrentPageNumber;
		
		
		// Destroy old button
		for(int i = buttonGrid.transform.childCount-1 ; i >= 0 ; i--){
			Destroy( buttonGrid.transform.GetChild(i).gameObject);
		}
		yield return null;
		
		
		// With no room bought, this returns before the selection and UpdateLabelInfo, so
		// CurrentMonIndex and the stat labels keep their previous values.
		if(PlayerLocalData.Instance.data.maximumFreezerPage == 0) yield break;
		// Create button grid
		int startIndex = (pageIndex-1)*10;
		for(int i = startIndex ; i < startIndex + 10 ; i++){
			if(i >= PlayerLocalData.Instance.data.monsterInFreezer.Count)break;
			
			GameObject tempObj = (GameObject) Instantiate(buttonPrefab);
			tempObj.name = "mon" + i;
			tempObj.transform.parent = buttonGrid.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = Vector3.zero;
			
			MonsterData tempMon = PlayerLocalData.Instance.data.monsterInFreezer[i];
			// Prefab children are matched by a substring of their name, so the prefab's child
			// names must contain these fragments for their labels and sprites to be filled.
			for(int j = 0 ; j < tempObj.transform.childCount ; j++){
				if(tempObj.transform.GetChild(j).name.Contains("Genus Species")){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.genus + " " + tempMon.species.ToString().ToLower();	
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Name")){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.monsterName;
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Level")){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = CalculateLevel(tempMon).ToString();
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Age")){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = CalculateAge(tempMon).ToString();
				}

                if(tempObj.transform.GetChild(j).name.Contains("SexSpritemale")){
                    // A true sex value shows the male sprite and hides the female one; false does
                    // the reverse.
                    NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, tempMon.sex);
                }

                if(tempObj.transform.GetChild(j).name.Contains("SexSpriteFemale")){
                    NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, !tempMon.sex);
                }

				if(tempObj.transform.GetChild(j).name.Contains("icon")){
					UISprite [] childSprites = tempObj.transform.GetChild(j).GetComponentsInChildren<UISprite>();
					foreach( UISprite childSprite in childSprites){
						if(childSprite.name.Contains("icon sprite")){
                            // The icon's sprite name is the id of the local parameter entry looked
                            // up by the genus cast to int.
                            childSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMon.genus).id;
							childSprite.MakePixelPerfect();
							break;
						}
					}
				}
			}
			
			// The button keeps the index into the whole list, so its click maps straight back to
			// monsterInFreezer.
			tempObj.GetComponent<SelectMonInFreezerButtonClick>().monsterIndex = i;
		}
		// Lays out all new buttons at once. A frame passes before the highlight is moved onto the
		// first button.
		buttonGrid.GetComponent<UIGrid>().Reposition();
		
		yield return null;
		
		CurrentMonIndex = -1;
		if(buttonGrid.transform.childCount > 0){
			highlightBG.transform.position = buttonGrid.transform.GetChild(0).position;
			// Selects the page's first slot, for example index 10 on page 2.
			CurrentMonIndex = (CurrentPageNumber-1)*10;
		}
		UpdateLabelInfo();
	}
	
	public void UpdateLabelInfo(){
		// A negative index takes the zero branch. An index past the list end changes nothing at
		// all.
		if(CurrentMonIndex >= 0){
			if(CurrentMonIndex < PlayerLocalData.Instance.data.monsterInFreezer.Count){
				happinessLabel.text = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].happiness.ToString();
				// Each slider is the stat over 1000, so a happiness of 250 fills a quarter of the
				// bar.
				happinessSlider.value = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].happiness / 1000f;
				
				staminaLabel.text = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].stamina.ToString();
				staminaSlider.value = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].stamina / 1000f;
				
				satietyLabel.text = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].satietiesLastEat.ToString();
				satietySlider.value = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].satietiesLastEat / 1000f;
				
				healthLabel.text = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].health.ToString();
				healthSlider.value = PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].health / 1000f;

				SetHeartUI(PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex]);
			}
		}else{
			happinessLabel.text = "0";
			happinessSlider.value = 0;
				
			staminaLabel.text = "0";
			staminaSlider.value = 0;
				
			satietyLabel.text = "0";
			satietySlider.value = 0;
				
			healthLabel.text = "0";
			healthSlider.value = 0;
			
			SetHeartUIEmpty();
		}
	}
	
	public void SetHeartUI(MonsterData targetMonster){
		// Every heart is reset to empty first, so hearts left over from the previous monster do
		// not stay lit.
		UISprite[] childSprites = heartGroup.GetComponentsInChildren<UISprite>();
		foreach(UISprite childSprite in childSprites){
			childSprite.spriteName = "Heart";
		}
		
		// Each heart covers 100 friendship, half above the start of its range (10 for the first)
		// and full above 50 into it, as on the farm: 260 gives three full hearts. The later
		// checks override the earlier ones, so they must stay in rising order, and heartGroup
		// needs ten children.
		if(targetMonster.friendship > 10){
			heartGroup.transform.GetChild(0).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 50){
			heartGroup.transform.GetChild(0).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 100){
			heartGroup.transform.GetChild(1).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 150){
			heartGroup.transform.GetChild(1).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 200){
			heartGroup.transform.GetChild(2).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 250){
			heartGroup.transform.GetChild(2).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 300){
			heartGroup.transform.GetChild(3).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 350){
			heartGroup.transform.GetChild(3).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 400){
			heartGroup.transform.GetChild(4).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 450){
			heartGroup.transform.GetChild(4).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 500){
			heartGroup.transform.GetChild(5).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 550){
			heartGroup.transform.GetChild(5).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 600){
			heartGroup.transform.GetChild(6).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 650){
			heartGroup.transform.GetChild(6).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 700){
			heartGroup.transform.GetChild(7).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 750){
			heartGroup.transform.GetChild(7).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 800){
			heartGroup.transform.GetChild(8).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 850){
			heartGroup.transform.GetChild(8).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
		if(targetMonster.friendship > 900){
			heartGroup.transform.GetChild(9).GetComponent<UISprite>().spriteName = "Heart H";
		}
		
		if(targetMonster.friendship > 950){
			heartGroup.transform.GetChild(9).GetComponent<UISprite>().spriteName = "Heart F";
		}
		
	}
	
	public void SetHeartUIEmpty(){
		UISprite[] childSprites = heartGroup.GetComponentsInChildren<UISprite>();
		foreach(UISprite childSprite in childSprites){
			childSprite.spriteName = "Heart";
		}
	}
	
	/// <summary>
	/// Uses the override when one is set. Otherwise it counts whole days from birthDate to UTC now
	/// shifted by serverDateTimeDiff seconds. Up to 1 day gives 0, 2 to 4 days give 1, and 5 or
	/// more give 2. For example, 3 days 20 hours has Days of 3 and gives 1.
	/// </summary>
	public int CalculateAge (MonsterData monData){
		if(monData.isOverRideAge){
			return monData.ageOverRide;
		}else{
			System.TimeSpan monsterAge = System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monData.birthDate;
			if( monsterAge.Days <= 1){
				return 0;
			}else if( monsterAge.Days <= 4){
				return 1;
			}else{
				return 2;
			}
		}
	}
	
	/// <summary>
	/// Sums the eight training values and takes the square root, truncated, with 1 as the lowest
	/// level. A total of 50 gives 7.07, so level 7; a total of 0 gives level 1.
	/// </summary>
	public int CalculateLevel (MonsterData monData){
		float t = monData.strengthTraining +
		monData.magicTraining +
		monData.defenseTraining +
		monData.immunityTraining +
		monData.speedTraining +
		monData.accuracyTraining +
		monData.evasionTraining +
		monData.skillTraining;
		
		int level = (int)Mathf.Sqrt(t);
		if(level < 1) level = 1;
		return level;
	}
	
	/// <summary>
	/// Needs CurrentMonIndex to point at a monster in the list.
	/// </summary>
	public void ShowMeltConfirmPanel(){
		NGUITools.SetActiveSelf(confirmMeltPanel, true);
		confirmMeltTextLabel.text = "Do you want to return " + PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].monsterName + " to your home?";
	}
	
	public void ShowReleaseConfirmPanel(){
		NGUITools.SetActiveSelf(confirmPanel, true);
		if(releaseCount == 0){
			confirmTextLabel.text = "Do you want to release " + PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].monsterName + "?";
		}else {
			confirmTextLabel.text = "You will lose " + PlayerLocalData.Instance.data.monsterInFreezer[CurrentMonIndex].monsterName + " forever. Are you really sure about this?";
		}
	}
	
	/// <summary>
	/// Removes the monster first, so the page test below sees the shorter list. With 21 monsters
	/// and index 20 selected on page 3, removal leaves 20, the test holds, and page 2 is rebuilt
	/// instead of an empty page 3.
	/// </summary>
	public void ReleaseMonsterComplete(int releaseMonIndex){
		PlayerLocalData.Instance.data.monsterInFreezer.RemoveAt( releaseMonIndex );
		// Check for last slot release
		if(CurrentMonIndex >= PlayerLocalData.Instance.data.monsterInFreezer.Count && CurrentPageNumber > 1 && CurrentMonIndex == (CurrentPageNumber-1)*10){
			StartCoroutine(SetupMonsterButton(CurrentPageNumber-1));
		}else{
			StartCoroutine(SetupMonsterButton(CurrentPageNumber));
		}
	}
	
	/// <summary>
	/// Unlike ReleaseMonsterComplete, this removes nothing. It applies the same page test to the
	/// list as it now stands and rebuilds the chosen page.
	/// </summary>
	public void MeltMonsterComplete(){
		// Check for last slot release
		if(CurrentMonIndex >= PlayerLocalData.Instance.data.monsterInFreezer.Count && CurrentPageNumber > 1 && CurrentMonIndex == (CurrentPageNumber-1)*10){
			StartCoroutine(SetupMonsterButton(CurrentPageNumber-1));
		}else{
			StartCoroutine(SetupMonsterButton(CurrentPageNumber));
		}
	}
	
	public void showConfirmBuyFreezeRoomPanel(){
		NGUITools.SetActiveSelf(confirmBuyRoomPanel, true);
		// The cost doubles with each room owned: 0 rooms cost 20 G, 1 room costs 40 G and 3 rooms
		// cost 160 G. The n0 format adds digit grouping, as in 1,280.
		int requireGold =(int) (5 * Mathf.Pow(2, PlayerLocalData.Instance.data.maximumFreezerPage + 2));
		confirmBuyRoomLabel.text = "Do you want to spend " + string.Format("{0:n0}", requireGold) + " G for more Freeze Room?";
	}
	
	/// <summary>
	/// Next stops at maximumFreezerPage and previous stops at 1; past either limit the call does
	/// nothing. A page inside the limit but past the list's end rebuilds as an empty grid with
	/// CurrentMonIndex at -1.
	/// </summary>
	public void ChangePage (bool isNext){
		if(isNext){
			if(PlayerLocalData.Instance.data.maximumFreezerPage > CurrentPageNumber){
				StartCoroutine(SetupMonsterButton(CurrentPageNumber+1));
			}
		}else{
			if(CurrentPageNumber > 1){
				StartCoroutine(SetupMonsterButton(CurrentPageNumber-1));	
			}
		}
	}
}
