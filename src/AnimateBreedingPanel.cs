/*
 * Drives the breeding screen: it lists the farm's monsters as selectable buttons, previews the
 * possible offspring with their birth chances, and plays the egg pop-up after a breed. OnEnable
 * clears the four preview slots, rebuilds the button list over two frames and warns when breeding
 * is impossible. The fields highlightMaleIndex and highlightFemaleIndex hold the two picks, with
 * -1 meaning none, and showConfirmPanel and setupViewMonster read them. setupViewMonster gets four
 * chances from calculatePercentBirth and merges duplicate offspring into one slot.
 * GotNewEggAnimation ends by calling ResetSelected, so the screen returns to an empty selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AnimateBreedingPanel : MonoBehaviour
{
	public GameObject highlightMale;

	public GameObject highlightFemale;

	/// <summary>
	/// Four offspring preview slots, one for each genus/species pairing. Each slot's children are
	/// found by name: "Monster" holds the 3D model, "GenusSpecies" and "percent" are labels, and
	/// the first child of "particle" is a sprite.
	/// </summary>
	public GameObject[] previewMonster = new GameObject[4];
	
	public float speedHighlightDuration;

	public int highlightMaleIndex;

	public int highlightFemaleIndex;

	public GameObject buttonGrid;

	public GameObject buttonPrefab;
	
	public GameObject confirmPanel;
	
	public UILabel confirmTextLabel;
	
	public GameObject visitEggTrayPanel;
	
	public Camera viewMonsterCamera;
	
	public GameObject EggGenAnimationPopUp;
	
	public Renderer eggGenMat;
	
	public GameObject warningUI;
	
	public UILabel warningLabel;
	
	public UISprite breedButtonBG;
	
	public List<Material> eggRarityMat;

	public static AnimateBreedingPanel Instance;

	/// <summary>
	/// Publishes this panel through the static Instance, so other code reaches it without holding a
	/// reference.
	/// </summary>
	void Awake ()
	{
		Instance = this;
	}

	/// <summary>
	/// Each time the panel opens, it starts rebuilding the buttons and hides every preview with its
	/// text and particle cleared. It then warns if fewer than two monsters exist or all monsters
	/// share one sex.
	/// </summary>
	void OnEnable ()
	{
		StartCoroutine (this.SetupMonsterButton ());
		for (int i=0; i< previewMonster.Length; i++) {
			for (int j=0; j<previewMonster[i].transform.childCount; j++ ) {
				if (previewMonster [i].transform.GetChild (j).name.Contains ("GenusSpecies")) {
					previewMonster [i].transform.GetChild (j).GetComponent<UILabel> ().text = string.Empty;
				}

				if (previewMonster [i].transform.GetChild (j).name.Contains ("particle")) {
					previewMonster [i].transform.GetChild (j).GetChild (0).GetComponent<UISprite> ().spriteName = string.Empty;
				}
			}
			NGUITools.SetActiveSelf (previewMonster [i], false);
		}

		if (checkMonsterSameGender () || PlayerLocalData.Instance.data.monster.Count < 2) {
			FarmManager.Instance.showWarningUI ("You need at least 2 monsters with different genders to breed.");
		}
	}
	
	/// <summary>
	/// Hides and clears all previews and drops both picks back to -1. Because the highlights go
	/// inactive, Update greys the breed button.
	/// </summary>
	public void ResetSelected(){
		for (int i=0; i< previewMonster.Length; i++) {
			for (int j=0; j<previewMonster[i].transform.childCount; j++ ) {
				if (previewMonster [i].transform.GetChild (j).name.Contains ("GenusSpecies")) {
					previewMonster [i].transform.GetChild (j).GetComponent<UILabel> ().text = string.Empty;
				}

				if (previewMonster [i].transform.GetChild (j).name.Contains ("particle")) {
					previewMonster [i].transform.GetChild (j).GetChild (0).GetComponent<UISprite> ().spriteName = string.Empty;
				}
			}
			NGUITools.SetActiveSelf (previewMonster [i], false);
		}
		highlightMaleIndex = -1;
		highlightFemaleIndex = -1;
		NGUITools.SetActiveSelf (highlightMale, false);
		NGUITools.SetActiveSelf (highlightFemale, false);
	}
	
	/// <summary>
	/// Tints the breed button pink only while both a male and a female highlight are showing, and
	/// grey otherwise. It is checked every frame, so the tint follows the selection at once.
	/// </summary>
	void Update(){
		if (highlightMale.activeSelf && highlightFemale.activeSelf){
			breedButtonBG.color = new Color (211f / 255f, 122f / 255f, 187f / 255f, 1);
		}else{
			breedButtonBG.color = new Color (0.5f, 0.5f, 0.5f , 1);
		}
	}

	/// <summary>
	/// Returns true when every saved monster has the sex of the first one. With sexes [true, true,
	/// false] it returns false at index 2. An empty or one-monster list returns true, which
	/// OnEnable also treats as too few to breed.
	/// </summary>
	public bool checkMonsterSameGender(){
		bool tempSex = false;
		for (int i=0; i<PlayerLocalData.Instance.data.monster.Count; i++) {
			if (i == 0) {
				tempSex = PlayerLocalData.Instance.data.monster [i].sex;
			}
			if (i > 0 && tempSex != PlayerLocalData.Instance.data.monster [i].sex) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Rebuilds one button for each monster in FarmManager.monsterInFarm and tags each button with
	/// that index and sex.
	/// </summary>
	IEnumerator SetupMonsterButton() {
		// Deletes the old buttons from last to first, so removals don't shift the indices still to
		// be visited.
		for (int i= this.buttonGrid.transform.childCount-1; i >=0 ;i--) {
			GameObject.Destroy (this.buttonGrid.transform.GetChild (i).gameObject);
		}
		// Destroy takes effect at the end of the frame, so waiting one frame keeps the old buttons
		// out of the grid's Reposition below.
		yield return null;
		for (int i=0; i<FarmManager.Instance.monsterInFarm.Count; i++) {
			GameObject tempObj = (GameObject) GameObject.Instantiate (this.buttonPrefab);
			tempObj.name = "mon" + i;
			tempObj.transform.parent = this.buttonGrid.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = Vector3.zero;
			
			Monster tempMon =  FarmManager.Instance.monsterInFarm [i].GetComponent<Monster> ();
			
			for(int j=0; j<tempObj.transform.childCount; j++){

				if(tempObj.transform.GetChild(j).name.Contains("Genus Species")){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.genus + " " + tempMon.species.ToString().ToLower();
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Name")){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.monsterName;
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("Level")){
					tempObj.transform.GetChild(j).GetComponent<UILabel>().text = tempMon.level.ToString();
				}

				// Age 0, 1 and 2 map to Baby, Juvenile and Adult. An override age takes
				// precedence, and any other value leaves the prefab's label text unchanged.
				if(tempObj.transform.GetChild(j).name.Contains("Age")){
					if(tempMon.isOverRideAge){
						switch(tempMon.ageOverRide){
						case 0: tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Baby";
							break;
						case 1: tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Juvenile";
							break;
						case 2: tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Adult";
							break;
						}
					}else{
						switch(tempMon.age){
						case 0: tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Baby";
							break;
						case 1: tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Juvenile";
							break;
						case 2: tempObj.transform.GetChild(j).GetComponent<UILabel>().text = "Adult";
							break;
						}
					}
				}
				
				// A true sex shows the male sprite and a false sex shows the female one.
				if(tempObj.transform.GetChild(j).name.Contains("SexSpritemale")){
					NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, tempMon.sex);
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("SexSpriteFemale")){
					NGUITools.SetActiveSelf(tempObj.transform.GetChild(j).gameObject, !tempMon.sex);
				}
				
				if(tempObj.transform.GetChild(j).name.Contains("icon")){
					UISprite[] allSpriteInIcon = tempObj.transform.GetChild(j).GetComponentsInChildren<UISprite>();
					foreach(UISprite spr in allSpriteInIcon){
						if(spr.name.Contains("icon sprite")){
							// The icon sprite name is the genus record's id. Only the first sprite
							// named "icon sprite" is set.
							spr.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMon.genus).id;
							spr.MakePixelPerfect();
							break;
						}
					}
				}
			}
			SelectMonsterBreedingButtonClick buttonClick = tempObj.GetComponent<SelectMonsterBreedingButtonClick>();
			// The button's index points into monsterInFarm, and showConfirmPanel later uses it to
			// index PlayerLocalData's monster list.
			buttonClick.monsterIndex = i;
			buttonClick.monsterSex = tempMon.sex;
		}
		this.buttonGrid.GetComponent<UIGrid> ().Reposition ();
		// Clears the selection after the rebuild, because old indices may no longer match the new
		// button order.
		highlightMaleIndex = -1;
		highlightFemaleIndex = -1;
		NGUITools.SetActiveSelf (highlightMale, false);
		NGUITools.SetActiveSelf (highlightFemale, false);
	}
	
	/// <summary>
	/// Needs both highlight indices set, since an index of -1 would throw when the monster list is
	/// read.
	/// </summary>
	public void showConfirmPanel(){
		NGUITools.SetActiveSelf (confirmPanel, true);
		confirmTextLabel.text = "Do you want to breed " + PlayerLocalData.Instance.data.monster[highlightMaleIndex].monsterName +" and "+PlayerLocalData.Instance.data.monster[highlightFemaleIndex].monsterName+"?";
	}
	
	public void showVisitEggTrayPanel(){
		NGUITools.SetActiveSelf (visitEggTrayPanel, true);
	}

	/// <summary>
	/// Fills the preview slots for the current pair. Entry 0 is the male's genus and species, entry
	/// 3 is the female's, and entries 1 and 2 swap species between the two genera.
	/// </summary>
	public void setupViewMonster(){
		for (int i=0; i< previewMonster.Length; i++) {
			for (int j=0; j<previewMonster[i].transform.childCount; j++ ) {
				if (previewMonster [i].transform.GetChild (j).name.Contains ("GenusSpecies")) {
					previewMonster [i].transform.GetChild (j).GetComponent<UILabel> ().text = string.Empty;
				}
				
				if (previewMonster [i].transform.GetChild (j).name.Contains ("particle")) {
					previewMonster [i].transform.GetChild (j).GetChild (0).GetComponent<UISprite> ().spriteName = string.Empty;
				}
			}
			NGUITools.SetActiveSelf (previewMonster [i], false);
		}
		
		PlayerData tempPlayerData = PlayerLocalData.Instance.data;
		
		MonsterData[] allMonsterInTable = new MonsterData[4];
		allMonsterInTable [0] = new MonsterData (tempPlayerData.monster [highlightMaleIndex].genus, tempPlayerData.monster [highlightMaleIndex].species);
		allMonsterInTable [1] = new MonsterData (tempPlayerData.monster [highlightMaleIndex].genus, tempPlayerData.monster [highlightFemaleIndex].species);
		allMonsterInTable [2] = new MonsterData (tempPlayerData.monster [highlightFemaleIndex].genus, tempPlayerData.monster [highlightMaleIndex].species);
		allMonsterInTable [3] = new MonsterData (tempPlayerData.monster [highlightFemaleIndex].genus, tempPlayerData.monster [highlightFemaleIndex].species);

		float[] percentBirth = this.calculatePercentBirth (tempPlayerData.monster [highlightMaleIndex], tempPlayerData.monster [highlightFemaleIndex]);
		
		// Counts the distinct offspring shown so far, so each new combination takes the next free
		// slot. Slots from monCount onward stay hidden.
		int monCount = 0;
		for (int i=0; i< allMonsterInTable.Length; i++) {
			bool isMonsterSameSpeciesInTable = false;
			int sameSpeciesIndex = -1;
			// Looks for an earlier entry with the same genus and species. If both parents share a
			// genus, entries 2 and 3 repeat entries 0 and 1. If they also share a species, all
			// four are the same and one slot shows 100 %.
			for (int k=0; k<i; k++) {
				if (allMonsterInTable [k].genus == allMonsterInTable [i].genus && allMonsterInTable [k].species == allMonsterInTable [i].species) {
					isMonsterSameSpeciesInTable = true;
					sameSpeciesIndex = k;
					break;
				}
			}
			if (isMonsterSameSpeciesInTable) {
				// Folds this entry's chance into the first matching entry, then rewrites that
				// slot's percent label. The slot is found by matching its GenusSpecies text, which
				// works because every label was cleared above.
				percentBirth [sameSpeciesIndex] = percentBirth [sameSpeciesIndex] + percentBirth [i];
				
				int sameSpeciesPreviewMonster = -1;
				for (int l=0; l< previewMonster.Length; l++) {
					for (int j=0; j<previewMonster[l].transform.childCount; j++ ) {
						if (previewMonster [l].transform.GetChild (j).name.Contains ("GenusSpecies") && previewMonster[l].transform.GetChild (j).GetComponent<UILabel>().text.Contains(allMonsterInTable[i].genus + " "+ allMonsterInTable[i].species.ToString().ToLower())) {
							sameSpeciesPreviewMonster = l;
						}
					}
				}
				
				for (int j=0; j<previewMonster[sameSpeciesPreviewMonster].transform.childCount; j++ ) {
					if (previewMonster [sameSpeciesPreviewMonster].transform.GetChild (j).name.Contains ("percent")) {
						previewMonster [sameSpeciesPreviewMonster].transform.GetChild (j).GetComponent<UILabel> ().text = Mathf.RoundToInt (percentBirth [sameSpeciesIndex] * 100) + " %";
					}
				}
			} else {
				NGUITools.SetActiveSelf(previewMonster[monCount], true);
				
				for (int j=0; j<previewMonster[monCount].transform.childCount; j++ ) {
					Transform tempChild = previewMonster [monCount].transform.GetChild (j);
					if (tempChild.name.Contains ("Monster")) {
						if (tempChild.childCount > 0) {
							// Removes any model left from an earlier preview before adding the new
							// one.
							for(int t= tempChild.childCount-1;t >=0; t--){
								GameObject.Destroy(tempChild.GetChild(t).gameObject);
							}
						}
						MonsterAttribute parameter = MonsterParameterLocalData.Instance.GetLocalData (true, (int)allMonsterInTable [i].genus);

						GameObject monster = (GameObject)GameObject.Instantiate (MonsterPrefabsLocalData.Instance.GetLocalData (allMonsterInTable [i].genus.ToString ()).prefab [0]);
						monster.transform.parent = tempChild;
						for(int k=0; k<monster.transform.childCount; k++){
							if(monster.transform.GetChild(k).name.Contains("CamAim")){
								// Shifts the model by its scaled CamAim offset, so the aim point
								// sits at the holder's origin.
								monster.transform.localPosition = -monster.transform.GetChild(k).localPosition * parameter.monsterRatio;
								break;
							}
						}
						monster.transform.localEulerAngles = parameter.eulerAngleShow;
						monster.transform.localScale = Vector3.one * parameter.monsterRatio;
						
						NGUITools.SetLayer(monster, 10);
						
						// Strips navigation, behaviour and collision from the copy, so the preview
						// only displays the model.
						GameObject.Destroy(monster.GetComponent<NavMeshAgent>());
						GameObject.Destroy(monster.GetComponent<Monster>());
						GameObject.Destroy(monster.GetComponent<Collider>());

						// Reading rend.material gives each renderer its own material instance, so
						// these texture and colour changes do not reach the shared material.
						Renderer[] rends = monster.GetComponentsInChildren<Renderer>();
						foreach (Renderer rend in rends) {
							if(rend.name.Contains("shadow_prefab")){
								GameObject.Destroy(rend.gameObject);
							}else{
								rend.material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)allMonsterInTable[i].species).outlineTexture);
								rend.material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)allMonsterInTable[i].species).skinTexture);
								
								if(rend.material.HasProperty("_Color")){
									Color colorTemp = rend.material.GetColor("_Color");
									colorTemp = HelperClass.AdjustColorBrightness(colorTemp);
									// These species have their body alpha halved. Literati is
									// fixed at 0.3 and Nova is divided by 1.5, for example 0.9
									// becomes 0.6.
									if(allMonsterInTable[i].species == MonsterSpecies.Gelata ||
									   allMonsterInTable[i].species == MonsterSpecies.Fervidus ||
									   allMonsterInTable[i].species == MonsterSpecies.Fumus ||
									   allMonsterInTable[i].species == MonsterSpecies.Spiritus ||
									   allMonsterInTable[i].species == MonsterSpecies.Electrica ||
									   allMonsterInTable[i].species == MonsterSpecies.Ion ||
									   allMonsterInTable[i].species == MonsterSpecies.Neon ||
									   allMonsterInTable[i].species == MonsterSpecies.Plasma){
										colorTemp.a = colorTemp.a/2;
									}
									if(allMonsterInTable[i].species == MonsterSpecies.Literati){
										colorTemp.a = 0.3f;
									}
									if(allMonsterInTable[i].species == MonsterSpecies.Nova){
										colorTemp.a = colorTemp.a/1.5f;
									}
									rend.material.SetColor("_Color", colorTemp);
								}
								
								if(rend.material.HasProperty("_OutlineColor")){
									Color outlineColor = MonsterParameterLocalData.Instance.GetLocalData(false, (int)allMonsterInTable[i].species).outlineColor;
									outlineColor = HelperClass.AdjustColorBrightness(outlineColor);
									if(allMonsterInTable[i].species == MonsterSpecies.Electrica ||
									   allMonsterInTable[i].species == MonsterSpecies.Ion ||
									   allMonsterInTable[i].species == MonsterSpecies.Neon ||
									   allMonsterInTable[i].species == MonsterSpecies.Plasma){
										outlineColor.a = outlineColor.a/2;
									}
									if(allMonsterInTable[i].species == MonsterSpecies.Nova){
										outlineColor.a = outlineColor.a/1.5f;
									}
									rend.material.SetColor("_OutlineColor", outlineColor);
								}
					
								// Sets the outline width to 0.005, and Literati doubles it to
								// 0.01.
								rend.material.SetFloat("_Outline", 5f/1000f);

								if(allMonsterInTable[i].species == MonsterSpecies.Literati){
									if(rend.material.HasProperty("_Outline")){
										rend.material.SetFloat("_Outline", rend.material.GetFloat("_Outline")*2);
									}
								}
							}
						}
						StartCoroutine(monster.GetComponent<CustomAnimation>().SetStartPose(ClipName.Idle));
					}
					
					if(tempChild.name.Contains("GenusSpecies")){
						tempChild.GetComponent<UILabel>().text = allMonsterInTable[i].genus + " "+ allMonsterInTable[i].species.ToString().ToLower();
					}
					
					if(tempChild.name.Contains("percent")){
						// Shows the chance as a rounded whole percentage, for example 0.32 becomes
						// "32 %".
						tempChild.GetComponent<UILabel>().text = Mathf.RoundToInt (percentBirth [i] * 100) + " %";
					}
					
					if(tempChild.name.Contains("particle")){
						tempChild.GetChild(0).GetComponent<UISprite>().spriteName = "Particle_"+allMonsterInTable[i].species.ToString();
						tempChild.GetChild(0).GetComponent<UISprite>().MakePixelPerfect();
					}
				}
				monCount++;
			}
		}
	}

	//this function is return monster chance in array
	//[0]from male pp [1]from male & female pq [2]from female & male qp [3]from female qq
	public float[] calculatePercentBirth(MonsterData maleMon, MonsterData femaleMon){
		string tempStr = MonsterParameterLocalData.Instance.GetStingIDFromInt (true, (int)maleMon.genus);
		int pG = int.Parse (tempStr.Substring(0,1));

		tempStr = MonsterParameterLocalData.Instance.GetStingIDFromInt (false, (int)maleMon.species);
		int pS = int.Parse (tempStr.Substring(0,1));

		tempStr = MonsterParameterLocalData.Instance.GetStingIDFromInt (true, (int)femaleMon.genus);
		int qG = int.Parse (tempStr.Substring(0,1));

		tempStr = MonsterParameterLocalData.Instance.GetStingIDFromInt (false, (int)femaleMon.species);
		int qS = int.Parse (tempStr.Substring(0,1));

		// Example with pG=1, pS=1, qG=2, qS=2: the weights are 0.25, 0.333, 0.333 and 0.125, which
		// sum to about 1.042. That gives chances of 0.24, 0.32, 0.32 and 0.12.
		float sumSumPower = 1f / (pG + pS) / 2f + 1f / (pG + qS) + 1f / (qG + pS) + 1f / (qG + qS) / 2f;
		float[] percentSpecies = new float[4];
		percentSpecies [0] = 1f / (pG + pS) / 2f / sumSumPower;
		percentSpecies [1] = 1f / (pG + qS) / sumSumPower;
		percentSpecies [2] = 1f / (qG + pS) / sumSumPower;
		percentSpecies [3] = 1f / (qG + qS) / 2f / sumSumPower;

		return percentSpecies;
	}

	//animate egg pop up when a new egg is generated.
	public IEnumerator GotNewEggAnimation(MonsterEgg monsterEgg){
		// The rarity value cast to int indexes eggRarityMat, so the list must be ordered like the
		// rarity values.
		this.eggGenMat.material = this.eggRarityMat [(int)HelperClass.GetMonsterRarity (monsterEgg.genus, monsterEgg.species)];
		Color baseColorTemp = new Color (1f, 1f, 1f, 1f);
		baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);
		if(eggGenMat.material.HasProperty ("_Color")){
			eggGenMat.material.SetColor("_Color", baseColorTemp);
		}
		
		NGUITools.SetActiveSelf (this.EggGenAnimationPopUp, true);
		
		// Keeps the egg pop-up on screen for 3.5 seconds. After that it removes the full-screen
		// blocker, shows the success message and clears the selection.
		yield return new WaitForSeconds(3.5f);
		
		FarmReference.Instance.allScreenWall.SetActive (false);
		NGUITools.SetActiveSelf (this.EggGenAnimationPopUp, false);
		this.showWarningUI ("Breeding Successful\nMonster's Egg add to Egg tray.");
		this.ResetSelected ();
	}

	/// <summary>
	/// Shows the panel's own warning box, which is separate from FarmManager's warning used in
	/// OnEnable.
	/// </summary>
	public void showWarningUI(string value){
		NGUITools.SetActiveSelf (this.warningUI, true);
		this.warningLabel.text = value;
	}

	public void showEggTrayPanel(){
		FarmManager.Instance.switchBreedingToEggTray ();
	}
}
