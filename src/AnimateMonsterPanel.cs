/*
 * Drives the monster info panel. It lists each monster in FarmManager.monsterInFarm as a button in
 * a grid and refreshes the stat sliders, status button and heart row from FarmManager's
 * targetMonster every frame. It also opens the confirm dialogs for releasing, freezing and buying
 * freeze rooms. OnEnable starts two coroutines: one rebuilds the button grid, the other loops
 * forever refreshing labels. ReleaseMonsterComplete removes a monster at the same index from both
 * the saved data and the farm list, then rebuilds the grid so button indices line up again.
 */
using UnityEngine;
using System.Collections;

public class AnimateMonsterPanel : MonoBehaviour {
	
	public GameObject highlightBG;
	public float speedHighlightDuration;

	public GameObject			buttonGrid;
	public GameObject 			heartGroup;

	public UILabel happinessLabel;
	public UISlider happinessSlider;
	public UILabel satietyLabel;
	public UISlider satietySlider;
	public UILabel staminaLabel;
	public UISlider staminaSlider;
	public UILabel healthLabel;
	public UISlider healthSlider;

	public GameObject	statusButton;

	public GameObject	buttonPrefab;
	
	public GameObject	confirmPanel;
	public UILabel		confirmTextLabel;
	public int			releaseCount;
	
	public GameObject	confirmBuyRoomPanel;
	public UILabel		confirmBuyRoomLabel;
	
	public GameObject	confirmFreezeMonsterPanel;
	public UILabel		confirmFreezeMonsterLabel;
	
	public GameObject	freezeButton;
	
	public static AnimateMonsterPanel Instance;
	
	void Awake () {
		// The panel exposes the last awakened instance through the static Instance.
		Instance = this;
	}
	
