/*
 * Shows the player's chosen monster next to a friend's visible monsters, each built from saved
 * MonsterData and skinned to the friend's theme, and lets the user step the camera between them.
 * Two lists share one index: monsterInFarm holds the scene objects and monsterDataInFarm the
 * matching data. targetCameraMonster points into both, and targetMonster caches that slot's
 * Monster component. Start builds the monsters, themes the scene, aims the camera at slot 0 after
 * one frame, and then starts three endless coroutines: one refreshes labels, one hides the UI when
 * idle, and one brings the focused monster's stats up to the server clock and keeps ticking them.
 * The navigation and recalculation methods change the focus or raise a flag, and those loops read
 * it on their next frame.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using System.Xml.XPath;

/// <summary>
/// Expects FarmReference, PlayerLocalData, ThemeLocalData, OptionSetting and the monster lookup
/// singletons to be ready before Awake and Start run here, since both read them directly.
/// </summary>
public class FriendFarmManager : MonoBehaviour {
	
	/// <summary>
	/// Start reads a CameraScript from this camera and calls ManualStart on it before any
	/// SetPosition call, so the object must carry that component.
	/// </summary>
	public Camera mainCamera;
	public CameraScript mainCameraScript { get; set; }
	
	/// <summary>
	/// Each Awake overwrites this with the newest instance, and nothing in this class resets it.
	/// </summary>
	public static FriendFarmManager Instance;

	/// <summary>
	/// Index into both farm lists. 0 is always the player's own monster, and higher values are
	/// friend monsters in friendMon order, with Hidden and Exhausted ones left out.
	/// </summary>
	public int targetCameraMonster { get; set; }
	/// <summary>
	/// Read every frame by UpdateLabelInfo, setSkillUI and the tick loop. The tick loop compares it
	/// by reference to notice a change of focus.
	/// </summary>
	public Monster targetMonster { get; set; }

	/// <summary>
	/// monsterInFarm and monsterDataInFarm are appended together and never reordered, so the same
	/// index refers to the same monster in both.
	/// </summary>
	public List<GameObject> monsterInFarm { get; set; }
	public List<MonsterData> monsterDataInFarm { get; set; }

	//	Player Info
	public PlayerData playerData { get; set; }

	public bool isCameraMoving { get; set; }
	
	/// <summary>
	/// While true, the idle countdown in CheckHideUI pauses and showFeelingBar shows nothing. Both
	/// view methods tween the info panel home and clear it.
	/// </summary>
	public bool isShowInfo;
	/// <summary>
	/// hideUITime is the number of seconds without a touch before the UI slides away.
	/// hideUIDurationSpeed is the duration of those slide tweens.
	/// </summary>
	public float hideUITime;
	public float hideUIDurationSpeed;

	/// <summary>
	/// Like isShowInfo, this pauses the idle countdown and blocks the feeling bar.
	/// </summary>
	public bool isUIDisplay;
	public bool isActingEmotionMonster;
	/// <summary>
	/// Set by either reCalculateMonsterStatus overload. The tick loop consumes it on its next
	/// frame, restarts its counters and clears it.
	/// </summary>
	public bool isReCalculateStatus;

	/// <summary>
	/// Set while the user has slid the panels away to view the monster. It holds the idle countdown
	/// at its current value.
	/// </summary>
	public bool isShowViewMonster;

	public GameObject starryPotionEffect;
	public GameObject galaxticPotionEffect;

	/// <summary>
	/// Tween duration used when a view change slides the info button's parent back to the origin.
	/// </summary>
	public float infoButtonSpeedDuration;

	public GameObject lowerBottomUI;
	public GameObject battleConfirmUI;
	public UILabel battleConfrimLabel;

	public GameObject backHomeConfirmUI;

	/// <summary>
	/// The lists must exist before Start calls CreateMonster. playerData keeps a reference to
	/// PlayerLocalData's data object, so later changes made there are visible here.
	/// </summary>
	void Awake() {
		Instance = this;

		// Both lists are created empty here. CreateMonster fills them in matching order, which
		// keeps one index valid for both.
		monsterInFarm = new List<GameObject>();
		monsterDataInFarm = new List<MonsterData>();
		playerData = PlayerLocalData.Instance.data;
	}

	/// <summary>
	/// The order of steps matters. Monsters are created first because the camera setup indexes
	/// monsterInFarm[0]. targetMonster is assigned before the coroutines and setSkillUI that read
	/// it.
	/// </summary>
	IEnumerator Start () {
		// Resets the time scale so the Time.deltaTime countdowns and stat ticks below run at
		// normal speed.
		Time.timeScale = 1.0f;
		CreateMonster();
		isUIDisplay = false;
		isShowViewMonster = false;

		isActingEmotionMonster = false;

		// Written to the shared PlayerLocalData before any battle can start from this scene, so
		// the values are already in place when LoadBattleScene switches scenes.
		PlayerLocalData.Instance.battleFromFriendFarm = true;
		PlayerLocalData.Instance.battleMode = 0;

		// The environment follows the friend's theme, not the player's. Every lookup below uses
		// this one id.
		int themeID = PlayerLocalData.Instance.friendTheme;
		RenderSettings.skybox = ThemeLocalData.Instance.GetLocalData(themeID).skybox;
		RenderSettings.fogColor = ThemeLocalData.Instance.GetLocalData(themeID).fogColor;
		RenderSettings.fogDensity = ThemeLocalData.Instance.GetLocalData(themeID).fogDensity;
		RenderSettings.fogStartDistance = ThemeLocalData.Instance.GetLocalData(themeID).fogStart;
		RenderSettings.fogEndDistance = ThemeLocalData.Instance.GetLocalData(themeID).fogEnd;

		FarmReference.Instance.floorBG.renderer.material = ThemeLocalData.Instance.GetLocalData(themeID).floorGlassMaterial;
		// Every renderer under the dirt background gets the same dirt material.
		foreach (Renderer rend in FarmReference.Instance.dirtBG.GetComponentsInChildren<Renderer>()) {
			rend.material = ThemeLocalData.Instance.GetLocalData(themeID).floorDirtMaterial;
		}

		// Each background sprite keeps the part of its name after the last '_' and takes the
		// theme's prefix. With prefix "snow", "grass_03" becomes "snow_03", and a name with no '_'
		// such as "tree" becomes "snow_tree". Sprites whose atlas name contains " 1" switch to the
		// unfogged atlas, and all others switch to the normal one.
		foreach (UISprite currentSprite in FarmReference.Instance.BGFarmParent.GetComponentsInChildren<UISprite>()) {
			if (currentSprite.atlas.name.Contains(" 1")) {
				currentSprite.atlas = ThemeLocalData.Instance.GetLocalData(themeID).iconAtlasUnfog;
				string[] spriteNameSplit = currentSprite.spriteName.Split('_');
				string spriteNameSuffix = spriteNameSplit[spriteNameSplit.Length - 1];
				currentSprite.spriteName = ThemeLocalData.Instance.GetLocalData(themeID).spritePrefix + '_' + spriteNameSuffix;
				currentSprite.MakePixelPerfect();
			} else {
				currentSprite.atlas = ThemeLocalData.Instance.GetLocalData(themeID).iconAtlas;
				string[] spriteNameSplit = currentSprite.spriteName.Split('_');
				string spriteNameSuffix = spriteNameSplit[spriteNameSplit.Length - 1];
				currentSprite.spriteName = ThemeLocalData.Instance.GetLocalData(themeID).spritePrefix + '_' + spriteNameSuffix;
				currentSprite.MakePixelPerfect();
			}
		}

		//	Init Particle Path
		GameObject currentParticle = ThemeLocalData.Instance.GetLocalData(themeID).particle;
		// A theme may have no particle at all. A prefab whose name contains "camera" in any letter
		// case is parented to the main camera at its prefab offset, so it follows the view. Any
		// other particle stays where the prefab places it.
		if (currentParticle != null) {
			GameObject instantParticle = (GameObject)Instantiate(currentParticle);
			if (currentParticle.name.ToLower().Contains("camera")) {
				instantParticle.transform.parent = Camera.main.transform;
				instantParticle.transform.localPosition = currentParticle.transform.localPosition;
			}
		}

		//	Checkpoint for Multi-touch with NGUI + particle commands
		Input.multiTouchEnabled = true;

		isCameraMoving = false;
		isShowInfo = false;

		//	Wait for all needed setup, give breath for setup other and let CPU render whatever it wants
		yield return null;

		//	Setup Camera
		mainCameraScript = mainCamera.GetComponent<CameraScript>();
		// Only the first child whose name contains "CamAim" is used as the camera target. If there
		// is none, the camera is not moved, but the monster's layer is still set.
		mainCameraScript.ManualStart();
		targetCameraMonster = 0;
		for (int i = 0; i < monsterInFarm[targetCameraMonster].transform.childCount; i++) {
			if (monsterInFarm[targetCameraMonster].transform.GetChild(i).name.Contains("CamAim")) {
				StartCoroutine(mainCameraScript.SetPosition(monsterInFarm[targetCameraMonster].transform.GetChild(i), false));
				break;
			}
		}
		// The focused monster is put on RaycastHitLayer. The view methods set the old focus back
		// to layer 0 before moving on.
		monsterInFarm[targetCameraMonster].layer = LayerMask.NameToLayer("RaycastHitLayer");

		targetMonster = monsterInFarm[targetCameraMonster].GetComponent<Monster>();

		//	track monster status
		StartCoroutine(UpdateLabelInfo());
		StartCoroutine(CheckHideUI());
		StartCoroutine(CheckAndUpdateMonsterStatusClient());

		//	setup ui in first time
		setSkillUI();

		// Both branches start the fade-in and the music. With a Facebook login they start inside
		// setFBUserName(true), and without one the name label shows "Player".
		if (OptionSetting.Instance.isLoginWithFB) {
			setFBUserName(true);
		} else {
			FarmReference.Instance.playerNameLabel.text = "Player";

			StartCoroutine(FadeStartScene());
			StartCoroutine(StartPlayMusic());
		}
	}

	/// <summary>
	/// Waits one frame and then starts both background sources in the same frame, so the two tracks
	/// begin together.
	/// </summary>
	public IEnumerator StartPlayMusic() {
		yield return null;
		FarmReference.Instance.bgmAudioSource1.Play();
		FarmReference.Instance.bgmAudioSource2.Play();
	}

	/// <summary>
	/// Runs on both pause and resume. With a Facebook login, a lost session disconnects uLink, and
	/// a live session fetches the user name again without repeating the fade.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (OptionSetting.Instance.isLoginWithFB) {
			if (!FB.IsLoggedIn) {
				uLink.Network.Disconnect();
			}
		}

		if (OptionSetting.Instance.isLoginWithFB) {
			if (FB.IsLoggedIn) {
				setFBUserName(false);
			}
		}
	}

	/// <summary>
	/// Slot 0 is always the player's monster at playerMonIndex. Friend monsters follow in list
	/// order, and Hidden or Exhausted ones are skipped in both lists together so the indexes stay
	/// aligned.
	/// </summary>
	void CreateMonster() {
		monsterInFarm.Add(SetupMonster(playerData.monster[PlayerLocalData.Instance.playerMonIndex]));
		monsterDataInFarm.Add(playerData.monster[PlayerLocalData.Instance.playerMonIndex]);

		List<MonsterData> friendMon = PlayerLocalData.Instance.friendMon;
		for (int i = 0; i < friendMon.Count; i++) {
			if (friendMon[i].status != MonsterStatus.Hidden && friendMon[i].status != MonsterStatus.Exhausted) {
				monsterInFarm.Add(SetupMonster(friendMon[i]));
				monsterDataInFarm.Add(friendMon[i]);
			}
		}
	}

	/// <summary>
	/// Does the same work as the single-argument overload below, except that the caller picks the
	/// prefab age, which indexes the genus prefab array. The other overload only produces 0, 1 or
	/// 2.
	/// </summary>
	public GameObject SetupMonster(MonsterData monData, int age) {
		int themeID = PlayerLocalData.Instance.friendTheme;
		//	Create Monster
		GameObject monsterObj;

		// The position is drawn before the new object exists, so spacing is checked only against
		// monsters added earlier.
		Vector3 startPosition = randomCreateMonsterPosition();

		
		monsterObj = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[age], 
			startPosition, Quaternion.identity);

		// Skin textures and outline colour come from the species entry.
		MonsterAttribute monsterSkinTex = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species);
		foreach (Renderer currentRenderer in monsterObj.transform.GetComponentsInChildren<Renderer>()) {
			// Renderers named like "shadow_prefab" keep their own material and are not tinted.
			if (currentRenderer.name.Contains("shadow_prefab")) {
				continue;
			}
			// Reading Renderer.material gives this renderer its own material instance, so the
			// tints below affect only this monster.
			currentRenderer.material.SetTexture("_ToonShade", monsterSkinTex.outlineTexture);
			currentRenderer.material.SetTexture("_MainTex", monsterSkinTex.skinTexture);

			Color fogColor = ThemeLocalData.Instance.GetLocalData(themeID).fogColor;
			// Blends the Rec. 709 luma of the fog colour halfway toward 1, so the tint stays
			// between 0.5 and 1. Black fog gives 0.5, white fog gives 1.0, and grey fog at 0.5
			// gives (0.5 + 1) / 2 = 0.75.
			float luminosity = (0.2126f * fogColor.r + 0.7152f * fogColor.g + 0.0722f * fogColor.b + 1.0f) / 2.0f;
			if (monData.species == MonsterSpecies.Aetherius) luminosity = 1.0f;
			if (currentRenderer.material.HasProperty("_Color")) {
				// A grey tint at the fog-based luminosity, keeping the alpha the material already
				// had.
				Color currentColor = new Color(luminosity, luminosity, luminosity, currentRenderer.material.GetColor("_Color").a);

				// Brightness is adjusted before the species alpha rules, so those rules scale the
				// adjusted alpha.
				currentColor = HelperClass.AdjustColorBrightness(currentColor);
				// Each species in these two groups gets its alpha halved. Literati gets a fixed
				// alpha of 0.3, and Nova's alpha is divided by 1.5, so 1.0 becomes about 0.67.
				if (monData.species == MonsterSpecies.Gelata ||
					monData.species == MonsterSpecies.Fervidus ||
					monData.species == MonsterSpecies.Fumus ||
					monData.species == MonsterSpecies.Spiritus) {
					currentColor.a /= 2.0f;
				}
				if (monData.species == MonsterSpecies.Electrica ||
					monData.species == MonsterSpecies.Ion ||
					monData.species == MonsterSpecies.Neon ||
					monData.species == MonsterSpecies.Plasma) {
					currentColor.a /= 2.0f;
				}
				if (monData.species == MonsterSpecies.Literati) {
					currentColor.a = 0.3f;
				}
				if (monData.species == MonsterSpecies.Nova) {
					currentColor.a /= 1.5f;
				}
				currentRenderer.material.SetColor("_Color", currentColor);
			}

			// The outline colour starts from the species colour, gets the same alpha cuts for the
			// second group and Nova, and has its brightness adjusted after those cuts, the reverse
			// of the _Color order.
			if (currentRenderer.material.HasProperty("_OutlineColor")) {
				Color currentOutline = monsterSkinTex.outlineColor;
				if (monData.species == MonsterSpecies.Electrica ||
					monData.species == MonsterSpecies.Ion ||
					monData.species == MonsterSpecies.Neon ||
					monData.species == MonsterSpecies.Plasma) {
					currentOutline.a /= 2.0f;
				}
				if (monData.species == MonsterSpecies.Nova) {
					currentOutline.a /= 1.5f;
				}
				currentOutline = HelperClass.AdjustColorBrightness(currentOutline);
				currentRenderer.material.SetColor("_OutlineColor", currentOutline);
			}

			// Literati's outline width is doubled from whatever width the material already had.
			if (monData.species == MonsterSpecies.Literati && currentRenderer.material.HasProperty("_Outline")) {
				currentRenderer.material.SetFloat("_Outline", currentRenderer.material.GetFloat("_Outline") * 2.0f);
			}

		}

		HelperClass.AssignMonsterParticle(monsterObj.GetComponent<Monster>());

		// Arrays such as skillActive and skillSet are assigned by reference, so the component and
		// the MonsterData share the same array objects.
		Monster monster = monsterObj.GetComponent<Monster>();
		monster.monsterName = monData.monsterName;
		monster.genus = monData.genus;
		monster.species = monData.species;
		monster.sex = monData.sex;
		monster.strengthTraining = monData.strengthTraining;
		monster.magicTraining = monData.magicTraining;
		monster.defenseTraining = monData.defenseTraining;
		monster.immunityTraining = monData.immunityTraining;
		monster.speedTraining = monData.speedTraining;
		monster.accuracyTraining = monData.accuracyTraining;
		monster.evasionTraining = monData.evasionTraining;
		monster.skillTraining = monData.skillTraining;
		monster.happiness = monData.happiness;
		monster.health = monData.health;
		monster.friendship = monData.friendship;
		monster.stamina = monData.stamina;
		// Satiety drops one point for every two minutes since the last meal, measured on the
		// server-adjusted clock. If satietiesLastEat is 800 and the meal was 300 minutes ago, the
		// result is 800 - 150 = 650. It is not clamped to 0..1000 here, unlike in
		// reCalculateMonsterStatus.
		if (PlayerLocalData.Instance) {
			monster.satieties = monData.satietiesLastEat -
				(int)(((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) -
				monData.lastTimeMonsterEat).TotalMinutes) / 2);
		}
		monster.birthDate = monData.birthDate;
		monster.status = monData.status;
		monster.skillActive = monData.skillActive;
		monster.skillSet = monData.skillSet;
		monster.likeFood = monData.likeFood;
		monster.dislikeFood = monData.dislikeFood;
		monster.isOverRideAge = monData.isOverRideAge;
		monster.ageOverRide = monData.ageOverRide;
		monster.reCalculateStatus();
		// A random yaw from 0 to 360 degrees so monsters do not all face the same way.
		Vector3 randomRotate = new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
		monsterObj.transform.eulerAngles = randomRotate;

		HelperClass.AssignMonsterParticle(monsterObj.GetComponent<Monster>());

		// PlayWithCurrentMonster later calls tapMonster on this MonsterFarmControl component.
		monsterObj.AddComponent<MonsterFarmControl>();
		// Makes the instance active even if the prefab was saved inactive.
		monsterObj.SetActive(true);
		return monsterObj;
	}
	/// <summary>
	/// Picks the prefab age and then skins and fills the monster in the same way as the overload
	/// above.
	/// </summary>
	public GameObject SetupMonster(MonsterData monsterData) {
		int themeID = PlayerLocalData.Instance.friendTheme;
		//	Create Monster
		int age;
		// An age override wins. Otherwise whole days since birth on the server clock decide the
		// age: up to 1 day gives 0, 2 to 4 days give 1, and more gives 2. Days truncates, so 1 day
		// 23 hours still counts as 1 and gives age 0.
		if (monsterData.isOverRideAge) {
			age = monsterData.ageOverRide;
		} else {
			// The server clock is UtcNow plus serverDateTimeDiff seconds. The same offset is used
			// for every time comparison in this class.
			if ((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 1) {
				age = 0;
			} else if ((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 4) {
				age = 1;
			} else {
				age = 2;
			}
		}
		// Same placement, skinning, tint and alpha rules as the overload above.
		Vector3 startPosition = randomCreateMonsterPosition();

		GameObject monsterObj = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monsterData.genus.ToString()).prefab[age], startPosition, Quaternion.identity);

		MonsterAttribute monsterSkinTex = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monsterData.species);
		foreach (Renderer currentRenderer in monsterObj.transform.GetComponentsInChildren<Renderer>()) {
			if (currentRenderer.name.Contains("shadow_prefab")) {
				continue;
			}
			currentRenderer.material.SetTexture("_ToonShade", monsterSkinTex.outlineTexture);
			currentRenderer.material.SetTexture("_MainTex", monsterSkinTex.skinTexture);

			Color fogColor = ThemeLocalData.Instance.GetLocalData(themeID).fogColor;
			float luminosity = (0.2126f * fogColor.r + 0.7152f * fogColor.g + 0.0722f * fogColor.b + 1.0f) / 2.0f;
			if (monsterData.species == MonsterSpecies.Aetherius) luminosity = 1.0f;
			if (currentRenderer.material.HasProperty("_Color")) {
				Color currentColor = new Color(luminosity, luminosity, luminosity, currentRenderer.material.GetColor("_Color").a);
				currentColor = HelperClass.AdjustColorBrightness(currentColor);
				if (monsterData.species == MonsterSpecies.Gelata ||
					monsterData.species == MonsterSpecies.Fervidus ||
					monsterData.species == MonsterSpecies.Fumus ||
					monsterData.species == MonsterSpecies.Spiritus) {
					currentColor.a /= 2.0f;
				}
				if (monsterData.species == MonsterSpecies.Electrica ||
					monsterData.species == MonsterSpecies.Ion ||
					monsterData.species == MonsterSpecies.Neon ||
					monsterData.species == MonsterSpecies.Plasma) {
					currentColor.a /= 2.0f;
				}
				if (monsterData.species == MonsterSpecies.Literati) {
					currentColor.a = 0.3f;
				}
				if (monsterData.species == MonsterSpecies.Nova) {
					currentColor.a /= 1.5f;
				}

				currentRenderer.material.SetColor("_Color", currentColor);
			}

			if (currentRenderer.material.HasProperty("_OutlineColor")) {
				Color currentOutline = monsterSkinTex.outlineColor;
				if (monsterData.species == MonsterSpecies.Electrica ||
					monsterData.species == MonsterSpecies.Ion ||
					monsterData.species == MonsterSpecies.Neon ||
					monsterData.species == MonsterSpecies.Plasma) {
					currentOutline.a /= 2.0f;
				}
				if (monsterData.species == MonsterSpecies.Nova) {
					currentOutline.a /= 1.5f;
				}
				currentOutline = HelperClass.AdjustColorBrightness(currentOutline);
				currentRenderer.material.SetColor("_OutlineColor", currentOutline);
			}

			if (monsterData.species == MonsterSpecies.Literati && currentRenderer.material.HasProperty("_Outline")) {
				currentRenderer.material.SetFloat("_Outline", currentRenderer.material.GetFloat("_Outline") * 2.0f);
			}
		}

		HelperClass.AssignMonsterParticle(monsterObj.GetComponent<Monster>());

		Monster monster = monsterObj.GetComponent<Monster>();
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
		// Same unclamped satiety value as in the other overload. The tick loop clamps it to
		// 0..1000 on its first two-minute step.
		if (PlayerLocalData.Instance) {
			monster.satieties = monsterData.satietiesLastEat -
				(int)(((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) -
				monsterData.lastTimeMonsterEat).TotalMinutes) / 2);
		}
		monster.birthDate = monsterData.birthDate;
		monster.status = monsterData.status;
		monster.skillActive = monsterData.skillActive;
		monster.skillSet = monsterData.skillSet;
		monster.likeFood = monsterData.likeFood;
		monster.dislikeFood = monsterData.dislikeFood;
		monster.isOverRideAge = monsterData.isOverRideAge;
		monster.ageOverRide = monsterData.ageOverRide;
		monster.reCalculateStatus();
		Vector3 randomRotate = new Vector3(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
		monsterObj.transform.eulerAngles = randomRotate;

		HelperClass.AssignMonsterParticle(monsterObj.GetComponent<Monster>());

		monsterObj.AddComponent<MonsterFarmControl>();
		monsterObj.SetActive(true);
		return monsterObj;
	}

	public Vector3 randomCreateMonsterPosition() {
		// y is always 0, so every monster is spawned on the ground plane.
		Vector3 randomPos = new Vector3(UnityEngine.Random.Range(-20.0f, 20.0f), 0.0f, UnityEngine.Random.Range(-20.0f, 20.0f));

		// Up to 100 redraws within the ±20 square, rejecting spots closer than 6 on both axes to
		// an existing monster or inside a blocked area (position ± localScale). If every try
		// fails, the last draw is used anyway. The area check runs once per draw, so the very
		// first monster is checked against blocked areas too.
		for (int cekRandomIndex = 0; cekRandomIndex < 100; cekRandomIndex++) {
			bool isSameAsAnyPos = false;
			for (int i = 0; i < monsterInFarm.Count; i++) {
				// The spacing test uses each axis on its own. With a monster at (0, 0, 0), a draw
				// at (5, 0, 7) is accepted because z is 7 apart, but (5, 0, 5) is rejected.
				if (Math.Abs(monsterInFarm[i].transform.position.x - randomPos.x) < 6.0f &&
					Math.Abs(monsterInFarm[i].transform.position.z - randomPos.z) < 6.0f) {
					isSameAsAnyPos = true;
				}
			}
				for (int j = 0; j < FarmReference.Instance.cantPutMonsterArea.Count; j++) {
					// A blocked area reaches localScale to each side of its centre, with open
					// bounds. An area at x = 10 with scale 3 blocks 7 < x < 13, so x = 7 exactly
					// is allowed.
					float xPosMin = FarmReference.Instance.cantPutMonsterArea[j].transform.position.x - FarmReference.Instance.cantPutMonsterArea[j].transform.localScale.x;
					float xPosMax = FarmReference.Instance.cantPutMonsterArea[j].transform.position.x + FarmReference.Instance.cantPutMonsterArea[j].transform.localScale.x;

					float zPosMin = FarmReference.Instance.cantPutMonsterArea[j].transform.position.z - FarmReference.Instance.cantPutMonsterArea[j].transform.localScale.z;
					float zPosMax = FarmReference.Instance.cantPutMonsterArea[j].transform.position.z + FarmReference.Instance.cantPutMonsterArea[j].transform.localScale.z;

					if (randomPos.x > xPosMin && randomPos.x < xPosMax &&
						randomPos.z > zPosMin && randomPos.z < zPosMax) {
						isSameAsAnyPos = true;
					}
				}
			if (isSameAsAnyPos) {
				randomPos = new Vector3(UnityEngine.Random.Range(-20.0f, 20.0f), 0.0f, UnityEngine.Random.Range(-20.0f, 20.0f));
			} else {
				break;
			}
		}
		return randomPos;
	}

	/// <summary>
	/// Moves the focus by one slot and wraps around. With 3 monsters, next from slot 2 goes to 0,
	/// and previous from slot 0 goes to 2.
	/// </summary>
	public void ViewNextMonster(bool isNext) {
		// Makes the feeling bar invisible at once, so a sleeping message about the old monster
		// does not stay on screen.
		foreach (UISprite currentSprite in FarmReference.Instance.feelingUI.GetComponentsInChildren<UISprite>()) {
			currentSprite.color = new Color(0, 0, 0, 0);
		}
		foreach (UILabel currentLabel in FarmReference.Instance.feelingUI.GetComponentsInChildren<UILabel>()) {
			currentLabel.color = new Color(1, 1, 1, 0);
		}

		// The old focus goes back to layer 0 before the index changes, so only one monster stays
		// on RaycastHitLayer.
		monsterInFarm[targetCameraMonster].layer = 0;
		if (isNext) {
			targetCameraMonster++;
			if (targetCameraMonster >= monsterInFarm.Count) {
				targetCameraMonster = 0;
			}
		} else {
			targetCameraMonster--;
			if (targetCameraMonster < 0) {
				targetCameraMonster = monsterInFarm.Count - 1;
			}
			
		}
		
		for (int i = 0; i < monsterInFarm[targetCameraMonster].transform.childCount; i++) {
			if (monsterInFarm[targetCameraMonster].transform.GetChild(i).name.Contains("CamAim")) {
				StartCoroutine(mainCameraScript.SetPosition(monsterInFarm[targetCameraMonster].transform.GetChild(i), true));
				// Unlike in Start, the layer is set here only when a CamAim child is found.
				monsterInFarm[targetCameraMonster].layer = LayerMask.NameToLayer("RaycastHitLayer");
				break;
			}
		}
		// targetMonster and friendFocusMonster are both taken from the new slot. The tick loop
		// notices the new targetMonster on its next frame and restarts its counters.
		targetMonster = monsterInFarm[targetCameraMonster].GetComponent<Monster>();
		PlayerLocalData.Instance.friendFocusMonster = monsterDataInFarm[targetCameraMonster];
		
		//	setup ui everytime
		setSkillUI();

		// A monster that is lying down or starting to lie down gets a sleeping notice.
		if (monsterInFarm[targetCameraMonster].GetComponent<CustomAnimation>().currentPlayingAnimationName == ClipName.Lay ||
			monsterInFarm[targetCameraMonster].GetComponent<CustomAnimation>().currentPlayingAnimationName == ClipName.LayStart) {
			StartCoroutine(showFeelingBar(targetMonster.monsterName + " is Sleeping."));
		}

		// The player's own slot shows an Info button. Friend slots show Battle, with a grey sword
		// when the monster is Inactive.
		if (targetCameraMonster == 0) {
			FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Icon Info";
			FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Info";
		} else {
			if (monsterInFarm[targetCameraMonster].GetComponent<Monster>().status == MonsterStatus.Inactive) {
				FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Sword_gray";
				FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Battle";
			} else {
				FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Sword";
				FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Battle";
			}
		}
		
		// Closes an open info panel and also clears isUIDisplay so the idle countdown can run
		// again.
		if (isShowInfo) {
			isUIDisplay = false;
			TweenPosition.Begin(FarmReference.Instance.infoButton.transform.parent.gameObject, infoButtonSpeedDuration, Vector3.zero).method = UITweener.Method.EaseInOut;
			isShowInfo = false;
		}

		// The lower bottom UI is shown only while the player's own monster is in focus.
		if (targetCameraMonster == 0) {
			NGUITools.SetActiveSelf(lowerBottomUI, true);
		} else {
			NGUITools.SetActiveSelf(lowerBottomUI, false);
		}
	}

	/// <summary>
	/// Jumps straight to a slot and does nothing if that slot is already in focus. monIndex must be
	/// a valid index for both lists, or the List indexer throws ArgumentOutOfRangeException. It
	/// does not toggle lowerBottomUI.
	/// </summary>
	public void ViewMonsterAt(int monIndex) {
		if (monIndex != targetCameraMonster) {
			foreach (UISprite currentSprite in FarmReference.Instance.feelingUI.GetComponentsInChildren<UISprite>()) {
				currentSprite.color = new Color(0, 0, 0, 0);
			}
			foreach (UILabel currentLabel in FarmReference.Instance.feelingUI.GetComponentsInChildren<UILabel>()) {
				currentLabel.color = new Color(1, 1, 1, 0);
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
			PlayerLocalData.Instance.friendFocusMonster = monsterDataInFarm[targetCameraMonster];

			//	setup ui everytime
			setSkillUI();

			if (monsterInFarm[targetCameraMonster].GetComponent<CustomAnimation>().currentPlayingAnimationName == ClipName.Lay ||
				monsterInFarm[targetCameraMonster].GetComponent<CustomAnimation>().currentPlayingAnimationName == ClipName.LayStart) {
				StartCoroutine(showFeelingBar(targetMonster.monsterName + " is Sleeping."));
			}

			if (targetCameraMonster == 0) {
				FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Icon Info";
				FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Info";
			} else {
				if (monsterInFarm[targetCameraMonster].GetComponent<Monster>().status == MonsterStatus.Inactive) {
					FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Sword_gray";
					FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Battle";
				} else {
					FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Sword";
					FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Battle";
				}
			}

			// Unlike ViewNextMonster, this branch leaves isUIDisplay as it was.
			if (isShowInfo) {
				TweenPosition.Begin(FarmReference.Instance.infoButton.transform.parent.gameObject, infoButtonSpeedDuration, Vector3.zero).method = UITweener.Method.EaseInOut;
				isShowInfo = false;
			}
		}
	}

	/// <summary>
	/// Passes the slot index so the tap handler knows which farm slot it belongs to.
	/// </summary>
	public void PlayWithCurrentMonster() {
		monsterInFarm[targetCameraMonster].GetComponent<MonsterFarmControl>().tapMonster(targetCameraMonster);
	}

	/// <summary>
	/// The timer state lives only in this coroutine. Any touch resets the countdown and, if the UI
	/// was hidden, brings it back. The countdown runs only while no panel or view mode is open, and
	/// once it goes below zero the UI is hidden a single time until the next touch.
	/// </summary>
	IEnumerator CheckHideUI() {
		bool isHideUI = false;
		float hideTime = hideUITime;
		while (true) {
			if (CustomTouchHandle.IsTouchScreen) {
				if (isHideUI) {
					isHideUI = false;
					StartCoroutine(HideUI(false));
				}
				hideTime = hideUITime;
			}

			// The countdown only decreases while above zero, so the last frame's step takes it
			// negative. With hideUITime at 5, the UI hides after about 5 idle seconds.
			if (hideTime < 0.0f && !isHideUI) {
				isHideUI = true;
				StartCoroutine(HideUI(true));
			}

			if (hideTime > 0.0f && !isShowInfo && !isUIDisplay && !isShowViewMonster) {
				hideTime -= Time.deltaTime;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Hiding slides the top and bottom bars 800 units off screen and the arrow buttons out to
	/// ±840. Showing restores the bars to the origin and the arrows to ±440, and first resets the
	/// info button to match the focused slot.
	/// </summary>
	IEnumerator HideUI(bool isHide) {
		if (isHide) {
			TweenPosition.Begin(FarmReference.Instance.topUI, hideUIDurationSpeed, new Vector3(0, 800, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin(FarmReference.Instance.bottomUI, hideUIDurationSpeed, new Vector3(0, -800, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin(FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3(840, 0, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin(FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3(-840, 0, 0)).method = UITweener.Method.EaseInOut;
		} else {
			FarmReference.Instance.infoButton.GetComponent<InfoButtonClick>().isShowPosition = false;
			if (targetCameraMonster == 0) {
				FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Icon Info";
				FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Info";
			} else {
				if (monsterInFarm[targetCameraMonster].GetComponent<Monster>().status == MonsterStatus.Inactive) {
					FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Sword_gray";
					FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Battle";
				} else {
					FarmReference.Instance.infoButton.GetComponentInChildren<UISprite>().spriteName = "Sword";
					FarmReference.Instance.infoButton.GetComponentInChildren<UILabel>().text = "Battle";
				}
			}
			TweenPosition.Begin(FarmReference.Instance.topUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin(FarmReference.Instance.bottomUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin(FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3(440, 0, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin(FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3(-440, 0, 0)).method = UITweener.Method.EaseInOut;
		}
		yield return null;
	}

	/// <summary>
	/// Refreshes every visible label from targetMonster each frame. The exit test comes down to the
	/// status not being Connected, and once it breaks this loop does not start again.
	/// </summary>
	IEnumerator UpdateLabelInfo() {
		while (true) {
			if (uLink.Network.status == uLink.NetworkStatus.Disconnected || uLink.Network.status != uLink.NetworkStatus.Connected) {
				break;
			}

			// An age override decides the header text. An age outside 0 to 2 leaves the previous
			// text in place.
			if (targetMonster.isOverRideAge) {
				switch (targetMonster.ageOverRide) {
					case 0:
						FarmReference.Instance.ageHeadLabel.text = "Baby";
						break;
					case 1:
						FarmReference.Instance.ageHeadLabel.text = "Juvenile";
						break;
					case 2:
						FarmReference.Instance.ageHeadLabel.text = "Adult";
						break;
				}
			} else {
				switch (targetMonster.age) {
					case 0:
						FarmReference.Instance.ageHeadLabel.text = "Baby";
						break;
					case 1:
						FarmReference.Instance.ageHeadLabel.text = "Juvenile";
						break;
					case 2:
						FarmReference.Instance.ageHeadLabel.text = "Adult";
						break;
				}
			}
			

			if (PlayerLocalData.Instance) {
				// Zero and one day use the singular form, so 0 gives "0 day-old" and 5 gives "5
				// days-old". The n0 format adds group separators, for example 12345 becomes
				// "12,345" in an English culture.
				int totalDays = (DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - (DateTime)targetMonster.birthDate).Days;
				if (totalDays <= 1) {
					FarmReference.Instance.ageLabel.text = String.Format("{0:n0}", totalDays) + " day-old";
				} else {
					FarmReference.Instance.ageLabel.text = String.Format("{0:n0}", totalDays) + " days-old";
				}
				// Silver and gold always come from the player's own data, even while a friend's
				// monster is in focus.
				FarmReference.Instance.moneyLabel.text = String.Format("{0:n0}", PlayerLocalData.Instance.data.silver);
				FarmReference.Instance.coinLabel.text = String.Format("{0:n0}", PlayerLocalData.Instance.data.gold);
			}

			FarmReference.Instance.monsterNameLabel.text = targetMonster.monsterName;
			FarmReference.Instance.genusLabel.text = targetMonster.genus + " " + targetMonster.species.ToString().ToLower();
			
			FarmReference.Instance.raritySprite.spriteName = "Icon " + targetMonster.rarity;
			FarmReference.Instance.raritySprite.MakePixelPerfect();

			// A true sex value shows the male sprite, and false shows the female one.
			NGUITools.SetActiveSelf(FarmReference.Instance.sexSpriteMale, targetMonster.sex);
			NGUITools.SetActiveSelf(FarmReference.Instance.sexSpriteFemale, !targetMonster.sex);

			FarmReference.Instance.levelLabel.text = targetMonster.level.ToString();
			FarmReference.Instance.strengthLabel.text = targetMonster.strength.ToString();
			FarmReference.Instance.defenseLabel.text = targetMonster.defense.ToString();
			FarmReference.Instance.magicLabel.text = targetMonster.magic.ToString();
			FarmReference.Instance.immunityLabel.text = targetMonster.immunity.ToString();
			FarmReference.Instance.speedLabel.text = targetMonster.speed.ToString();
			FarmReference.Instance.accuracyLabel.text = targetMonster.accuracy.ToString();
			FarmReference.Instance.evasionLabel.text = targetMonster.evasion.ToString();
			FarmReference.Instance.skillLabel.text = targetMonster.skill.ToString();

			FarmReference.Instance.statusLabel.text = targetMonster.status.ToString();
			FarmReference.Instance.birthdateLabel.text = targetMonster.birthDate.ToShortDateString();
			FarmReference.Instance.likedFoodLabel.text = targetMonster.likeFood.ToString();
			FarmReference.Instance.dislikedFoodLabel.text = targetMonster.dislikeFood.ToString();

			// Hearts and skills are rebuilt every frame along with the labels.
			SetHeartUI();
			setSkillUI();
			yield return null;
		}
	}

	/// <summary>
	/// Ten hearts, each showing empty, half or full. Heart k (k ≥ 1) turns half above 100k and full
	/// above 100k + 50, while the first heart turns half above 10 and full above 50. Friendship 275
	/// fills hearts 0 to 2, friendship 120 gives heart 0 full and heart 1 half, and 1000 fills all
	/// ten. heartGroup needs at least ten children with a UISprite.
	/// </summary>
	public void SetHeartUI() {
		// clear all heart sprite
		foreach (UISprite currentSprite in FarmReference.Instance.heartGroup.GetComponentsInChildren<UISprite>()) {
			currentSprite.spriteName = "Heart";
		}

		//	calculate
		if (targetMonster.friendship > 10)
			FarmReference.Instance.heartGroup.transform.GetChild(0).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 50)
			FarmReference.Instance.heartGroup.transform.GetChild(0).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 100)
			FarmReference.Instance.heartGroup.transform.GetChild(1).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 150)
			FarmReference.Instance.heartGroup.transform.GetChild(1).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 200)
			FarmReference.Instance.heartGroup.transform.GetChild(2).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 250)
			FarmReference.Instance.heartGroup.transform.GetChild(2).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 300)
			FarmReference.Instance.heartGroup.transform.GetChild(3).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 350)
			FarmReference.Instance.heartGroup.transform.GetChild(3).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 400)
			FarmReference.Instance.heartGroup.transform.GetChild(4).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 450)
			FarmReference.Instance.heartGroup.transform.GetChild(4).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 500)
			FarmReference.Instance.heartGroup.transform.GetChild(5).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 550)
			FarmReference.Instance.heartGroup.transform.GetChild(5).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 600)
			FarmReference.Instance.heartGroup.transform.GetChild(6).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 650)
			FarmReference.Instance.heartGroup.transform.GetChild(6).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 700)
			FarmReference.Instance.heartGroup.transform.GetChild(7).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 750)
			FarmReference.Instance.heartGroup.transform.GetChild(7).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 800)
			FarmReference.Instance.heartGroup.transform.GetChild(8).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 850)
			FarmReference.Instance.heartGroup.transform.GetChild(8).GetComponent<UISprite>().spriteName = "Heart F";

		if (targetMonster.friendship > 900)
			FarmReference.Instance.heartGroup.transform.GetChild(9).GetComponent<UISprite>().spriteName = "Heart H";
		if (targetMonster.friendship > 950)
			FarmReference.Instance.heartGroup.transform.GetChild(9).GetComponent<UISprite>().spriteName = "Heart F";
	}

	/// <summary>
	/// Child i of skillGroup stands for skill i, and its Background sprite is named after
	/// (MonsterSkill)i. Active skills are tappable. An equipped skill, one whose index appears in
	/// skillSet, is drawn at full alpha with its Selected marker shown. An active but unequipped
	/// skill is drawn at half alpha with the marker hidden. skillGroup needs at least
	/// skillActive.Length children.
	/// </summary>
	public void setSkillUI() {
		for (int i = 0; i < targetMonster.skillActive.Length; i++) {
			if (targetMonster.skillActive[i]) {
				FarmReference.Instance.skillGroup.GetChild(i).collider.enabled = true;
				for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild(i).childCount; j++) {
					if (FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).name.Contains("Background")) {
						FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).GetComponent<UISprite>().spriteName = ((MonsterSkill)i).ToString();
					}
				}

				bool foundSkill = false;
				for (int j = 0; j < targetMonster.skillSet.Length; j++) {
					if (targetMonster.skillSet[j] == i) {
						foundSkill = true;
						break;
					}
				}

				if (foundSkill) {
					for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild(i).childCount; j++) {
						if (FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).name.Contains("Background")) {
							FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
						}
						if (FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).name.Contains("Selected")) {
							NGUITools.SetActiveSelf(FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).gameObject, true);
						}
					}
				} else {
					for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild(i).childCount; j++) {
						if (FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).name.Contains("Background")) {
							FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).GetComponent<UISprite>().color = new Color(1, 1, 1, 0.5f);
						}
						if (FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).name.Contains("Selected")) {
							NGUITools.SetActiveSelf(FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).gameObject, false);
						}
					}
				}
			} else {
				// An inactive skill loses its collider and shows icon_empty at full alpha. Its
				// Selected marker is left as it was.
				FarmReference.Instance.skillGroup.GetChild(i).collider.enabled = false;
				for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild(i).childCount; j++) {
					if (FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).name.Contains("Background")) {
						FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).GetComponent<UISprite>().spriteName = "icon_empty";
						FarmReference.Instance.skillGroup.GetChild(i).GetChild(j).GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows a fully black wall, waits one frame, fades it to transparent over 0.5 s, and then
	/// deactivates it so it no longer covers the screen.
	/// </summary>
	IEnumerator FadeStartScene() {
		FarmReference.Instance.fadeWallSprite.SetActive(true);
		FarmReference.Instance.fadeWallSprite.GetComponent<UISprite>().color = new Color(0, 0, 0, 1);
		yield return null;
		TweenColor.Begin(FarmReference.Instance.fadeWallSprite, 0.5f, new Color(0, 0, 0, 0));
		yield return new WaitForSeconds(0.5f);
		FarmReference.Instance.fadeWallSprite.SetActive(false);
	}

	public void reCalculateMonsterStatus() {
		// Reads each farm slot's own data from monsterDataInFarm; slot 0 is refreshed from the
		// player's chosen monster first.
		monsterDataInFarm[0] = playerData.monster[PlayerLocalData.Instance.playerMonIndex];
		// monsterDataList is the same list object as monsterDataInFarm, not a copy.
		List<MonsterData> monsterDataList = monsterDataInFarm;

		for (int i = 0; i < monsterInFarm.Count; i++) {
			Monster monster = monsterInFarm[i].GetComponent<Monster>();

			monster.monsterName = monsterDataList[i].monsterName;
			monster.genus = monsterDataList[i].genus;
			monster.species = monsterDataList[i].species;
			monster.sex = monsterDataList[i].sex;
			monster.strengthTraining = monsterDataList[i].strengthTraining;
			monster.magicTraining = monsterDataList[i].magicTraining;
			monster.defenseTraining = monsterDataList[i].defenseTraining;
			monster.immunityTraining = monsterDataList[i].immunityTraining;
			monster.speedTraining = monsterDataList[i].speedTraining;
			monster.accuracyTraining = monsterDataList[i].accuracyTraining;
			monster.evasionTraining = monsterDataList[i].evasionTraining;
			monster.skillTraining = monsterDataList[i].skillTraining;
			monster.happiness = monsterDataList[i].happiness;
			monster.health = monsterDataList[i].health;
			monster.friendship = monsterDataList[i].friendship;
			monster.stamina = monsterDataList[i].stamina;
			if (PlayerLocalData.Instance) {
				// Here the satiety value is clamped to 0..1000, unlike the unclamped value at
				// creation.
				monster.satieties = Mathf.Clamp(monsterDataList[i].satietiesLastEat -
					(int)(((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) -
					monsterDataList[i].lastTimeMonsterEat).TotalMinutes) / 2), 0, 1000);
			}
			monster.birthDate = monsterDataList[i].birthDate;
			monster.status = monsterDataList[i].status;
			monster.skillActive = monsterDataList[i].skillActive;
			monster.skillSet = monsterDataList[i].skillSet;
			monster.isOverRideAge = monsterDataList[i].isOverRideAge;
			monster.ageOverRide = monsterDataList[i].ageOverRide;
			monster.likeFood = monsterDataList[i].likeFood;
			monster.dislikeFood = monsterDataList[i].dislikeFood;
			monster.reCalculateStatus();
		}

		// The tick loop sees this flag on its next frame and reruns the catch-up for the focused
		// monster.
		isReCalculateStatus = true;
	}

	/// <summary>
	/// Single-slot version of the refresh above, with the same per-slot data. Setting the flag
	/// makes the tick loop restart its counters.
	/// </summary>
	public void reCalculateMonsterStatus(int reCalculateIndex) {
		// Slot 0 is refreshed from the player's data even when another index is recalculated.
		monsterDataInFarm[0] = playerData.monster[PlayerLocalData.Instance.playerMonIndex];
		List<MonsterData> monsterDataList = monsterDataInFarm;

		Monster monster = monsterInFarm[reCalculateIndex].GetComponent<Monster>();

		monster.monsterName = monsterDataList[reCalculateIndex].monsterName;
		monster.genus = monsterDataList[reCalculateIndex].genus;
		monster.species = monsterDataList[reCalculateIndex].species;
		monster.sex = monsterDataList[reCalculateIndex].sex;
		monster.strengthTraining = monsterDataList[reCalculateIndex].strengthTraining;
		monster.magicTraining = monsterDataList[reCalculateIndex].magicTraining;
		monster.defenseTraining = monsterDataList[reCalculateIndex].defenseTraining;
		monster.immunityTraining = monsterDataList[reCalculateIndex].immunityTraining;
		monster.speedTraining = monsterDataList[reCalculateIndex].speedTraining;
		monster.accuracyTraining = monsterDataList[reCalculateIndex].accuracyTraining;
		monster.evasionTraining = monsterDataList[reCalculateIndex].evasionTraining;
		monster.skillTraining = monsterDataList[reCalculateIndex].skillTraining;
		monster.happiness = monsterDataList[reCalculateIndex].happiness;
		monster.health = monsterDataList[reCalculateIndex].health;
		monster.friendship = monsterDataList[reCalculateIndex].friendship;
		monster.stamina = monsterDataList[reCalculateIndex].stamina;
		if (PlayerLocalData.Instance) {
			monster.satieties = Mathf.Clamp(monsterDataList[reCalculateIndex].satietiesLastEat -
				(int)(((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) -
				monsterDataList[reCalculateIndex].lastTimeMonsterEat).TotalMinutes) / 2), 0, 1000);
		}
		monster.birthDate = monsterDataList[reCalculateIndex].birthDate;
		monster.status = monsterDataList[reCalculateIndex].status;
		monster.skillActive = monsterDataList[reCalculateIndex].skillActive;
		monster.skillSet = monsterDataList[reCalculateIndex].skillSet;
		monster.isOverRideAge = monsterDataList[reCalculateIndex].isOverRideAge;
		monster.ageOverRide = monsterDataList[reCalculateIndex].ageOverRide;
		monster.likeFood = monsterDataList[reCalculateIndex].likeFood;
		monster.dislikeFood = monsterDataList[reCalculateIndex].dislikeFood;
		monster.reCalculateStatus();

		isReCalculateStatus = true;
	}

	/// <summary>
	/// Each counter records how many whole intervals have already been applied since the last
	/// reset. A counter takes at most one step per frame, so a long frame catches up over the next
	/// few frames. At 250 s, for example, satiety has two steps due and takes them on two frames.
	/// All changes go to the Monster component only and never to MonsterData.
	/// </summary>
	public IEnumerator CheckAndUpdateMonsterStatusClient() {
		// Counters run against the monster snapshotted here. They reset when the focus moves to
		// another monster, or when a recalculation sets isReCalculateStatus. Moving back to a
		// monster already calculated ticks it on without a second catch-up.
		Monster targetMonsterTemp = targetMonster;
		// Catches the first focused monster up to the server clock before counting starts.
		UpdateMonsterStatusClientBeforeCountTime();
		float totalTickTime = 0.0f;

		//	every 15 sec ++stamina
		int fifteenSec = 0;

		//	every 2 min --satieties
		int twoMin = 0;

		//	every 10 min --happiness
		int tenMin = 0;

		//	every 5 hr if satieties = 0 --health
		int fiveHour = 0;

		//	every 1 hr if satieties > 500 and stamina > 500 ++hp
		int oneHour = 0;

		//	every 1 week --friendship
		int oneWeek = 0;

		targetMonsterTemp.isAlreadyCalculateDataInClient = true;
		while (true) {
			// A pending recalculation always resets, whatever the focus; a monster already
			// calculated is not caught up again.
			if (targetMonsterTemp != targetMonster || isReCalculateStatus) {
				targetMonsterTemp = targetMonster;

				if (!targetMonsterTemp.isAlreadyCalculateDataInClient || isReCalculateStatus) {
					UpdateMonsterStatusClientBeforeCountTime();
				}
				totalTickTime = 0.0f;
				fifteenSec = 0;
				twoMin = 0;
				tenMin = 0;
				fiveHour = 0;
				oneHour = 0;
				oneWeek = 0;

				targetMonsterTemp.isAlreadyCalculateDataInClient = true;
				isReCalculateStatus = false;
			}

			totalTickTime += Time.deltaTime;

			// Happiness starts dropping only after the first hour, then by one every 600 s, and
			// never below 100. At 4800 s, (4800 - 3600) / 600 = 2 steps.
			if (totalTickTime > 3600.0f && targetMonsterTemp.happiness > 100) {
				if (tenMin < (int)((totalTickTime - 3600.0f) / 600.0f)) {
					tenMin++;
					targetMonsterTemp.happiness = Mathf.Clamp(targetMonsterTemp.happiness - 1, 100, 1000);
				}
			}

			if (twoMin < (int)(totalTickTime / 120.0f)) {
				targetMonsterTemp.satieties = Mathf.Clamp(targetMonsterTemp.satieties - 1, 0, 1000);
				twoMin++;
			}

			// Stamina rises by one every 15 s, up to 1000.
			if (fifteenSec < (int)(totalTickTime / 15.0f)) {
				//	1 min = 4
				targetMonsterTemp.stamina = Mathf.Clamp(targetMonsterTemp.stamina + 1, 0, 1000);
				fifteenSec++;
			}

			// This counter is based on total tick time, not on the time since satiety reached
			// zero. If satiety reaches zero at 20,000 s, one point of health is lost straight
			// away.
			if (targetMonsterTemp.satieties <= 0) {
				//	1 day = 4.8
				if (fiveHour < (int)(totalTickTime / 18000.0f)) {
					targetMonsterTemp.health = Mathf.Clamp(targetMonsterTemp.health - 1, 0, 1000);
					fiveHour++;
				}
			}

			// The same catch-up applies to the hourly health gain once both thresholds are met.
			if (targetMonsterTemp.satieties > 500 && targetMonsterTemp.stamina > 500) {
				//	1 day = 24
				if (oneHour < (int)(totalTickTime / 3600.0f)) {
					targetMonsterTemp.health = Mathf.Clamp(targetMonsterTemp.health + 1, 0, 1000);
					oneHour++;
				}
			}

			if (oneWeek < (int)(totalTickTime / 604800.0f)) {
				//	"1 week = -10"
				targetMonsterTemp.friendship = Mathf.Clamp(targetMonsterTemp.friendship - 10, 0, 1000);
				oneWeek++;
			}
			// Falling below 100 health marks the monster Exhausted. Nothing in this loop restores
			// the status.
			if (targetMonsterTemp.health < 100) {
				targetMonsterTemp.status = MonsterStatus.Exhausted;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Works out how the focused monster changed since lastTimeInteractWithMonster on the server
	/// clock. It reads monsterDataInFarm[targetCameraMonster] but writes to targetMonster, so the
	/// two must point at the same slot, as the view methods keep them. Every stat starts again from
	/// the stored data, so running it twice does not add the changes twice.
	/// </summary>
	public void UpdateMonsterStatusClientBeforeCountTime() {
		//	"every 10 min lose 1"

		//	"every 2 min = -1 satieties"
		//	"every 1 day = -720 satieties"

		//	"if satieties > 500 and stamina > 500 than every 1 hr = +1 hp"
		MonsterData monsterData = monsterDataInFarm[targetCameraMonster];
		Monster monster = targetMonster;
		double totalSecSinceLastTimePlay = (DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.lastTimeInteractWithMonster).TotalSeconds;

		double totalSecForStamina = 0;
		if (monsterData.stamina < 500) {
			// The seconds stamina needs to climb to 500 at one point per 15 s. Stamina 300 gives
			// (500 - 300) × 15 = 3000 s.
			totalSecForStamina = (Mathf.Clamp(500 - monsterData.stamina, 0, 1000)) * 15;
		}

		// Despite its name this holds minutes/2, i.e. satiety points lost between the last
		// meal and the last interaction, not seconds.
		double totalSecDiffWhenEat = (int)(((monsterData.lastTimeInteractWithMonster - monsterData.lastTimeMonsterEat).TotalMinutes) / 2);
		int eatReduceSatieties = 0;
		// The satiety left when the user last interacted. A meal 600 minutes earlier at 900
		// satiety leaves 900 - 300 = 600. If it had already run out, the value stays 0.
		if (totalSecDiffWhenEat < monsterData.satietiesLastEat) {
			eatReduceSatieties = Mathf.Clamp(monsterData.satietiesLastEat - (int)totalSecDiffWhenEat, 0, 1000);
		}

		double totalSecForHpWhenNotEat = 0;
		if (eatReduceSatieties > 500) {
			// Seconds spent with satiety above 500 at 120 per point. Together with the stamina
			// threshold this gives the window in which hp rises one point per hour.
			totalSecForHpWhenNotEat = Mathf.Clamp(eatReduceSatieties - 500, 0, 1000) * 120;
		}

		monster.health = monsterData.health;
		// Health rises one point per hour for the time when stamina was already at 500 or more and
		// satiety was still above 500. With stamina 300, satiety 600 and 10,000 s elapsed: the
		// window of 12,000 s is capped to 10,000, 3000 is subtracted, and 7000 / 3600 gives +1.
		if (totalSecForStamina <= totalSecSinceLastTimePlay) {
			if (totalSecForHpWhenNotEat > totalSecSinceLastTimePlay) {
				totalSecForHpWhenNotEat = totalSecSinceLastTimePlay;
			}

			double totalSecHpInc = 0.0f;
			if (totalSecForHpWhenNotEat > totalSecForStamina) {
				totalSecHpInc = totalSecForHpWhenNotEat - totalSecForStamina;
			}

			monster.health = Mathf.Clamp((int)monsterData.health + (int)(totalSecHpInc / 3600), 0, 1000);
		}

		// The variable is reused for the seconds until satiety reaches zero at 120 s per point.
		// 600 points last 72,000 s.
		totalSecForHpWhenNotEat = 0;
		if (eatReduceSatieties > 0) {
			totalSecForHpWhenNotEat = eatReduceSatieties * 120;
		}

		double totalSecHpDec = 0.0f;
		// Only time past that zero point counts as starving. With 0 satiety left, every elapsed
		// second counts.
		if (totalSecSinceLastTimePlay > totalSecForHpWhenNotEat) {
			totalSecHpDec = totalSecSinceLastTimePlay - totalSecForHpWhenNotEat;
		}

		// The starvation loss at one point per 18,000 s is applied on top of any hp gain above.
		monster.health = Mathf.Clamp((int)monster.health - (int)(totalSecHpDec / 18000), 0, 1000);

		//	every 10 min
		if (totalSecSinceLastTimePlay > 3600) {
			double totalLeftTime = totalSecSinceLastTimePlay - 3600;
			if (monsterData.happiness > 100) {
				monster.happiness = Mathf.Clamp((int)monsterData.happiness - ((int)(totalLeftTime / 600)), 100, 1000);
			}
			
		}

		//	every 15 sec
		monster.stamina = Mathf.Clamp((int)(monsterData.stamina + (totalSecSinceLastTimePlay / 15)), 0, 1000);

		//	every 1 day
		if (totalSecSinceLastTimePlay > 604800) {
			double totalLeftTime = totalSecSinceLastTimePlay - 604800;
			monster.friendship = Mathf.Clamp((int)monsterData.friendship - ((int)(totalLeftTime / 86400) * 10), 0, 1000);
		}

		// Satiety is taken from the meal time and not from the interaction time, clamped to
		// 0..1000.
		if (PlayerLocalData.Instance) {
			monster.satieties = Mathf.Clamp(monsterData.satietiesLastEat -
				(int)(((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) -
				monsterData.lastTimeMonsterEat).TotalMinutes) / 2), 0, 1000);
		}
		// This check reads the stored health, not the caught-up value computed above.
		if (monsterData.health < 100) {
			monster.status = MonsterStatus.Exhausted;
		}
	}

	/// <summary>
	/// Shows nothing while an info panel or other UI is open. The bar fades in over 0.5 s and stays
	/// 5 s from the start of the fade. It fades out only if both colours still exactly match the
	/// shown values, so a view change that has already cleared them is left alone.
	/// </summary>
	public IEnumerator showFeelingBar(string showText) {
		if (!isUIDisplay && !isShowInfo) {
			TweenColor.Begin(FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite>().gameObject, 0.5f, new Color(0, 0, 0, 0.4f));
			TweenColor.Begin(FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel>().gameObject, 0.5f, new Color(1, 1, 1, 1));
			FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel>().text = showText;
			yield return new WaitForSeconds(5f);
			if (FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite>().color == new Color(0, 0, 0, 0.4f)) {
				TweenColor.Begin(FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite>().gameObject, 0.5f, new Color(0, 0, 0, 0.0f));
			}

			if (FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel>().color == new Color(1, 1, 1, 1)) {
				TweenColor.Begin(FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel>().gameObject, 0.5f, new Color(1, 1, 1, 0.0f));
			}
		}
	}

	/// <summary>
	/// The screen wall is switched on and back off within the same call, so it ends inactive. The
	/// warning panel is placed at z = -100.
	/// </summary>
	public void showWarningUI(string value) {
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.warningUI, true);
		FarmReference.Instance.warningLabel.text = value;
		FarmReference.Instance.warningUI.transform.localPosition = new Vector3(0, 0, -100);
		FarmReference.Instance.allScreenWall.SetActive(false);
	}

	/// <summary>
	/// The wall and the loading panel stay up while FriendBattle loads asynchronously. The battle
	/// flags set in Start are already in PlayerLocalData.
	/// </summary>
	public void LoadBattleScene() {
		FarmReference.Instance.allScreenWall.SetActive(true);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
		Application.LoadLevelAsync("FriendBattle");
	}

	/// <summary>
	/// The name arrives later through CallbackUserName. The fade and music start only for the call
	/// from Start, not on resume.
	/// </summary>
	public void setFBUserName(bool isFromStartScene) {
		FB.API("/me?field=name", Facebook.HttpMethod.GET, CallbackUserName);
		if (isFromStartScene) {
			StartCoroutine(FadeStartScene());
			StartCoroutine(StartPlayMusic());
		}
	}

	/// <summary>
	/// A reply that is not a JSON object leaves the label as it is. An object without a "name" key
	/// makes the Dictionary indexer throw KeyNotFoundException.
	/// </summary>
	void CallbackUserName(FBResult result) {
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		if (dict != null) {
			FarmReference.Instance.playerNameLabel.text = dict["name"].ToString();
		}
	}

	/// <summary>
	/// The silver sound always plays, and cash payments add the gold sound. PlayOneShot lets the
	/// two overlap.
	/// </summary>
	public void payMoneyPlaySound(bool isCash) {
		FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.loseSilver);
		if (isCash) {
			FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.loseGold);
		}
	}

	public void gotMoneyPlaySound() {
		FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.gotSilverAndGold);
	}

	/// <summary>
	/// Moves the top bar to y = 100 and shifts each active panel by a fixed amount from where it is
	/// now. Panels that are inactive do not move. The button's collider is turned off until
	/// OnClickHideHideUI, and the back button appears after the 0.5 s tween finishes.
	/// </summary>
	public void OnClickShowHideUI() {
		isShowViewMonster = true;
		FarmReference.Instance.showHideUIButton.GetComponent<BoxCollider>().enabled = false;
		TweenPosition.Begin(FarmReference.Instance.topUI, 0.5f, new Vector3(0, 100, 0));
		if (FarmReference.Instance.bottomUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.bottomUI.transform.localPosition;
			targetPos.y -= 800.0f;
			TweenPosition.Begin(FarmReference.Instance.bottomUI, 0.5f, targetPos);
		}
		if (FarmReference.Instance.optionUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.optionUI.transform.localPosition;
			targetPos.y -= 800.0f;
			TweenPosition.Begin(FarmReference.Instance.optionUI, 0.5f, targetPos);
		}
		if (FarmReference.Instance.previousButtonUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.previousButtonUI.transform.localPosition;
			targetPos.x -= 500.0f;
			TweenPosition.Begin(FarmReference.Instance.previousButtonUI, 0.5f, targetPos);
		}
		if (FarmReference.Instance.nextButtonUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.nextButtonUI.transform.localPosition;
			targetPos.x += 500.0f;
			TweenPosition.Begin(FarmReference.Instance.nextButtonUI, 0.5f, targetPos);
		}
		StartCoroutine(ShowBackToNormalFocusUI());
	}

	/// <summary>
	/// Applies the opposite offsets. Positions come back only if each panel's active state is the
	/// same as when OnClickShowHideUI ran.
	/// </summary>
	public void OnClickHideHideUI() {
		isShowViewMonster = false;
		NGUITools.SetActiveSelf(FarmReference.Instance.backtoNormalFocusUI, false);
		FarmReference.Instance.showHideUIButton.GetComponent<BoxCollider>().enabled = true;
		TweenPosition.Begin(FarmReference.Instance.topUI, 0.5f, new Vector3(0, 0, 0));
		if (FarmReference.Instance.bottomUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.bottomUI.transform.localPosition;
			targetPos.y += 800.0f;
			TweenPosition.Begin(FarmReference.Instance.bottomUI, 0.5f, targetPos);
		}
		if (FarmReference.Instance.optionUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.optionUI.transform.localPosition;
			targetPos.y += 800.0f;
			TweenPosition.Begin(FarmReference.Instance.optionUI, 0.5f, targetPos);
		}
		if (FarmReference.Instance.previousButtonUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.previousButtonUI.transform.localPosition;
			targetPos.x += 500.0f;
			TweenPosition.Begin(FarmReference.Instance.previousButtonUI, 0.5f, targetPos);
		}
		if (FarmReference.Instance.nextButtonUI.activeSelf) {
			Vector3 targetPos = FarmReference.Instance.nextButtonUI.transform.localPosition;
			targetPos.x -= 500.0f;
			TweenPosition.Begin(FarmReference.Instance.nextButtonUI, 0.5f, targetPos);
		}
	}

	/// <summary>
	/// The 0.5 s wait matches the slide tween, so the back button appears only after the panels
	/// have left.
	/// </summary>
	IEnumerator ShowBackToNormalFocusUI() {
		yield return new WaitForSeconds(0.5f);
		NGUITools.SetActiveSelf(FarmReference.Instance.backtoNormalFocusUI, true);
	}

	public void ClearSkillsetballoon() {
		NGUITools.SetActiveSelf(FarmReference.Instance.skillBalloon, false);
	}

	/// <summary>
	/// Waits while another popup is visible, so popups started one after another show one at a
	/// time. Achievement number 3 uses sprite "achievement3", and rewards containing "golds" also
	/// play the coin sound. The panel closes after 2 s.
	/// </summary>
	public IEnumerator PopupAchievement(string achievementName, string rewards, int achievementNumber) {
		while (FarmReference.Instance.achievementPopupPanel.activeSelf) {
			yield return null;
		}
		NGUITools.SetActiveSelf(FarmReference.Instance.achievementPopupPanel, true);
		FarmReference.Instance.achievementPopupTitle.text = achievementName;
		FarmReference.Instance.achievementPopupReward.text = rewards;
		FarmReference.Instance.achievementPopupSprite.spriteName = ("achievement" + achievementNumber);
		if (rewards.Contains("golds")) {
			gotMoneyPlaySound();
		}
		yield return new WaitForSeconds(2.0f);
		NGUITools.SetActiveSelf(FarmReference.Instance.achievementPopupPanel, false);
	}

	/// <summary>
	/// Only the option and support panels are handled, and only one side acts. If hideUI is one of
	/// them it is hidden, otherwise showUI is shown. For example, ShowOtherUI(optionUI, supportUI)
	/// hides optionUI and leaves supportUI hidden.
	/// </summary>
	public void ShowOtherUI(GameObject hideUI, GameObject showUI) {
		if (hideUI == FarmReference.Instance.optionUI || showUI == FarmReference.Instance.optionUI) {
			if (hideUI == FarmReference.Instance.optionUI) {
				NGUITools.SetActiveSelf(hideUI, false);
			} else {
				NGUITools.SetActiveSelf(showUI, true);
			}
		} else if (hideUI == FarmReference.Instance.supportUI || showUI == FarmReference.Instance.supportUI) {
			if (hideUI == FarmReference.Instance.supportUI) {
				NGUITools.SetActiveSelf(hideUI, false);
			} else {
				NGUITools.SetActiveSelf(showUI, true);
			}
		}
	}

	/// <summary>
	/// Unity reports the Android back button as Escape, so pressing it in this scene quits the
	/// whole application.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
