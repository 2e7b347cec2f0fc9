/*
 * Runs the farm scene: it builds one GameObject per saved monster, dresses the scene in the
 * player's current theme, and then, one frame later, aims the camera at the player's chosen
 * monster and fades the view in. After a further 1.5 s, Start launches two long-running
 * coroutines: a per-frame status ticker for the focused monster and the tutorial. Both read
 * playerData and monsterInFarm by the same index and follow the focused monster through
 * targetCameraMonster and targetMonster, which ViewMonsterAt and changeAgeMonsterPrefab change.
 * ShowOtherUI swaps NGUI panels with tweens while a full-screen wall is active. The tutorial waits
 * on public flags that other code clears to move on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene component that other scripts reach through the static Instance. Most of its state is
/// public so that UI and monster scripts can set the flags the tutorial and the tap reporting wait
/// on.
/// </summary>
public class FarmStartManager : MonoBehaviour {	
	/// <summary>
	/// Assigned in Awake, so a script that reads it before this component has woken sees whatever
	/// was stored before, which is null on the first load.
	/// </summary>
	public static FarmStartManager Instance;
			
	/// <summary>
	/// Stays null until Start has yielded its first frame, so ViewMonsterAt, which uses it, must
	/// not run before then.
	/// </summary>
	public CameraScript mainCameraScript { get; set; }
	
	/// <summary>
	/// Set in the inspector; Start takes its CameraScript, and SetCameraLookAt turns this camera
	/// each frame.
	/// </summary>
	public Camera mainCamera;
	
    /// <summary>
    /// The list must exist before Start runs, because CreateMonster and randomCreateMonsterPosition
    /// both use it.
    /// </summary>
    void Awake() {
        Instance = this;
		monsterInFarm = new List<GameObject>();
        playerData = PlayerLocalData.Instance.data;
						
		// Frees assets and managed memory that nothing references any more, before Start
		// instantiates the monsters and theme objects.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }
    // Use this for initialization
    IEnumerator Start() {		
        // Resets the time scale to 1, because WaitForSeconds and the tween durations used
        // throughout this class run on scaled time and would stall at 0.
        Time.timeScale = 1f;
		// Monsters are created first, because the camera setup below indexes monsterInFarm with
		// playerMonIndex.
		CreateMonster();
		// TutorialControl sets each step flag to true for its own stage and then waits until other
		// code sets it back to false.
		isUIDisplay = false;
        isActingEmotionMonster = false;
        isAllowClickMonster = false;
		isFeedStep = false;
        isGenStep = false;
        isHatchStep = false;
		
        PlayerLocalData.Instance.battleFromFriendFarm = false;
		
        // Every theme value below comes from the same entry, the one looked up by
        // playerData.currentThemeID.
        RenderSettings.skybox = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).skybox;
        RenderSettings.fogColor = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).fogColor;
        RenderSettings.fogDensity = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).fogDensity;
        RenderSettings.fogStartDistance = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).fogStart;
        RenderSettings.fogEndDistance = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).fogEnd;
        FarmReference.Instance.floorBG.renderer.material = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).floorGlassMaterial;
        foreach (Renderer childMeshRenderer in FarmReference.Instance.dirtBG.GetComponentsInChildren<Renderer>()) {
            childMeshRenderer.material = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).floorDirtMaterial;
        }
        // Re-skins every UISprite under the farm background. Sprites whose atlas name contains "
        // 1" take the theme's unfog atlas, and all others take the normal one. Both rebuild the
        // sprite name as the theme prefix plus the text after the last underscore. For example,
        // "old_tree" with prefix "p" becomes "p_tree". A name with no underscore keeps its whole
        // name as the suffix.
        foreach (UISprite childUISprite in FarmReference.Instance.BGFarmParent.GetComponentsInChildren<UISprite>()) {
            if (childUISprite.atlas.name.Contains(" 1")) {
                childUISprite.atlas = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).iconAtlasUnfog;
                string[] tempArray = childUISprite.spriteName.Split('_');
                string tempSuffixStr = tempArray[tempArray.Length - 1];
                childUISprite.spriteName = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).spritePrefix + "_" + tempSuffixStr;
                childUISprite.MakePixelPerfect();
            } else {
                childUISprite.atlas = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).iconAtlas;
                string[] tempArray = childUISprite.spriteName.Split('_');
                string tempSuffixStr = tempArray[tempArray.Length - 1];
                childUISprite.spriteName = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).spritePrefix + "_" + tempSuffixStr;
                childUISprite.MakePixelPerfect();
            }
        }
                
        // Destroys a particle object held from before, so no more than one theme particle is kept
        // through farmParticle.
        if (farmParticle != null) {
            Destroy(farmParticle);
        }
        GameObject themeParticle = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).particle;
        // A theme may have no particle, in which case none is spawned.
        if (themeParticle != null) {
            farmParticle = Instantiate(themeParticle) as GameObject;
            // A prefab whose lowercased name contains "camera" is parented to the main camera and
            // keeps the prefab's local offset, so it moves with the view. Other particles stay
            // where the prefab places them in the world.
            if (themeParticle.name.ToLower().Contains("camera")) {
                farmParticle.transform.parent = Camera.main.transform;
                farmParticle.transform.localPosition = themeParticle.transform.localPosition;
            }
        }
        
        Input.multiTouchEnabled = true;
		isCameraMoving = false;
        isShowInfo = false;
        // Waiting one frame means that every Start of the objects present at load has run before
        // CameraScript.ManualStart is called.
        yield return null;
        mainCameraScript = mainCamera.GetComponent<CameraScript>();
        mainCameraScript.ManualStart();
        // playerMonIndex indexes monsterInFarm, whose order follows playerData.monster. An index
        // outside the list throws here and ends Start.
        targetCameraMonster = PlayerLocalData.Instance.playerMonIndex;
        // The camera is placed on the first child whose name contains "CamAim", with the flag
        // false, whereas ViewMonsterAt passes true. If no such child exists, the camera is not
        // moved, but the layer and target below are still set.
        for (int aimChildIndex = 0; aimChildIndex < monsterInFarm[targetCameraMonster].transform.childCount; aimChildIndex++) {
            if (monsterInFarm[targetCameraMonster].transform.GetChild(aimChildIndex).name.Contains("CamAim")) {
                StartCoroutine(mainCameraScript.SetPosition(monsterInFarm[targetCameraMonster].transform.GetChild(aimChildIndex), false));
                break;
            }
        }
        // ViewMonsterAt puts the previous target back on layer 0, which keeps the focused monster
        // as the one on this layer.
        monsterInFarm[targetCameraMonster].layer = LayerMask.NameToLayer("RaycastHitLayer");
        targetMonster = monsterInFarm[targetCameraMonster].GetComponent<Monster>();
		
		// FBLOGINBF is stored as 1 for a FB login, as 2 otherwise, and as 0 by logoutFromServer.
		// Both branches start the fade-in and the music; the FB branch does so through
		// setFBUserName(true).
		if (OptionSetting.Instance.isLoginWithFB) {
            PlayerPrefs.SetInt("FBLOGINBF", 1);
			setFBUserName(true);
        } else {
            PlayerPrefs.SetInt("FBLOGINBF", 2);
			FarmReference.Instance.playerNameLabel.text = "Player";
			StartCoroutine(FadeStartScene());
			StartCoroutine(StartPlayMusic());
        }
		
		// The status ticker and the tutorial start 1.5 s after this point, which is after the 0.5
		// s fade-in has finished.
		yield return new WaitForSeconds(1.5f);
		// The ticker starts from targetMonster, so it depends on targetMonster having been
		// assigned above.
		StartCoroutine(CheckAndUpdateMonsterStatusClient());
        // Only tutorial steps 1 to 4 do anything; any other saved step makes TutorialControl
        // return without showing a message.
        StartCoroutine(TutorialControl(playerData.tutorialStep));
    }
	
	/// <summary>
	/// Starts both music sources one frame later. changeAudioSource2Volumn later crossfades between
	/// them by volume.
	/// </summary>
	public IEnumerator StartPlayMusic() {
		yield return null;
		FarmReference.Instance.bgmAudioSource1.Play();
        FarmReference.Instance.bgmAudioSource2.Play();
	}
	
    /// <summary>
    /// pauseStatus is not checked, so the same branch runs both on pause and on resume. With FB
    /// login chosen, the handler disconnects the uLink network when FB.IsLoggedIn is false and asks
    /// for the user name again when it is true.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
		if (OptionSetting.Instance.isLoginWithFB && !FB.IsLoggedIn) {
			uLink.Network.Disconnect();
		}
		if (OptionSetting.Instance.isLoginWithFB && FB.IsLoggedIn) {
			setFBUserName(false);
		}		
    }
	
	#region monster func
	/// <summary>
	/// Holds one GameObject per entry of playerData.monster, at the same index.
	/// reCalculateMonsterStatus and UpdateMonsterStatusClientBeforeCountTime read
	/// playerData.monster with these indices, so the two lists must stay aligned.
	/// changeAgeMonsterPrefab replaces an entry in place.
	/// </summary>
	public List<GameObject> monsterInFarm { get; set; }	
    public PlayerData playerData { get; set; }	
    public GameObject farmParticle { get; set; }
	
	/// <summary>
	/// Each new position is tested against the monsters already in the list, so each later monster
	/// avoids the earlier ones.
	/// </summary>
	void CreateMonster() {
		foreach (MonsterData monData in playerData.monster) {
			monsterInFarm.Add(SetupMonster(monData));
		}
	}
	
    /// <summary>
    /// Builds a monster object from saved data: it picks the age prefab, re-textures and tints
    /// every renderer, copies the stats, adds a training effect when one is active, and returns the
    /// active object. Adding the object to monsterInFarm is left to the caller.
    /// </summary>
    public GameObject SetupMonster(MonsterData monsterData) {
        // Age indexes the genus prefab array: an override wins; otherwise whole days since birth
        // decide, with 0 or 1 day giving 0, 2 to 4 days giving 1, and more giving 2. For example,
        // 3 days and 10 hours gives Days = 3 and so age 1.
        int age = 0;
        if (monsterData.isOverRideAge) {
            age = monsterData.ageOverRide;
        } else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 1) {
            age = 0;
        } else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 4) {
            age = 1;
        } else {
            age = 2;
        }
        // The new object is not in monsterInFarm yet, so the placement check never compares it
        // with itself.
        Vector3 newPosition = randomCreateMonsterPosition();
        GameObject monObj = Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monsterData.genus.ToString()).prefab[age], newPosition, Quaternion.identity) as GameObject;
        
		MonsterAttribute monsterAttributeData = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monsterData.species);
        
        // Renderer.material makes a per-renderer copy, so the tint below changes only this
        // monster. Renderers whose name contains "shadow_prefab" are left as they are.
        foreach (Renderer childRenderer in monObj.transform.GetComponentsInChildren<Renderer>()) {
            if (childRenderer.name.Contains("shadow_prefab")) {
                continue;
            }
            childRenderer.material.SetTexture("_ToonShade", monsterAttributeData.outlineTexture);
            childRenderer.material.SetTexture("_MainTex", monsterAttributeData.skinTexture);
            Color baseColorTemp = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).fogColor;
            // Grey level taken from the theme fog's luminance (Rec. 709 weights), averaged with 1,
            // so that it lies between 0.5 and 1 for colour values between 0 and 1. For example,
            // fog (0.2, 0.4, 0.6) gives 0.37192, which becomes (1.37192) / 2 = 0.68596.
            float baseColorFloat = (0.2126f * baseColorTemp.r + 0.7152f * baseColorTemp.g + 0.0722f * baseColorTemp.b + 1f) / 2f;
            if (monsterData.species == MonsterSpecies.Aetherius) {
                baseColorFloat = 1f;
            }
            if (childRenderer.material.HasProperty("_Color")) {
                // Keeps the material's own alpha and replaces only the RGB with the grey. The
                // brightness adjustment is applied before the species alpha changes that follow.
                baseColorTemp = new Color(baseColorFloat, baseColorFloat, baseColorFloat, childRenderer.material.GetColor("_Color").a);
                baseColorTemp = HelperClass.AdjustColorBrightness(baseColorTemp);
                // The listed species get half their alpha, Literati a fixed 0.3, and Nova its
                // alpha divided by 1.5. For example, alpha 1 becomes 0.5, 0.3 or about 0.667
                // respectively.
                if (monsterData.species == MonsterSpecies.Gelata ||
                    monsterData.species == MonsterSpecies.Fervidus ||
                    monsterData.species == MonsterSpecies.Fumus ||
                    monsterData.species == MonsterSpecies.Spiritus ||
                    monsterData.species == MonsterSpecies.Electrica ||
                    monsterData.species == MonsterSpecies.Ion ||
                    monsterData.species == MonsterSpecies.Neon ||
                    monsterData.species == MonsterSpecies.Plasma) {
                    baseColorTemp.a = baseColorTemp.a / 2f;
                }
                if (monsterData.species == MonsterSpecies.Literati) {
                    baseColorTemp.a = 0.3f;
                }
                if (monsterData.species == MonsterSpecies.Nova) {
                    baseColorTemp.a = baseColorTemp.a / 1.5f;
                }
                childRenderer.material.SetColor("_Color", baseColorTemp);
            }
            // For the outline, the species alpha changes come before the brightness adjustment,
            // which is the reverse of the order used for _Color.
            if (childRenderer.material.HasProperty("_OutlineColor")) {
                baseColorTemp = monsterAttributeData.outlineColor;
                if (monsterData.species == MonsterSpecies.Electrica ||
                    monsterData.species == MonsterSpecies.Ion ||
                    monsterData.species == MonsterSpecies.Neon ||
                    monsterData.species == MonsterSpecies.Plasma) {
                    baseColorTemp.a = baseColorTemp.a / 2f;
                }
                if (monsterData.species == MonsterSpecies.Nova) {
                    baseColorTemp.a = baseColorTemp.a / 1.5f;
                }
                baseColorTemp = HelperClass.AdjustColorBrightness(baseColorTemp);
                childRenderer.material.SetColor("_OutlineColor", baseColorTemp);
            }
            // Doubles the outline width of any Literati material that has _Outline, whether or not
            // it also has _OutlineColor.
            if (monsterData.species == MonsterSpecies.Literati &&
                childRenderer.material.HasProperty("_Outline")) {
                childRenderer.material.SetFloat("_Outline", childRenderer.material.GetFloat("_Outline") * 2f);
            }
        }
        
        HelperClass.AssignMonsterParticle(monObj.GetComponent<Monster>());
        Monster monster = monObj.GetComponent<Monster>();
        monster.monsterName = monsterData.monsterName;
        monster.genus = monsterData.genus;
        monster.species = monsterData.species;
        monster.sex = monsterData.sex;
        monster.strengthTraining = monsterData.strengthTraining;
        monster.magicTraining = monsterData.magicTraining;
        monster.defenseTraining = monsterData.defenseTraining;
        monster.immunityTraining = monsterData.immunityTraining;
        monster.speedTraining = monsterData.speedTraining;
        monster.accuracyTraining = monsterData.accuracyTraining;
        monster.evasionTraining = monsterData.evasionTraining;
        monster.skillTraining = monsterData.skillTraining;
        monster.happiness = monsterData.happiness;
        monster.health = monsterData.health;
        monster.friendship = monsterData.friendship;
        monster.stamina = monsterData.stamina;
        // Satiety is the value at the last meal minus one point per whole 2 minutes since then.
        // For example, 600 at a meal five hours ago gives 600 − 150 = 450. It is not clamped here,
        // so it can be negative.
        monster.satieties = monsterData.satietiesLastEat - (int)((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.lastTimeMonsterEat).TotalMinutes / 2);
        monster.birthDate = monsterData.birthDate;
        monster.status = monsterData.status;
        monster.skillActive = monsterData.skillActive;
        monster.skillSet = monsterData.skillSet;
        monster.likeFood = monsterData.likeFood;
        monster.dislikeFood = monsterData.dislikeFood;
        monster.isOverRideAge = monsterData.isOverRideAge;
        monster.ageOverRide = monsterData.ageOverRide;
        // Runs after every field above has been copied, so the derived status is computed from the
        // saved values.
        monster.reCalculateStatus();
        // Gives each monster a random heading around the vertical axis.
        Vector3 newVector3 = new Vector3(0f, Random.Range(0f, 360f), 0f);
        monObj.transform.eulerAngles = newVector3;
        
        // Shows the running training effect: the galaxtic prefab when trainHourEffectValue is
        // above 24, otherwise the starry one. It is placed at the x and z of the "CamAim" child
        // and the y of the "BodyAttack" child. Where several children match, the last one wins;
        // where none matches, that axis stays 0.
        if (monsterData.isTrainPartTimeActive) {
            GameObject effectTraining;
            if (monsterData.trainHourEffectValue > 24) {
                effectTraining = Instantiate(galaxticPotionEffect) as GameObject;
            } else {
                effectTraining = Instantiate(starryPotionEffect) as GameObject;
            }
            effectTraining.transform.parent = monObj.transform;
            newVector3 = new Vector3();
            for (int transChildIndex = 0; transChildIndex < monObj.transform.childCount; transChildIndex++) {
                if (monObj.transform.GetChild(transChildIndex).name.Contains("CamAim")) {
                    newVector3.x = monObj.transform.GetChild(transChildIndex).localPosition.x;
                    newVector3.z = monObj.transform.GetChild(transChildIndex).localPosition.z;
                }
                if (monObj.transform.GetChild(transChildIndex).name.Contains("BodyAttack")) {
                    newVector3.y = monObj.transform.GetChild(transChildIndex).localPosition.y;
                }
            }
            effectTraining.transform.localPosition = newVector3;            
        }
        
        HelperClass.AssignMonsterParticle(monObj.GetComponent<Monster>());
        // MonsterFarmControl is added at run time. PlayWithCurrentMonster, showEatingEffect and
        // showPotionEffect all look this component up.
        monObj.AddComponent<MonsterFarmControl>();
        // The object is activated explicitly, so the prefab may be saved inactive.
        monObj.SetActive(true);
        return monObj;
    }
	
	/// <summary>
	/// Picks a spot in the 40 × 40 square centred on the origin at height 0 by drawing random
	/// candidates. A candidate is rejected if it lies within 6 units on both x and z of any
	/// monster, which is a square test rather than a distance test, or if it lies inside a
	/// restricted box. After 100 rejections, the value returned is a fresh draw that has not been
	/// tested.
	/// </summary>
	public Vector3 randomCreateMonsterPosition() {
        Vector3 newVector3 = new Vector3(Random.Range(-20f, 20f), 0f, Random.Range(-20f, 20f));
        // Each pass tests the current candidate and either accepts it or replaces it.
        for (int i = 0; i < 100; i++) {
            bool isInArea = false;
            for (int monIndex = 0; monIndex < monsterInFarm.Count; monIndex++) {
                if (System.Math.Abs(monsterInFarm[monIndex].transform.position.x - newVector3.x) < 6f) {
                    if (System.Math.Abs(monsterInFarm[monIndex].transform.position.z - newVector3.z) < 6f) {
                        isInArea = true;
                    }
                    
                }
            }
            // The restricted areas are tested once per candidate, also before any monster is
            // placed.
                for (int restrictAreaIndex = 0; restrictAreaIndex < FarmReference.Instance.cantPutMonsterArea.Count; restrictAreaIndex++) {
                    // Each restricted box spans its world position plus or minus its localScale,
                    // with the bounds excluded. For example, an area at x = 5 with scale 3 blocks
                    // x strictly between 2 and 8.
                    float minX = FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.position.x - FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.localScale.x;
                    float maxX = FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.position.x + FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.localScale.x;
                    float minZ = FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.position.z - FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.localScale.z;
                    float maxZ = FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.position.z + FarmReference.Instance.cantPutMonsterArea[restrictAreaIndex].transform.localScale.z;
                    if (newVector3.x > minX && newVector3.x < maxX && newVector3.z > minZ && newVector3.z < maxZ) {
                        isInArea = true;
                    }
                }
            if (isInArea) {
                newVector3 = new Vector3(Random.Range(-20f, 20f), 0f, Random.Range(-20f, 20f));
            } else {
                break;
            }
        }
        return newVector3;
    }
    #endregion
    #region tutorial func
    /// <summary>
    /// Label that shows the typed tutorial text. ShowTutorialMsg adds and removes a typewriter
    /// component on its GameObject.
    /// </summary>
    public UILabel tutorialLabel;
    public GameObject tutorialFrame;
    public GameObject loadingUI;
    /// <summary>
    /// Arrows shown during each tutorial stage to point at the button the player must press.
    /// </summary>
    public GameObject tapMonsterArrow;
	public GameObject arrowForFood;
	public GameObject arrowForGen;
	public GameObject arrowForTray;
	
    /// <summary>
    /// Runs the tutorial from the saved step. Each stage that finishes sets isFinStep and advances
    /// tutorialIndex, so the next stage runs in the same pass. isFinStep is never set back to
    /// false, so every later follow-up block runs too, each waiting for isFinishRPC. For example,
    /// starting at step 2 without a FB login runs the feeding stage, its follow-up, the step 3
    /// follow-up, the hatching stage and the final block. The final block reloads the scene.
    /// </summary>
    IEnumerator TutorialControl(int tutorialIndex) {
        bool isFinStep = false;
        if (tutorialIndex == 1) {
			yield return StartCoroutine(ShowTutorialMsg("Welcome to Monster Nursery."));
            yield return StartCoroutine(WaitForClickScreen());
            yield return StartCoroutine(ShowTutorialMsg("Here you will raise various monsters. More than thousand species of them are waiting to be discovered."));
            yield return StartCoroutine(WaitForClickScreen());
            NGUITools.SetActiveSelf(tapMonsterArrow, true);
            yield return StartCoroutine(ShowTutorialMsg("Firstly, try to play with your first monster."));
            // The stage continues only after other code sets isAllowClickMonster back to false.
            isAllowClickMonster = true;
            while (true) {
                if (!isAllowClickMonster) {
                    break;
                }
                yield return null;
            }
            isFinStep = true;
            // Advances both the in-memory step and the stored step, so that a reload does not
            // repeat this stage.
            playerData.tutorialStep = 2;
            tutorialIndex = 2;
            PlayerLocalData.Instance.setTutorialStep(2);
            NGUITools.SetActiveSelf(tapMonsterArrow, false);
        }
        if (isFinStep) {
			yield return StartCoroutine(ShowTutorialMsg("Playing with your monsters frequently will raise their happiness. And also make you closer to them."));
            yield return StartCoroutine(WaitForClickScreen());
            yield return StartCoroutine(ShowTutorialMsg("But playing with them too often will annoy them. So be careful."));
            yield return StartCoroutine(WaitForClickScreen());
            // If isFinishRPC is already true, the loop passes in the same frame.
            while (true) {
                if (PlayerLocalData.Instance.isFinishRPC) {
                    break;
                }
                yield return null;
            }
        }
        if (tutorialIndex == 2) {
            yield return StartCoroutine(ShowTutorialMsg("Next you should feed " + targetMonster.monsterName + " some food."));
			yield return StartCoroutine(WaitForClickScreen());
			// Hides the tutorial frame so that the menu it opens can be used.
			NGUITools.SetActiveSelf(tutorialFrame, false);
			isFeedStep = true;
            // Awaiting ShowOtherUI means the arrow appears only after the menu has finished
            // sliding in.
            yield return StartCoroutine(ShowOtherUI(null, FarmReference.Instance.threeButtonMenuUI));
            NGUITools.SetActiveSelf(arrowForFood, true);
			while (true) {
				if (!isFeedStep) {
					break;	
				}
				yield return null;
			}
			isFinStep = true;
            // With a FB login the next stage is step 3, generating eggs from friends. Without one,
            // the step jumps to 4 and step 3 is skipped.
            if (OptionSetting.Instance.isLoginWithFB) {
				playerData.tutorialStep = 3;
				tutorialIndex = 3;
				PlayerLocalData.Instance.setTutorialStep(3);
			} else {
				playerData.tutorialStep = 4;
				tutorialIndex = 4;
				PlayerLocalData.Instance.setTutorialStep(4);			
			}
			NGUITools.SetActiveSelf(arrowForFood, false);
        }
		if (isFinStep) {
			yield return StartCoroutine(ShowTutorialMsg("Don't forget to feed you monsters when their satiety goes low."));
            yield return StartCoroutine(WaitForClickScreen());
            yield return StartCoroutine(ShowTutorialMsg("If you discover their favorite food. Feeding them with it will raise monster's happiness and stamina."));
            yield return StartCoroutine(WaitForClickScreen());
            while (true) {
                if (PlayerLocalData.Instance.isFinishRPC) {
                    break;
                }
                yield return null;
            }
		}
		// Reached either directly from a saved step 3 or after the feeding stage with a FB login.
		if (tutorialIndex == 3) {
            yield return StartCoroutine(ShowTutorialMsg("Next, you will learn how to find more monsters."));
            yield return StartCoroutine(WaitForClickScreen());
            yield return StartCoroutine(ShowTutorialMsg("You can generate some monster eggs from the identities of your friends to discover more species of monster."));
            yield return StartCoroutine(WaitForClickScreen());
            NGUITools.SetActiveSelf(tutorialFrame, false);
			isGenStep = true;
            yield return StartCoroutine(ShowOtherUI(null, FarmReference.Instance.bottomUI));
			NGUITools.SetActiveSelf(arrowForGen, true);
			while (true) {
				if (!isGenStep) {
					break;	
				}
				yield return null;
			}
			isFinStep = true;
            playerData.tutorialStep = 4;
            tutorialIndex = 4;
            PlayerLocalData.Instance.setTutorialStep(4);
			NGUITools.SetActiveSelf(arrowForGen, false);
		}
        if (isFinStep) {
            while (true) {
                if (PlayerLocalData.Instance.isFinishRPC) {
                    break;
                }
                yield return null;
            }
        }
        // The hatching stage shows a message that depends on the login type. Its end is not
        // written with setTutorialStep in this method.
        if (tutorialIndex == 4) {
            if (OptionSetting.Instance.isLoginWithFB) {
                yield return StartCoroutine(ShowTutorialMsg("Next, let's hatch an egg generated from your friend."));
            } else {
                yield return StartCoroutine(ShowTutorialMsg("Now, let's hatch some eggs."));
            }
            yield return StartCoroutine(WaitForClickScreen());
            NGUITools.SetActiveSelf(tutorialFrame, false);
			isHatchStep = true;
            yield return StartCoroutine(ShowOtherUI(null, FarmReference.Instance.bottomUI));
			NGUITools.SetActiveSelf(arrowForTray, true);
			while (true) {
				if (!isHatchStep) {
					break;	
				}
				yield return null;
			}
			isFinStep = true;
			NGUITools.SetActiveSelf(arrowForTray, false);
		}
		// Shown after whichever stage finished last. The end fade is started without being
		// awaited, so TutorialControl finishes right away.
		if (isFinStep) {
            yield return StartCoroutine(ShowTutorialMsg("You can find more eggs from your friends, in Egg Gen. You can collect more monsters, train them and bring them to the battles."));
            yield return StartCoroutine(WaitForClickScreen());
			while (true) {
                if (PlayerLocalData.Instance.isFinishRPC) {
					break;	
                }
				yield return null;
			}
			StartCoroutine(FadeEndScene());
		}
    }
	
	/// <summary>
	/// The first yield moves past the current frame, so a touch that began in it is not counted.
	/// The method then waits for touch 0 to be in the Began phase and yields one more frame, so the
	/// same touch does not also pass a later check.
	/// </summary>
	IEnumerator WaitForClickScreen() {
        yield return null;
        while (true) {
            if (CustomTouchHandle.IsTouchScreen) {
                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began) {
                    yield return null;
                    break;
                }
                yield return null;
            }
            yield return null;
        }
    }
	/// <summary>
	/// Starts a tap on the focused monster through its MonsterFarmControl, passing the index it has
	/// in monsterInFarm.
	/// </summary>
	public void PlayWithCurrentMonster() {
        monsterInFarm[targetCameraMonster].GetComponent<MonsterFarmControl>().tapMonster(targetCameraMonster);
    }
    #endregion
    #region UI func
    /// <summary>
    /// Pending tap session. ViewMonsterAt and Update report it through PlayWithMonster, with the
    /// seconds since startTapTime on server time and tapCount, and then clear hasTapMonster.
    /// </summary>
    public bool hasTapMonster;
    public int tapMonsterIndex;
    public System.DateTime startTapTime;
    public int tapCount;
	
	public float hideUITime;
    /// <summary>
    /// Duration in seconds of each panel and camera tween, and of the waits in ShowOtherUI.
    /// </summary>
    public float hideUIDurationSpeed;
    /// <summary>
    /// Tutorial gates: TutorialControl sets each of these to true and waits until other code sets
    /// it back to false.
    /// </summary>
    public bool isAllowClickMonster;
    public bool isFeedStep;
    public bool isGenStep;
    public bool isHatchStep;
    /// <summary>
    /// Set to true by ShowOtherUI whenever its show phase runs, and reset to false in Start.
    /// </summary>
    public bool isUIDisplay;
    /// <summary>
    /// True while an eating or potion emotion plays and for 2 s after it ends.
    /// </summary>
    public bool isActingEmotionMonster;
    public bool isCameraMoving { get; set; }
    public bool isShowInfo { get; set; }
    /// <summary>
    /// Set by reCalculateMonsterStatus; the ticker picks it up on its next frame, catches up the
    /// focused monster from saved data and resets its counters.
    /// </summary>
    public bool isReCalculateStatus;
    public Monster targetMonster { get; set; }
    /// <summary>
    /// Index of the focused monster in monsterInFarm. It is kept together with targetMonster by
    /// ViewMonsterAt.
    /// </summary>
    public int targetCameraMonster { get; set; }
	
    /// <summary>
    /// Training effect prefabs: the galaxtic one is used for durations above 24 hours and the
    /// starry one otherwise.
    /// </summary>
    public GameObject starryPotionEffect;
    public GameObject galaxticPotionEffect;
    public float infoButtonSpeedDuration;
    
    /// <summary>
    /// Swaps panels while allScreenWall is active, which blocks other input. The option panel is
    /// only switched on or off. Any other hidden panel tweens off by its own rule, and the shown
    /// panel is activated and, after an optional wait, tweened in. Finally the hidden panel is
    /// deactivated after a further hideUIDurationSpeed. With hideUIDurationSpeed 0.3, a typical
    /// swap takes 0.6 s.
    /// </summary>
    public IEnumerator ShowOtherUI(GameObject hideUI, GameObject showUI) {
        FarmReference.Instance.allScreenWall.SetActive(true);
        // When either side is the option panel, no tween runs. If both sides are the option panel,
        // it is hidden.
        if (hideUI == FarmReference.Instance.optionUI || showUI == FarmReference.Instance.optionUI) {
            if (hideUI == FarmReference.Instance.optionUI) {
                NGUITools.SetActiveSelf(hideUI, false);
            } else {
                NGUITools.SetActiveSelf(showUI, true);
            }
        } else {
            if (hideUI == FarmReference.Instance.bottomUI) {
                // Off-screen targets: the bottom bar drops to y −250, the three-button menu moves
                // to x −500, the main menu shrinks to 0.01 over 0.3 s longer than the others, the
                // egg tray jumps to y −800 and switches the music back, and any other panel slides
                // to y −800.
                TweenPosition.Begin(FarmReference.Instance.bottomUI, hideUIDurationSpeed, new Vector3(0f, -250f, 0f)).method = UITweener.Method.EaseInOut;
            } else if (hideUI == FarmReference.Instance.threeButtonMenuUI) {
                TweenPosition.Begin(FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, new Vector3(-500f, 0f, 0f)).method = UITweener.Method.EaseInOut;
            } else if (hideUI == FarmReference.Instance.mainMenuUI) {
                TweenScale.Begin(hideUI, hideUIDurationSpeed + 0.3f, new Vector3(0.01f, 0.01f, 1f)).method = UITweener.Method.EaseInOut;
            } else if (hideUI == FarmReference.Instance.eggTrayUI) {
                StartCoroutine(changeAudioSource2Volumn(false));
				hideUI.transform.localPosition = new Vector3(0f, -800f, -15f);
            } else if (hideUI != null) {
                TweenPosition.Begin(hideUI, hideUIDurationSpeed, new Vector3(0f, -800f, 0f)).method = UITweener.Method.EaseInOut;
            }
            if (showUI != null) {
                NGUITools.SetActiveSelf(showUI, true);
            }
            if (showUI == FarmReference.Instance.itemUI) {
                // Sets the item panel's button to amber (1, about 0.765, 0) when that panel opens.
                FarmReference.Instance.itemUI.GetComponent<AnimateItemPanel>().buttonChangeColor.color = new Color(255f / 255f, 195f / 255f, 0f / 255f, 255f / 255f);
            }
            // Waiting for the hide tween to finish is skipped when the main menu and the bottom
            // bar are swapped either way round, and when the egg tray is being hidden, so in those
            // cases both animations overlap.
            if (!(showUI == FarmReference.Instance.mainMenuUI && hideUI == FarmReference.Instance.bottomUI) && !(showUI == FarmReference.Instance.bottomUI && hideUI == FarmReference.Instance.mainMenuUI) && hideUI != FarmReference.Instance.eggTrayUI) {
                yield return new WaitForSeconds(hideUIDurationSpeed);
            }
            if (showUI == FarmReference.Instance.bottomUI) {
                TweenPosition.Begin(FarmReference.Instance.bottomUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
            } else if (showUI == FarmReference.Instance.threeButtonMenuUI) {
                TweenPosition.Begin(FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
            } else {
                // The main menu is placed back at the origin before it scales up from 0.01,
                // because hiding it moved it to y −800. Showing it also clears isShowInfo.
                if (showUI == FarmReference.Instance.mainMenuUI) {
                    isShowInfo = false;
                    showUI.transform.localPosition = new Vector3(0f, 0f, 0f);
                    TweenScale.Begin(showUI, hideUIDurationSpeed, new Vector3(1f, 1f, 1f)).method = UITweener.Method.EaseInOut;
                } else if (showUI == FarmReference.Instance.eggTrayUI) {
                    StartCoroutine(changeAudioSource2Volumn(true));
                    showUI.transform.localPosition = new Vector3(0f, 0f, -15f);
                } else if (showUI == null) {
                    SetTweenCameraRef(false);
                } else {
                    // For any other panel: the camera aim drops to the ground unless the panel is
                    // the three-button menu, the next and previous buttons move to (±440, 130)
                    // unless it is the monster panel, and the panel slides to (0, 0, −10).
                    if (showUI != FarmReference.Instance.threeButtonMenuUI) {
                        SetTweenCameraRef(true);
                    }
                    if (showUI != FarmReference.Instance.monsterUI) {
                        TweenPosition.Begin(FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3(440f, 130f, 0f)).method = UITweener.Method.EaseInOut;
                        TweenPosition.Begin(FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3(-440f, 130f, 0f)).method = UITweener.Method.EaseInOut;    
                    }
                    TweenPosition.Begin(showUI, hideUIDurationSpeed, new Vector3(0f, 0f, -10f)).method = UITweener.Method.EaseInOut;
                }
                isUIDisplay = true;
            }
            yield return new WaitForSeconds(hideUIDurationSpeed);
            // After its scale tween, the main menu is also moved off-screen.
            if (hideUI == FarmReference.Instance.mainMenuUI) {
                hideUI.transform.localPosition = new Vector3(0f, -800f, 0f);
            }
            if (hideUI != null) {
                NGUITools.SetActiveSelf(hideUI, false);
            }
        }
        FarmReference.Instance.allScreenWall.SetActive(false);
    }
    
    /// <summary>
    /// Hides a panel with nothing to replace it, through the showUI == null path of ShowOtherUI.
    /// </summary>
    public void hideUITutorial(GameObject hideUI) {
        StartCoroutine(ShowOtherUI(hideUI, null));
    }
    
	/// <summary>
	/// Sets the fade wall to opaque black, waits one frame, tweens its alpha to 0 over 0.5 s and
	/// then switches the wall off.
	/// </summary>
	IEnumerator FadeStartScene() {
		FarmReference.Instance.fadeWallSprite.SetActive(true);
		FarmReference.Instance.fadeWallSprite.GetComponent<UISprite>().color = new Color(0f, 0f, 0f, 255f / 255f);
		yield return null;
		TweenColor.Begin(FarmReference.Instance.fadeWallSprite, 0.5f, new Color(0f, 0f, 0f, 0f / 255f));
		yield return new WaitForSeconds(.5f);
		FarmReference.Instance.fadeWallSprite.SetActive(false);
	}
	
	/// <summary>
	/// Switching the wall off and on again restarts it even when it is already active. The wall
	/// then fades to black over 0.5 s, the loading panel is shown, and "Farm" is loaded, so this
	/// scene runs Awake and Start again with the updated tutorial step.
	/// </summary>
	IEnumerator FadeEndScene() {
		FarmReference.Instance.fadeWallSprite.SetActive(false);
		FarmReference.Instance.fadeWallSprite.SetActive(true);
		FarmReference.Instance.fadeWallSprite.GetComponent<UISprite>().color = new Color(0f, 0f, 0f, 0f / 255f);
		yield return null;
		TweenColor.Begin(FarmReference.Instance.fadeWallSprite, 0.5f, new Color(0f, 0f, 0f, 255f / 255f));
		yield return new WaitForSeconds(.5f);
        NGUITools.SetActiveSelf(loadingUI, true);
		Application.LoadLevelAsync("Farm");
	}
	 
    
    /// <summary>
    /// Overwrites one monster component from its saved entry. reCalculateIndex must be valid in
    /// both playerData.monster and monsterInFarm.
    /// </summary>
    public void reCalculateMonsterStatus(int reCalculateIndex) {
        List<MonsterData> monDataInFarm = playerData.monster;
        
        Monster monster = monsterInFarm[reCalculateIndex].GetComponent<Monster>();
        
        monster.monsterName = monDataInFarm[reCalculateIndex].monsterName;
        monster.genus = monDataInFarm[reCalculateIndex].genus;
        monster.species = monDataInFarm[reCalculateIndex].species;
        monster.sex = monDataInFarm[reCalculateIndex].sex;
        monster.strengthTraining = monDataInFarm[reCalculateIndex].strengthTraining;
        monster.magicTraining = monDataInFarm[reCalculateIndex].magicTraining;
        monster.defenseTraining = monDataInFarm[reCalculateIndex].defenseTraining;
        monster.immunityTraining = monDataInFarm[reCalculateIndex].immunityTraining;
        monster.speedTraining = monDataInFarm[reCalculateIndex].speedTraining;
        monster.accuracyTraining = monDataInFarm[reCalculateIndex].accuracyTraining;
        monster.evasionTraining = monDataInFarm[reCalculateIndex].evasionTraining;
        monster.skillTraining = monDataInFarm[reCalculateIndex].skillTraining;
        monster.happiness = monDataInFarm[reCalculateIndex].happiness;
        monster.health = monDataInFarm[reCalculateIndex].health;
        monster.friendship = monDataInFarm[reCalculateIndex].friendship;
        monster.stamina = monDataInFarm[reCalculateIndex].stamina;
        // Unlike SetupMonster, this clamps satiety to the range 0–1000. For example, 100 at the
        // last meal and 300 minutes since then gives 100 − 150, which is clamped to 0.
        monster.satieties = Mathf.Clamp(monDataInFarm[reCalculateIndex].satietiesLastEat - (int)((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monDataInFarm[reCalculateIndex].lastTimeMonsterEat).TotalMinutes / 2), 0, 1000);
        monster.birthDate = monDataInFarm[reCalculateIndex].birthDate;
        monster.status = monDataInFarm[reCalculateIndex].status;
        monster.skillActive = monDataInFarm[reCalculateIndex].skillActive;
        monster.skillSet = monDataInFarm[reCalculateIndex].skillSet;
        monster.isOverRideAge = monDataInFarm[reCalculateIndex].isOverRideAge;
        monster.ageOverRide = monDataInFarm[reCalculateIndex].ageOverRide;
        monster.likeFood = monDataInFarm[reCalculateIndex].likeFood;
        monster.dislikeFood = monDataInFarm[reCalculateIndex].dislikeFood;
        monster.reCalculateStatus();
        // The ticker's catch-up that this flag triggers works on targetCameraMonster, whichever
        // index was passed here.
        isReCalculateStatus = true;
    }
	
	/// <summary>
	/// Runs for the lifetime of the scene and advances only the focused monster's stats locally.
	/// Each counter counts how many whole intervals have been applied since the last reset, so a
	/// long frame catches up one step per frame. Switching to another monster restarts the count;
	/// one not yet counted, or setting isReCalculateStatus, is first caught up from saved data.
	/// </summary>
	public IEnumerator CheckAndUpdateMonsterStatusClient() {
        // Catches up the monster that is focused when the ticker starts, then counts from zero.
        Monster tempMonster = targetMonster;
        UpdateMonsterStatusClientBeforeCountTime();
        float totalSec = 0f;
        int fifteenSec = 0;
        int twoMin = 0;
        int tenMin = 0;
        int fiveHour = 0;
        int oneHour = 0;
        int oneWeek = 0;
        tempMonster.isAlreadyCalculateDataInClient = true;
        while (true) {
            // A monster already marked isAlreadyCalculateDataInClient is not caught up from saved
            // data again when focus returns to it, but its counters restart.
            if (tempMonster != targetMonster || isReCalculateStatus) {
                tempMonster = targetMonster;
                if (!tempMonster.isAlreadyCalculateDataInClient || isReCalculateStatus) {
                    UpdateMonsterStatusClientBeforeCountTime();
                }
                totalSec = 0f;
                fifteenSec = 0;
                twoMin = 0;
                tenMin = 0;
                fiveHour = 0;
                oneHour = 0;
                oneWeek = 0;
                tempMonster.isAlreadyCalculateDataInClient = true;
                isReCalculateStatus = false;
            }
            // Scaled seconds since the last reset, so time that passes while the game is paused is
            // not counted.
            totalSec += Time.deltaTime;
            // After the first hour, happiness drops by 1 per 10 minutes, down to 100. For example,
            // totalSec 4800 allows (4800 − 3600) / 600 = 2 drops. The counter advances only while
            // happiness is above 100.
            if (totalSec > 3600 && tempMonster.happiness > 100 && tenMin < (int)((totalSec - 3600f) / 600f)) {
                tenMin++;
                tempMonster.happiness = Mathf.Clamp(tempMonster.happiness - 1, 100, 1000);
            }
            // One satiety point is lost per 120 s; for example, 250 s allows 2 losses.
            if (twoMin < (int)(totalSec / 120f)) {
                tempMonster.satieties = Mathf.Clamp(tempMonster.satieties - 1, 0, 1000);
                twoMin++;
            }
            // One stamina point is gained per 15 s, up to 1000.
            if (fifteenSec < (int)(totalSec / 15f)) {
                tempMonster.stamina = Mathf.Clamp(tempMonster.stamina + 1, 0, 1000);
                fifteenSec++;
            }
            // This counter advances only while satiety is 0 or below, so drops that were missed
            // are applied later. For example, if satiety first reaches 0 at totalSec 36000 with
            // fiveHour still 0, health falls by 1 on each of the next two frames.
            if (tempMonster.satieties <= 0 && fiveHour < (int)(totalSec / 18000f)) {
                tempMonster.health = Mathf.Clamp(tempMonster.health - 1, 0, 1000);
                fiveHour++;
            }
            // Heals 1 health per hour while both satiety and stamina are above 500. Like the
            // five-hour counter, it catches up once the condition holds.
            if (tempMonster.satieties > 500 && tempMonster.stamina > 500 && oneHour < (int)(totalSec / 3600f)) {
                tempMonster.health = Mathf.Clamp(tempMonster.health + 1, 0, 1000);
                oneHour++;
            }
            // Friendship drops by 10 for each full week of totalSec.
            if (oneWeek < (int)(totalSec / 604800f)) {
                tempMonster.friendship = Mathf.Clamp(tempMonster.friendship - 10, 0, 1000);
                oneWeek++;
            }
            // Sets Exhausted when health is below 100; this loop never sets the status back.
            if (tempMonster.health < 100) {
				tempMonster.status = MonsterStatus.Exhausted;
            }
            yield return null;
        }
    }

	/// <summary>
	/// Applies the time since lastTimeInteractWithMonster to the focused monster, starting from its
	/// saved entry. targetMonster and targetCameraMonster must refer to the same monster.
	/// </summary>
	public void UpdateMonsterStatusClientBeforeCountTime() {
        MonsterData targetMonsterData = playerData.monster[targetCameraMonster];
        Monster monster = targetMonster;
        double timeDistanceBetweenNowAndLastInteract = (System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - targetMonsterData.lastTimeInteractWithMonster).TotalSeconds;
        //health
        double staminaTimeDistance = 0d;
        // Seconds until stamina reaches 500 at one point per 15 s. For example, stamina 300 gives
        // 200 × 15 = 3000 s. At 500 or above, the wait is 0.
        if (targetMonsterData.stamina < 500) {
            staminaTimeDistance = Mathf.Clamp(500 - targetMonsterData.stamina, 0, 1000) * 15;
        }
        // Satiety points used up between the last meal and the last interaction, at one per whole
        // 2 minutes. Point1 is what was left at the interaction, or 0 when all had been used. For
        // example, 720 at the meal and 200 minutes before the interaction gives 720 − 100 = 620.
        double haveSatietiesTimeDistance1 = (int)((targetMonsterData.lastTimeInteractWithMonster - targetMonsterData.lastTimeMonsterEat).TotalMinutes / 2);
        int receiveSatietiesPoint1 = 0;
        if (haveSatietiesTimeDistance1 < targetMonsterData.satietiesLastEat) {
            receiveSatietiesPoint1 = Mathf.Clamp(targetMonsterData.satietiesLastEat - (int)haveSatietiesTimeDistance1, 0, 1000);
        }
        double receiveSatietiesTimeDistance2 = 0;
        if (receiveSatietiesPoint1 > 500) {
            // Seconds that satiety stays above 500, counting 120 s per point. For example 620
            // points left gives 120 × 120 = 14400 s.
            receiveSatietiesTimeDistance2 = Mathf.Clamp(receiveSatietiesPoint1 - 500, 0, 1000) * 120;
        }
        monster.health = targetMonsterData.health;
        // Healing applies only if stamina reached 500 within the elapsed time; otherwise health
        // stays at its saved value. The window above 500 satiety is capped at the elapsed time.
        // For example, with 10000 s elapsed, 14400 becomes 10000, and 10000 − 3000 = 7000 s gives
        // +1.
        if (staminaTimeDistance <= timeDistanceBetweenNowAndLastInteract) {
            if (receiveSatietiesTimeDistance2 > timeDistanceBetweenNowAndLastInteract) {
                receiveSatietiesTimeDistance2 = timeDistanceBetweenNowAndLastInteract;
            }
            double healthTimeDistanceLeft4 = 0d;
            // Healing counts only the time when both stamina and satiety are above 500, at 1
            // health per hour. In the example, 14400 − 3000 = 11400 s gives +3.
            if (receiveSatietiesTimeDistance2 > staminaTimeDistance) {
                healthTimeDistanceLeft4 = receiveSatietiesTimeDistance2 - staminaTimeDistance;
            }
            monster.health = Mathf.Clamp(targetMonsterData.health + (int)(healthTimeDistanceLeft4 / 3600d), 0, 1000);
        }
        // The same variable now holds the seconds until satiety reaches 0, at 120 s per point. For
        // example, 620 points gives 74400 s, so 110400 s elapsed leaves 36000 s and costs 2
        // health.
        receiveSatietiesTimeDistance2 = 0;
        if (receiveSatietiesPoint1 > 0) {
            receiveSatietiesTimeDistance2 = receiveSatietiesPoint1 * 120;
        }
        double healthTimeDistanceLeft7 = 0;
        if (timeDistanceBetweenNowAndLastInteract > receiveSatietiesTimeDistance2) {
            healthTimeDistanceLeft7 = timeDistanceBetweenNowAndLastInteract - receiveSatietiesTimeDistance2;
        }
        // This starts from the healing result above.
        // Time past the point where satiety hits 0 (120 s per point) costs 1 health per 5 hours.
        monster.health = Mathf.Clamp(monster.health - (int)(healthTimeDistanceLeft7 / 18000d), 0, 1000);
        //happiness
        if (timeDistanceBetweenNowAndLastInteract > 3600d) {
            double happinessTimeDistance = timeDistanceBetweenNowAndLastInteract - 3600d;
            if (targetMonsterData.happiness > 100) {
                monster.happiness = Mathf.Clamp(targetMonsterData.happiness - (int)(happinessTimeDistance / 600d), 100, 1000);
            }
        }
        //stamina
        monster.stamina = Mathf.Clamp((int)(targetMonsterData.stamina + timeDistanceBetweenNowAndLastInteract / 15d), 0, 1000);
        //friendship
        if (timeDistanceBetweenNowAndLastInteract > 604800d) {
            double friendshipTimeDistance = timeDistanceBetweenNowAndLastInteract - 604800d;
            monster.friendship = Mathf.Clamp(targetMonsterData.friendship - ((int)(friendshipTimeDistance / 86400d) * 10), 0, 1000);
        }
        //satieties
        if (PlayerLocalData.Instance) {
            // Satiety is measured from the last meal on server time, not from the last
            // interaction, and is clamped to the range 0–1000.
            monster.satieties = Mathf.Clamp(targetMonsterData.satietiesLastEat - (int)((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - targetMonsterData.lastTimeMonsterEat).TotalMinutes / 2), 0, 1000);
        }
        // The Exhausted check uses the saved health, not the value recomputed above.
        if (targetMonsterData.health < 100) {
            monster.status = MonsterStatus.Exhausted;
        }
    }
	
    /// <summary>
    /// Crossfades between the two music sources by 0.1 per frame. On opening, source 2 rises to the
    /// stored "BGMVolumn" while source 1 falls. On closing, source 2 falls to 0 while source 1
    /// rises by the same steps, capped at "BGMVolumn". When that key is missing, PlayerPrefs
    /// returns 0, so the opening loop does not run.
    /// </summary>
    public IEnumerator changeAudioSource2Volumn(bool isOpenUI) {
        if (isOpenUI) {
            while (FarmReference.Instance.bgmAudioSource2.volume < PlayerPrefs.GetFloat("BGMVolumn")) {
                FarmReference.Instance.bgmAudioSource1.volume -= 0.1f;
                if (FarmReference.Instance.bgmAudioSource1.volume < 0f) {
                    FarmReference.Instance.bgmAudioSource1.volume = 0f;
                }
                FarmReference.Instance.bgmAudioSource2.volume += 0.1f;
                if (FarmReference.Instance.bgmAudioSource2.volume > PlayerPrefs.GetFloat("BGMVolumn")) {
                    FarmReference.Instance.bgmAudioSource2.volume = PlayerPrefs.GetFloat("BGMVolumn");
                }
                yield return null;
            }
        } else {
            while (FarmReference.Instance.bgmAudioSource2.volume > 0f) {
                FarmReference.Instance.bgmAudioSource2.volume -= 0.1f;
                if (FarmReference.Instance.bgmAudioSource2.volume < 0f) {
                    FarmReference.Instance.bgmAudioSource2.volume = 0f;
                }
                FarmReference.Instance.bgmAudioSource1.volume += 0.1f;
                if (FarmReference.Instance.bgmAudioSource1.volume > PlayerPrefs.GetFloat("BGMVolumn")) {
                    FarmReference.Instance.bgmAudioSource1.volume = PlayerPrefs.GetFloat("BGMVolumn");
                }
                yield return null;
            }
        }
    }
    
	/// <summary>
	/// Waits one frame and does nothing else.
	/// </summary>
	public IEnumerator showFeelingBar(string showText) {
        yield return null;
    }
    
    /// <summary>
    /// Keeps isActingEmotionMonster true while the monster plays its eating emotion and for 2 s
    /// after it. monIndex indexes monsterInFarm, and isLikeFood is passed on unchanged.
    /// </summary>
    public IEnumerator showEatingEffect(ItemData itemData, int monIndex, int isLikeFood) {
        isActingEmotionMonster = true;
        yield return StartCoroutine(monsterInFarm[monIndex].GetComponent<MonsterFarmControl>().PlayMonsterEatFoodEmotion(itemData, isLikeFood));
        yield return new WaitForSeconds(2f);
        isActingEmotionMonster = false;
    }
    
    /// <summary>
    /// Same sequence as showEatingEffect, but with the potion emotion.
    /// </summary>
    public IEnumerator showPotionEffect(ItemData itemData, int monIndex) {
        isActingEmotionMonster = true;
        yield return StartCoroutine(monsterInFarm[monIndex].GetComponent<MonsterFarmControl>().PlayMonsterEatPotionEmotion(itemData));
        yield return new WaitForSeconds(2f);
        isActingEmotionMonster = false;
    }
    
    /// <summary>
    /// The wall is switched on and off within this call, so it blocks nothing beyond this frame.
    /// The warning panel stays open with the default "OK" button.
    /// </summary>
    public void showWarningUI(string value) {
        FarmReference.Instance.allScreenWall.SetActive(true);
        NGUITools.SetActiveSelf(FarmReference.Instance.warningUI, true);
        FarmReference.Instance.warningLabel.text = value;
        FarmReference.Instance.warningButtonLabel.text = "OK";
        FarmReference.Instance.allScreenWall.SetActive(false);
    }
    
    /// <summary>
    /// Same as the overload above, but with a caller-chosen button label.
    /// </summary>
    public void showWarningUI(string value, string buttonValue) {
        FarmReference.Instance.allScreenWall.SetActive(true);
        NGUITools.SetActiveSelf(FarmReference.Instance.warningUI, true);
        FarmReference.Instance.warningLabel.text = value;
        FarmReference.Instance.warningButtonLabel.text = buttonValue;
        FarmReference.Instance.allScreenWall.SetActive(false);
    }
    
    /// <summary>
    /// Waits while the popup is active, so overlapping calls queue up and show one after another, 2
    /// s each. When the rewards text contains "golds", it also plays the coin sound.
    /// </summary>
    public IEnumerator PopupAchievement(string achievementName, string rewards, int achievementNumber) {
        while (FarmReference.Instance.achievementPopupPanel.activeSelf) {
            yield return null;
        }
        NGUITools.SetActiveSelf(FarmReference.Instance.achievementPopupPanel, true);
        FarmReference.Instance.achievementPopupTitle.text = achievementName;
        FarmReference.Instance.achievementPopupReward.text = rewards;
        // The sprite is chosen by number; for example, 3 gives "achievement3".
        FarmReference.Instance.achievementPopupSprite.spriteName = "achievement" + achievementNumber;
        if (rewards.Contains("golds")) {
            gotMoneyPlaySound();	
        }
        yield return new WaitForSeconds(2f);
        NGUITools.SetActiveSelf(FarmReference.Instance.achievementPopupPanel, false);
    }
    
    /// <summary>
    /// Blocks input and shows the load panel while "Battle" loads. Update reports any pending tap
    /// while the load is running.
    /// </summary>
    public void LoadBattleScene() {
        FarmReference.Instance.allScreenWall.SetActive(true);
        NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
        Application.LoadLevelAsync("Battle");
    }
    
    /// <summary>
    /// After 0.3 s, destroys the first child whose name contains "star_particle_", then adds a new
    /// effect chosen by itemDurationHour, using the same over-24 rule and placement as
    /// SetupMonster.
    /// </summary>
    public IEnumerator SetEffectTrainPotion(int monIndex, ItemData itemData) {
        yield return new WaitForSeconds(.3f);
        Transform tempMonTransform = monsterInFarm[monIndex].transform;
        for (int i = 0; i < tempMonTransform.childCount; i++) {
            if (tempMonTransform.GetChild(i).name.Contains("star_particle_")) {
               Destroy(tempMonTransform.GetChild(i).gameObject);
               break;
            }
        }
        GameObject effectTraining;
        if (itemData.itemDurationHour > 24) {
            effectTraining = Instantiate(galaxticPotionEffect) as GameObject;
        } else {
            effectTraining = Instantiate(starryPotionEffect) as GameObject;
        }
        effectTraining.transform.parent = tempMonTransform;
        Vector3 tempVector3 = new Vector3();
        for (int transChildIndex = 0; transChildIndex < tempMonTransform.childCount; transChildIndex++) {
            if (tempMonTransform.GetChild(transChildIndex).name.Contains("CamAim")) {
                tempVector3.x = tempMonTransform.GetChild(transChildIndex).localPosition.x;
                tempVector3.z = tempMonTransform.GetChild(transChildIndex).localPosition.z;
            }
            if (tempMonTransform.GetChild(transChildIndex).name.Contains("BodyAttack")) {
                tempVector3.y = tempMonTransform.GetChild(transChildIndex).localPosition.y;
            }
        }
        effectTraining.transform.localPosition = tempVector3;
    }
    
    /// <summary>
    /// After 2 s, rebuilds a monster for its current age, using the same age thresholds and setup
    /// as SetupMonster. It then takes the old object's place and list slot. targetMonster comes
    /// from monIndex but the layer is set on targetCameraMonster, so the two match only when
    /// monIndex is the focused index.
    /// </summary>
    public IEnumerator changeAgeMonsterPrefab(int monIndex, MonsterData monsterData) {
        yield return new WaitForSeconds(2f);
        int tempAge = 0;
        if (monsterData.isOverRideAge) {
            tempAge = monsterData.ageOverRide;
        } else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 1) {
            tempAge = 0;
        } else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 4) {
            tempAge = 1;
        } else {
            tempAge = 2;
        }
        // The new object is built at y −1000 and moved onto the old monster's position only after
        // setup, with a new random heading.
        Vector3 tempPosition = new Vector3(0f, -1000f, 0f);
        GameObject tempObj = Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monsterData.genus.ToString()).prefab[tempAge], tempPosition, Quaternion.identity) as GameObject;
        
        foreach (Renderer childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>()) {
            if (childRenderer.name.Contains("shadow_prefab")) {
                continue;
            }
            childRenderer.material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monsterData.species).outlineTexture);
            childRenderer.material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monsterData.species).skinTexture);
            Color baseColorTemp = ThemeLocalData.Instance.GetLocalData(playerData.currentThemeID).fogColor;
            float baseColorFloat = (0.2126f * baseColorTemp.r + 0.7152f * baseColorTemp.g + 0.0722f * baseColorTemp.b + 1f) / 2f;
            if (monsterData.species == MonsterSpecies.Aetherius) {
                baseColorFloat = 1f;
            }
            if (childRenderer.material.HasProperty("_Color")) {
                baseColorTemp = new Color(baseColorFloat, baseColorFloat, baseColorFloat, childRenderer.material.GetColor("_Color").a);
                baseColorTemp = HelperClass.AdjustColorBrightness(baseColorTemp);
                if (monsterData.species == MonsterSpecies.Gelata ||
                    monsterData.species == MonsterSpecies.Fervidus ||
                    monsterData.species == MonsterSpecies.Fumus ||
                    monsterData.species == MonsterSpecies.Spiritus ||
                    monsterData.species == MonsterSpecies.Electrica ||
                    monsterData.species == MonsterSpecies.Ion ||
                    monsterData.species == MonsterSpecies.Neon ||
                    monsterData.species == MonsterSpecies.Plasma) {
                    baseColorTemp.a = baseColorTemp.a / 2f;
                }
                if (monsterData.species == MonsterSpecies.Literati) {
                    baseColorTemp.a = 0.3f;
                }
                if (monsterData.species == MonsterSpecies.Nova) {
                    baseColorTemp.a = baseColorTemp.a / 1.5f;
                }
                childRenderer.material.SetColor("_Color", baseColorTemp);
            }
            if (childRenderer.material.HasProperty("_OutlineColor")) {
                baseColorTemp = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monsterData.species).outlineColor;
                if (monsterData.species == MonsterSpecies.Electrica ||
                    monsterData.species == MonsterSpecies.Ion ||
                    monsterData.species == MonsterSpecies.Neon ||
                    monsterData.species == MonsterSpecies.Plasma) {
                    baseColorTemp.a = baseColorTemp.a / 2f;
                }
                if (monsterData.species == MonsterSpecies.Nova) {
                    baseColorTemp.a = baseColorTemp.a / 1.5f;
                }
                baseColorTemp = HelperClass.AdjustColorBrightness(baseColorTemp);
                childRenderer.material.SetColor("_OutlineColor", baseColorTemp);
                // Here, Literati outline doubling happens only on materials that also have
                // _OutlineColor.
                if (monsterData.species == MonsterSpecies.Literati &&
                    childRenderer.material.HasProperty("_Outline")) {
                    childRenderer.material.SetFloat("_Outline", childRenderer.material.GetFloat("_Outline") * 2f);
                }
            }
        }
        
        HelperClass.AssignMonsterParticle(tempObj.GetComponent<Monster>());
        Monster monster = tempObj.GetComponent<Monster>();
        monster.monsterName = monsterData.monsterName;
        monster.genus = monsterData.genus;
        monster.species = monsterData.species;
        monster.sex = monsterData.sex;
        monster.strengthTraining = monsterData.strengthTraining;
        monster.magicTraining = monsterData.magicTraining;
        monster.defenseTraining = monsterData.defenseTraining;
        monster.immunityTraining = monsterData.immunityTraining;
        monster.speedTraining = monsterData.speedTraining;
        monster.accuracyTraining = monsterData.accuracyTraining;
        monster.evasionTraining = monsterData.evasionTraining;
        monster.skillTraining = monsterData.skillTraining;
        monster.happiness = monsterData.happiness;
        monster.health = monsterData.health;
        monster.friendship = monsterData.friendship;
        monster.stamina = monsterData.stamina;
        monster.satieties = monsterData.satietiesLastEat - (int)((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.lastTimeMonsterEat).TotalMinutes / 2);
        monster.birthDate = monsterData.birthDate;
        monster.status = monsterData.status;
        monster.skillActive = monsterData.skillActive;
        monster.skillSet = monsterData.skillSet;
        monster.likeFood = monsterData.likeFood;
        monster.dislikeFood = monsterData.dislikeFood;
        monster.isOverRideAge = monsterData.isOverRideAge;
        monster.ageOverRide = monsterData.ageOverRide;
        monster.reCalculateStatus();
        Vector3 tempVec3 = new Vector3(0f, Random.Range(0f, 360f), 0f);
        tempObj.transform.eulerAngles = tempVec3;
        
        if (monsterData.isTrainPartTimeActive) {
            GameObject effectTraining;
            if (monsterData.trainHourEffectValue > 24) {
                effectTraining = Instantiate(galaxticPotionEffect) as GameObject;
            } else {
                effectTraining = Instantiate(starryPotionEffect) as GameObject;
            }
            effectTraining.transform.parent = tempObj.transform;
            tempVec3 = new Vector3();
            for (int transChildIndex = 0; transChildIndex < tempObj.transform.childCount; transChildIndex++) {
                if (tempObj.transform.GetChild(transChildIndex).name.Contains("CamAim")) {
                    tempVec3.x = tempObj.transform.GetChild(transChildIndex).localPosition.x;
                    tempVec3.z = tempObj.transform.GetChild(transChildIndex).localPosition.z;
                }
                if (tempObj.transform.GetChild(transChildIndex).name.Contains("BodyAttack")) {
                    tempVec3.y = tempObj.transform.GetChild(transChildIndex).localPosition.y;
                }
            }
            effectTraining.transform.localPosition = tempVec3;
        }
        
        tempObj.AddComponent<MonsterFarmControl>();
        tempObj.transform.position = monsterInFarm[monIndex].transform.position;
        // The old object is destroyed only after its position has been copied.
        Destroy(monsterInFarm[monIndex]);
        monsterInFarm[monIndex] = tempObj;
        targetMonster = monsterInFarm[monIndex].GetComponent<Monster>();
        monsterInFarm[targetCameraMonster].layer = LayerMask.NameToLayer("RaycastHitLayer");
        tempObj.SetActive(true);
    }
    
    /// <summary>
    /// Asks FB.API for the user's name, with CallbackUserName handling the reply. When called from
    /// Start, it also starts the fade-in and the music without waiting for that reply.
    /// </summary>
    public void setFBUserName(bool isFromStartScene) {
        FB.API("/me?field=name", Facebook.HttpMethod.GET, CallbackUserName);
        if (isFromStartScene) {
            StartCoroutine(FadeStartScene());
			StartCoroutine(StartPlayMusic());
        }
    }
    
    /// <summary>
    /// If the reply text does not parse into a dictionary, the label is left unchanged. A
    /// dictionary without a "name" key makes the indexer throw.
    /// </summary>
    void CallbackUserName(FBResult result) {
        var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
        if (dict != null) {
            FarmReference.Instance.playerNameLabel.text = dict["name"].ToString();
        }
    }
	
	/// <summary>
	/// Stores FBLOGINBF as 0, then calls FB.Logout and disconnects the uLink network.
	/// </summary>
	public void logoutFromServer() {
		PlayerPrefs.SetInt("FBLOGINBF", 0);
		FB.Logout();
		uLink.Network.Disconnect();
	}
	
	/// <summary>
	/// Types a message into the label. A new touch skips the typing by removing the typewriter;
	/// otherwise the loop ends once no typewriter component remains on the label. One more frame
	/// passes before the full text is set, so a skipped message still appears whole.
	/// </summary>
	public IEnumerator ShowTutorialMsg(string tutorialMsg) {
		NGUITools.SetActiveSelf(tutorialFrame, true);
		tutorialLabel.text = string.Empty;
		
		TypewriterEffectMod typewriterEffect = tutorialLabel.gameObject.AddComponent<TypewriterEffectMod>();
		typewriterEffect.mText = tutorialMsg;
		
		yield return null;
		
		while (true) {
			if (CustomTouchHandle.IsTouchScreen) {
				if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began) {
					Destroy(tutorialLabel.GetComponent<TypewriterEffectMod>());
					break;
				}
				yield return null;
			}
			if (tutorialLabel.GetComponent<TypewriterEffectMod>() == null) {
				break;
			}
			yield return null;
		}
		yield return null;
		tutorialLabel.text = tutorialMsg;
	}
	
	/// <summary>
	/// Builds and appends the monster, waits one frame, then moves the view to it as the last
	/// entry.
	/// </summary>
	public IEnumerator AddMonsterToFarm(MonsterData monData) {
		monsterInFarm.Add(SetupMonster(monData));
		yield return null;
		ViewMonsterAt(monsterInFarm.Count - 1);
	}
	
	/// <summary>
	/// Does nothing when monIndex is already focused. Otherwise it first reports a pending tap for
	/// the old monster, then moves the camera to the new monster's "CamAim" child. The raycast
	/// layer is set only when such a child exists. The ticker notices the new target on its next
	/// frame.
	/// </summary>
	public void ViewMonsterAt(int monIndex) {
		if (monIndex != targetCameraMonster) {
			if (hasTapMonster) {
				float timeDelay = (float)(System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - startTapTime).TotalSeconds;
				PlayerLocalData.Instance.PlayWithMonster(targetCameraMonster, timeDelay, tapCount);
				hasTapMonster = false;
			}
		
			monsterInFarm[targetCameraMonster].layer = 0;
			targetCameraMonster = monIndex;
			for (int i = 0; i < monsterInFarm[targetCameraMonster].transform.childCount; i++) {
	            if (monsterInFarm[targetCameraMonster].transform.GetChild(i).name.Contains("CamAim")) {
	                StartCoroutine(mainCameraScript.SetPosition(monsterInFarm[targetCameraMonster].transform.GetChild(i), true));
	                monsterInFarm[targetCameraMonster].layer = LayerMask.NameToLayer("RaycastHitLayer");
	                break;
	            }
	        }
	        targetMonster = monsterInFarm[targetCameraMonster].GetComponent<Monster>();
		}
	}
    #endregion
    #region MISC

    /// <summary>
    /// Plays the coin clip once on the shared sound-effect source.
    /// </summary>
    public void gotMoneyPlaySound() {
        FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.gotSilverAndGold);
    }

    /// <summary>
    /// When showing, the aim point jumps to every "CamAim" child and tweens down to ground level.
    /// When hiding, it jumps to ground level and tweens up to the child. If several children match,
    /// the last one wins. The camera then keeps looking at the aim point for the tween's duration.
    /// </summary>
    public void SetTweenCameraRef(bool isShowUI) {
        Transform refCamAim = Camera.main.GetComponent<CameraScript>().refAimPoint;
        if (isShowUI) {
            for (int childIndex = 0; childIndex < targetMonster.transform.childCount; childIndex++) {
                if (targetMonster.transform.GetChild(childIndex).name.Contains("CamAim")) {
                    refCamAim.position = targetMonster.transform.GetChild(childIndex).position;
                    Vector3 tempPosition = targetMonster.transform.GetChild(childIndex).position;
                    tempPosition.y = 0f;
                    TweenPosition.Begin(refCamAim.gameObject, hideUIDurationSpeed, tempPosition);
                }
            }
        } else {
            for (int childIndex = 0; childIndex < targetMonster.transform.childCount; childIndex++) {
                if (targetMonster.transform.GetChild(childIndex).name.Contains("CamAim")) {
                    Vector3 tempPosition = targetMonster.transform.GetChild(childIndex).position;
                    tempPosition.y = 0f;
                    refCamAim.position = tempPosition;
                    TweenPosition.Begin(refCamAim.gameObject, hideUIDurationSpeed, targetMonster.transform.GetChild(childIndex).position);
                }
            }
        }
        StartCoroutine(SetCameraLookAt(hideUIDurationSpeed));
    }
	
	/// <summary>
	/// Turns mainCamera toward the aim point every frame until lookTime scaled seconds have passed,
	/// so the view follows the tween.
	/// </summary>
	IEnumerator SetCameraLookAt(float lookTime) {
		float tempTime = 0f;
		Transform refTrans = mainCamera.GetComponent<CameraScript>().refAimPoint;
		while (tempTime < lookTime) {
			mainCamera.transform.LookAt(refTrans);
			tempTime += Time.deltaTime;
			yield return null;
		}
	}
    #endregion
	
	/// <summary>
	/// While any level load is running, a pending tap is reported once so it is not lost when the
	/// scene changes. Escape, which Unity also raises for the Android back button, quits the
	/// application.
	/// </summary>
	void Update() {
		if (Application.isLoadingLevel && hasTapMonster) {
			float timeDelay = (float)(System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - startTapTime).TotalSeconds;
			PlayerLocalData.Instance.PlayWithMonster(targetCameraMonster, timeDelay, tapCount);
			hasTapMonster = false;
		}
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