	void OnEnable () {
		// The grid is rebuilt from scratch on every enable, so the buttons match monsterInFarm as
		// it stands when the panel opens.
		StartCoroutine (SetupMonsterButton());
		StartCoroutine(UpdateLabelInfo());
		
		// The freeze button is shown only when the player owns at least one freezer page.
		if(PlayerLocalData.Instance.data.maximumFreezerPage > 0) {
			NGUITools.SetActiveSelf(freezeButton, true);
		}
		else {
			NGUITools.SetActiveSelf(freezeButton, false);
		}
	}
	
	
	public IEnumerator SetupMonsterButton () {

		// clear all button monster object
		for(int i = buttonGrid.transform.childCount - 1; i >= 0; i--) {
			Destroy(buttonGrid.transform.GetChild(i).gameObject);
		}
		
		// Destroy takes effect only at the end of the frame. Waiting one frame lets the old
		// buttons leave the grid before new ones are added and repositioned.
		yield return null;
		
		// create new monster object in the grid
		for(int i = 0; i < FarmManager.Instance.monsterInFarm.Count; i++) {
			// Each button is named "mon" plus its index in monsterInFarm; the highlight step below
			// finds the targeted monster's button by this name.
			GameObject tempObj = Instantiate(buttonPrefab) as GameObject;
			tempObj.name = "mon" + i;
			// Assigning transform.parent keeps the world transform, so local scale and position
			// are reset afterwards to sit the button at the grid's own scale. UIGrid.Reposition
			// sets the final layout.
			tempObj.transform.parent = buttonGrid.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = Vector3.zero;
			
			Monster tempMon = FarmManager.Instance.monsterInFarm[i].GetComponent<Monster>();
			// Children are matched by name with Contains, so one child can take several branches.
			// A child that matches none keeps its prefab state.
			for(int j = 0; j < tempObj.transform.childCount; j++) {
				if(tempObj.transform.GetChild(j).name.Contains("Genus Species")) {
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.genus + " " + tempMon.species.ToString().ToLower();
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Name")) {
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.monsterName;
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Level")) {
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.level.ToString();
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Age")) {
					// An override age replaces the real one for display only. The values 0, 1 and
					// 2 map to Baby, Juvenile and Adult; any other value leaves the prefab's text.
					if(tempMon.isOverRideAge) {
						switch(tempMon.ageOverRide) {
						case 0:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Baby";
							break;
						case 1:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Juvenile";
							break;
						case 2:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Adult";
							break;
						}
					}
					else {
						switch(tempMon.age) {
						case 0:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Baby";
							break;
						case 1:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Juvenile";
							break;
						case 2:
							tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Adult";
							break;
						}
					}
					
				}
				
				// When sex is true the male sprite is shown and the female one hidden; when false,
				// the reverse.
				if(tempObj.transform.GetChild(j).name.Contains("SexSpritemale")) {
					NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, tempMon.sex);
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("SexSpriteFemale")) {
					NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, !tempMon.sex);
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("icon")) {
					foreach(UISprite _sprite in tempObj.transform.GetChild(j).GetComponentsInChildren<UISprite>()) {
						// Only the first sprite whose name holds "icon sprite" takes the icon,
						// looked up by the genus cast to int. MakePixelPerfect resizes it to the
						// sprite's native size.
						if(_sprite.name.Contains("icon sprite")) {
							_sprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMon.genus).id;
							_sprite.MakePixelPerfect();
							break;
						}
					}
		
				}
			}
			
			// monsterIndex ties the button to this position in monsterInFarm, which is why the
			// grid must be rebuilt whenever that list changes.
			tempObj.GetComponent<SelectMonsterButtonClick>().monsterIndex = i;
		}
		
		buttonGrid.GetComponent<UIGrid>().Reposition();
		
		// Waiting a frame here means the highlight reads button positions in the frame after
		// Reposition was called.
		yield return null;
		
		for (int i = 0; i < buttonGrid.transform.childCount; i++) {
			var monIndex = buttonGrid.transform.GetChild (i).name;
			// Name matching compares the whole "mon" + index name, so only the targeted
			// monster's button matches.
			if (monIndex == "mon" + FarmManager.Instance.targetCameraMonster.ToString ()) {
				highlightBG.transform.position = buttonGrid.transform.GetChild (i).position;
			}
		}
	}
	
	IEnumerator UpdateLabelInfo () {
		// Runs once per frame for as long as the coroutine lives. Each stat is divided by 1000 to
		// fill its slider, so a happiness of 250 shows 0.25 and 1000 fills the bar.
		while(true) {
			happinessLabel.text = FarmManager.Instance.targetMonster.happiness.ToString();
			happinessSlider.value = (float) FarmManager.Instance.targetMonster.happiness / (float) 1000;
			
			staminaLabel.text = FarmManager.Instance.targetMonster.stamina.ToString();
			staminaSlider.value = (float) FarmManager.Instance.targetMonster.stamina / (float) 1000;
			
			satietyLabel.text = FarmManager.Instance.targetMonster.satieties.ToString();
			satietySlider.value = (float) FarmManager.Instance.targetMonster.satieties / (float) 1000;
			
			healthLabel.text = FarmManager.Instance.targetMonster.health.ToString();
			healthSlider.value = (float) FarmManager.Instance.targetMonster.health / (float) 1000;
			
			// The status button's sprite is tinted by status: green for Active, orange for
			// Inactive, pink for Hidden, and grey for any other status, such as Exhausted.
			if(FarmManager.Instance.targetMonster.status == MonsterStatus.Active) {
				statusButton.GetComponentInChildren<UISprite>().color = new Color(75.0f/255.0f, 156.0f/255.0f, 15.0f/255.0f, 1);
			}
			else if (FarmManager.Instance.targetMonster.status == MonsterStatus.Inactive) {
				statusButton.GetComponentInChildren<UISprite>().color = new Color(204.0f/255.0f, 144.0f/255.0f, 41.0f/255.0f, 1);
			}
			else if (FarmManager.Instance.targetMonster.status == MonsterStatus.Hidden) {
				statusButton.GetComponentInChildren<UISprite>().color = new Color(255.0f/255.0f, 150.0f/255.0f, 150.0f/255.0f, 1);
			}
			else {
				statusButton.GetComponentInChildren<UISprite>().color = new Color(141.0f/255.0f, 141.0f/255.0f, 141.0f/255.0f, 1);
			}
			
			for(int i = 0; i < statusButton.transform.childCount; i++) {
				// label for show status
				if(statusButton.transform.GetChild(i).name.Contains("Status")) {
					// The Status label shows the enum name as written, for example "Active".
					statusButton.transform.GetChild(i).GetComponent<UILabel>().text = FarmManager.Instance.targetMonster.status.ToString();
				}
				
				// label for change status
				if(statusButton.transform.GetChild(i).name.Contains("Change")) {
					// This toggles the first UILabel found under statusButton, searching the
					// button itself first. That label is disabled while the monster is Exhausted
					// and enabled for any other status.
					if(FarmManager.Instance.targetMonster.status == MonsterStatus.Exhausted) {
						statusButton.GetComponentInChildren<UILabel>().enabled = false;
					}
					else {
						statusButton.GetComponentInChildren<UILabel>().enabled = true;
					}
				}
			}

			SetHeartUI(FarmManager.Instance.targetMonster);
			yield return null;
		}
	}
	
	/// <summary>
	/// Fills up to ten hearts (children 0 to 9), one half-heart per 50 friendship points. Every
	/// sprite is first reset to the empty "Heart", then each passed threshold overwrites one child,
	/// so the highest passed threshold wins for each heart. Heart k turns half above 100k (above 10
	/// for the first) and full above 100k+50. For example, 275 gives three full hearts, and 120
	/// gives one full heart and one half.
	/// </summary>
	public void SetHeartUI (Monster targetMonster) {
		
		foreach(UISprite _sprite in heartGroup.GetComponentsInChildren<UISprite>()) {
			_sprite.spriteName = "Heart";
		}
		
		if (targetMonster.friendship > 10) {
			heartGroup.transform.GetChild(0).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 50) {
			heartGroup.transform.GetChild(0).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 100) {
			heartGroup.transform.GetChild(1).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 150) {
			heartGroup.transform.GetChild(1).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 200) {
			heartGroup.transform.GetChild(2).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 250) {
			heartGroup.transform.GetChild(2).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 300) {
			heartGroup.transform.GetChild(3).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 350) {
			heartGroup.transform.GetChild(3).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 400) {
			heartGroup.transform.GetChild(4).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 450) {
			heartGroup.transform.GetChild(4).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 500) {
			heartGroup.transform.GetChild(5).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 550) {
			heartGroup.transform.GetChild(5).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 600) {
			heartGroup.transform.GetChild(6).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 650) {
			heartGroup.transform.GetChild(6).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 700) {
			heartGroup.transform.GetChild(7).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 750) {
			heartGroup.transform.GetChild(7).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 800) {
			heartGroup.transform.GetChild(8).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 850) {
			heartGroup.transform.GetChild(8).GetComponent<UISprite>().spriteName = "Heart F";
		} if (targetMonster.friendship > 900) {
			heartGroup.transform.GetChild(9).GetComponent<UISprite>().spriteName = "Heart H";
		} if (targetMonster.friendship > 950) {
			heartGroup.transform.GetChild(9).GetComponent<UISprite>().spriteName = "Heart F";
		}
	}
	
	public void showReleaseConfirmPanel () {
		NGUITools.SetActiveSelf(confirmPanel, true);
		
		// releaseCount picks the wording: zero asks a plain question, and any other value shows
		// the stronger warning. This method only reads the count.
		if(releaseCount == 0) {
			confirmTextLabel.text = "Do you want to release " + FarmManager.Instance.targetMonster.monsterName + "?";
		}
		else {
			confirmTextLabel.text = "You will lose " + FarmManager.Instance.targetMonster.monsterName + " forever. Are you really sure about this?";
		}
	}
	
	public IEnumerator ReleaseMonsterComplete (int monIndex) {
		// Moves the camera on to another monster and waits a frame before dropping the released
		// one.
		FarmManager.Instance.ViewNextMonster(true);
		yield return null;
		
		// Removing an entry shifts later indices down by one, so the camera index is decremented
		// unless it is already 0.
		if(FarmManager.Instance.targetCameraMonster != 0) {
			FarmManager.Instance.targetCameraMonster = FarmManager.Instance.targetCameraMonster-1;
		}
		
		// The saved monster list and monsterInFarm are kept index-aligned, so the same monIndex is
		// removed from both. The GameObject is destroyed before its list entry is dropped.
		PlayerLocalData.Instance.data.monster.RemoveAt(monIndex);
		Destroy(FarmManager.Instance.monsterInFarm[monIndex]);
		FarmManager.Instance.monsterInFarm.RemoveAt(monIndex);
		
		// Rebuilding the grid renumbers the buttons so their monsterIndex values match the
		// shortened list.
		StartCoroutine (SetupMonsterButton());
	}
	
	public void showConfirmBuyFreezeRoomPanel () {
		NGUITools.SetActiveSelf(confirmBuyRoomPanel, true);
		// The price doubles with each freezer page owned: 5 × 2^(pages + 2), so 0 pages costs 20
		// G, 1 costs 40 and 3 costs 160. The "{0:n0}" format adds group separators and drops
		// decimals.
		confirmBuyRoomLabel.text = "Do you want to spend " + string.Format("{0:n0}", (int) (5*Mathf.Pow(2.0f, PlayerLocalData.Instance.data.maximumFreezerPage + 2))) + " G for more Freeze Room?";
	}
	
	public void showConfirmFreezeMonsterPanel() {
		NGUITools.SetActiveSelf(confirmFreezeMonsterPanel, true);
		confirmFreezeMonsterLabel.text = "Do you want to store " + FarmManager.Instance.targetMonster.monsterName + " in the Freeze Room?";
	}
}
