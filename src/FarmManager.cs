/*
 * Runs the farm scene. It builds one GameObject for each monster in the player's saved data,
 * points the camera at one of them, and keeps the status labels, the auto-hiding HUD and the
 * sliding menu panels in step with that monster. Start applies the current theme and spawns the
 * monsters through SetupMonster. It then launches coroutines that refresh labels, auto-hide the
 * HUD and tick the viewed monster's stats each frame; the label and status coroutines read
 * targetMonster and targetCameraMonster. monsterInFarm is kept in the same order as
 * playerData.monster. Panel changes go through ShowOtherUI, which raises allScreenWall while its
 * tweens run and sets isUIDisplay, a flag that pauses the HUD timer.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Gamemistry.uGameDB;
using System.Linq;

using P31;
using P31.RestKit;

public class FarmManager : MonoBehaviour
{

	//the facebook url we want to load from.
	public string fbCanvasUrl = "https://apps.facebook.com/YOUR_FACEBOOK_APP_ID/";
	//the url for our score.
	public string scoreUrl = "http://www.studio.example/monstericon/";

	//the FarmManager instance.
	public static FarmManager Instance;

	//the main camera of this scene.
	public Camera mainCamera;

	//the camera script of the main camera. (for easy access)
	public CameraScript mainCameraScript { get; set; }

	//the current monster index that currently being looked at.
	public int targetCameraMonster { get; set; }

	//the target monster that currently being looked at.
	public Monster targetMonster { get; set; }

	//a boolean for checking if the camera is moving.
	public bool isCameraMoving { get; set; }

	//a boolean for checking if the info ui is currently shown to the player.
	public bool isShowInfo;
	//the hide duration of a ui.
	public float hideUITime;
	//the speed that used for hiding a stored ui.
	public float hideUIDurationSpeed;
	//a boolean for checking if the ui from other frame(not the stored ui) in the scene is shown or not.
	public bool isUIDisplay;

	//a boolean for checking if at least 1 monster is now playing emotion (such as eating food and drink potion).
	public bool isActingEmotionMonster;

	//a memory boolean for checking if we just re-calculate our monster's status or not (this will toggle to false after the client status counter restarts).
	//we use this for ensuring that the monster's status will not re-calculate twice.
	public bool isReCalculateStatus;

	//a boolean for checking if we currently show the camera ui or not.
	public bool isShowViewMonster;

	//the particle effect for our monster that uses starry potion (training effect of 24 hours or less).
	public GameObject starryPotionEffect;
	//the particle effect for our monster that uses galactic potion (training effect longer than 24 hours).
	public GameObject galaxticPotionEffect;
	//the duration for our info button transition.
	public float infoButtonSpeedDuration;

	//a list that contain the monster that are currently in the farm.
	public List<GameObject> monsterInFarm { get; set; }

	//the parent of our monster in this scene.
	public Transform groupMonster;

	//the daily egg material (for changing egg color before update daily reward).
	public Renderer dailyEggMat;
	//the materials that contain the daily egg material for 7 rarities.
	public List<Material> eggMatList;

	//the particle in this scene (for easy access for clearing).
	public GameObject farmParticle { get; set; }

	//a memory boolean for checking if we touch a monster or not.
	public bool hasTapMonster;
	//a memory integer for checking our tapped monster index.
	public int tapMonsterIndex;
	//a memory DateTime for checking the time that we tapped our monster.
	public DateTime startTapTime;
	//a memory integer for checking the tapped count of our monster.
	public int tapCount;

	/// <summary>
	/// Taken from PlayerLocalData.Instance.data in Awake. Monster creation, age and satiety
	/// catch-up and the label loop all read monster records here, using the same index as
	/// monsterInFarm.
	/// </summary>
	public PlayerData playerData;

	/// <summary>
	/// True only while a showWarningDelay coroutine is waiting. showPotionEffect checks it so that
	/// it does not drop allScreenWall before the delayed warning appears.
	/// </summary>
	private bool isShowWarningDelay;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		// Set in Awake rather than Start, so the Start methods of other objects in the scene can
		// already reach FarmManager.Instance.
		Instance = this;

		// Created before Start runs, because randomCreateMonsterPosition reads this list while
		// CreateMonster is still filling it.
		monsterInFarm = new List<GameObject> ();

		// Start, CreateMonster and the status catch-up read monster records through this field, so
		// it must be set before Start runs.
		playerData = PlayerLocalData.Instance.data;

		// Releases assets that nothing references and forces a managed collection before the
		// monsters are spawned.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	IEnumerator Start ()
	{
		// Restores normal game speed. WaitForSeconds and Time.deltaTime, which the coroutines
		// below rely on, both scale with this value.
		Time.timeScale = 1;

		// Called before CreateMonster, so that object is set up before any monster exists.
		FarmReference.Instance.drawPolygonStat.ManualStart ();
		//create our monster.
		CreateMonster ();

		isUIDisplay = false;
		isShowViewMonster = false;
		isActingEmotionMonster = false;

		PlayerLocalData.Instance.battleFromFriendFarm = false;

		// This theme record drives everything up to the particle block: skybox, fog settings,
		// floor materials and background sprites.
		ThemeData themeData = ThemeLocalData.Instance.GetLocalData (playerData.currentThemeID);

		RenderSettings.skybox = themeData.skybox;

		RenderSettings.fogColor = themeData.fogColor;
		RenderSettings.fogDensity = themeData.fogDensity;
		RenderSettings.fogStartDistance = themeData.fogStart;
		RenderSettings.fogEndDistance = themeData.fogEnd;

		// Only the single floor renderer gets the glass material, while every renderer under
		// dirtBG gets the dirt material.
		FarmReference.Instance.floorBG.renderer.material = themeData.floorGlassMaterial;

		foreach (Renderer tempRenderer in FarmReference.Instance.dirtBG.GetComponentsInChildren<Renderer>())
		{
			tempRenderer.material = themeData.floorDirtMaterial;
		}

		// Each background sprite keeps the last underscore-separated part of its name and puts the
		// theme's prefix before it. For example, forest_03 under prefix desert becomes desert_03,
		// and a name with no underscore, such as tree, becomes desert_tree. Sprites whose current
		// atlas name contains " 1" move to the unfogged atlas; the rest move to the normal atlas.
		foreach (UISprite fadedBG in FarmReference.Instance.BGFarmParent.GetComponentsInChildren<UISprite>())
		{
			if (fadedBG.atlas.name.Contains (" 1"))
			{
				fadedBG.atlas = themeData.iconAtlasUnfog;

				string[] tempSplitName = fadedBG.spriteName.Split ('_');
				string tempSuffix = tempSplitName [tempSplitName.Length - 1];
				fadedBG.spriteName = themeData.spritePrefix + '_' + tempSuffix;

				fadedBG.MakePixelPerfect ();

			} else
			{
				fadedBG.atlas = themeData.iconAtlas;

				string[] tempSplitName = fadedBG.spriteName.Split ('_');
				string tempSuffix = tempSplitName [tempSplitName.Length - 1];
				fadedBG.spriteName = themeData.spritePrefix + '_' + tempSuffix;

				fadedBG.MakePixelPerfect ();
			}
		}

		// farmParticle is only assigned further down, so on a first Start it is null and nothing
		// is destroyed here.
		if (farmParticle != null)
		{
			Destroy (farmParticle);
		}

		// A theme may have no particle. In that case no new particle is created.
		GameObject tempParticle = themeData.particle;
		if (tempParticle != null)
		{
			farmParticle = (GameObject)Instantiate (tempParticle);

			// A particle prefab whose name contains camera, in any letter case, is parented to the
			// main camera and keeps the prefab's own local offset, so it moves with the view
			// instead of staying fixed in the world.
			if (tempParticle.name.ToLower ().Contains ("camera"))
			{
				farmParticle.transform.parent = Camera.main.transform;
				farmParticle.transform.localPosition = tempParticle.transform.localPosition;
			}
		}

		// Saves the applied theme's name under CurrentThemeID in PlayerPrefs.
		PlayerPrefs.SetString ("CurrentThemeID", themeData.themeDataName);

		Input.multiTouchEnabled = true;

		isCameraMoving = false;
		isShowInfo = false;
		// The camera setup below runs one frame after the scene setup above.
		yield return null;

		// mainCameraScript is only assigned here, so ViewNextMonster and ViewMonsterAt must not
		// run before this frame has passed.
		mainCameraScript = mainCamera.GetComponent<CameraScript> ();
		mainCameraScript.ManualStart ();
		// playerMonIndex must be a valid index into monsterInFarm, which CreateMonster filled in
		// playerData.monster order. An out-of-range value throws on the next line.
		targetCameraMonster = PlayerLocalData.Instance.playerMonIndex;
		// Only the first child whose name contains CamAim becomes the camera target. A monster
		// without one leaves the camera where it was but is still selected below. SetPosition gets
		// false here, while the view-switch methods pass true.
		for (int i = 0; i < monsterInFarm[targetCameraMonster].transform.childCount; i++)
		{
			if (monsterInFarm[targetCameraMonster].transform.GetChild (i).name.Contains ("CamAim"))
			{
				StartCoroutine (mainCameraScript.SetPosition (monsterInFarm[targetCameraMonster].transform.GetChild (i), false));
				break;
			}
		}

		// Only the monster in view sits on RaycastHitLayer. ViewNextMonster and ViewMonsterAt move
		// the previous one back to layer 0.
		monsterInFarm [targetCameraMonster].layer = LayerMask.NameToLayer ("RaycastHitLayer");

		// targetMonster is assigned before the coroutines below start, because UpdateLabelInfo and
		// CheckAndUpdateMonsterStatusClient read it on their first step.
		targetMonster = monsterInFarm [targetCameraMonster].GetComponent<Monster> ();

		// The event buttons are shown or hidden from the saved flags at scene start.
		// UpdateLabelInfo hides them again once an event's end date passes while the scene is
		// open.
		if (PlayerLocalData.Instance.data.isNowFestivalEvent)
		{
			NGUITools.SetActiveSelf (FarmReference.Instance.threeButtonBattleEventObj, true);
			NGUITools.SetActiveSelf (FarmReference.Instance.gashaButtonEventObj, true);
		} else
		{
			NGUITools.SetActiveSelf (FarmReference.Instance.threeButtonBattleEventObj, false);
			NGUITools.SetActiveSelf (FarmReference.Instance.gashaButtonEventObj, false);
		}

		if (PlayerLocalData.Instance.data.isNowSaleEvent)
		{
			NGUITools.SetActiveSelf (FarmReference.Instance.getCoinButtonEventObj, true);
		} else
		{
			NGUITools.SetActiveSelf (FarmReference.Instance.getCoinButtonEventObj, false);
		}

		// Sets the new-mail icon from the stored mailbox before the HUD first appears.
		CheckUnReadMail ();

		// Each of these coroutines yields once per frame. The label loop stops when the network
		// disconnects; the HUD-hide and status loops never end while this object lives.
		StartCoroutine (UpdateLabelInfo ());
		StartCoroutine (CheckHideUI ());
		StartCoroutine (CheckAndUpdateMonsterStatusClient ());
		// Draws the skill icons once now. UpdateLabelInfo redraws them every frame afterwards.
		setSkillUI ();

		// FBLOGINBF records how this session logged in: 1 for the social login and 2 for a guest.
		// logoutFromServer sets it to 0. The fade-in and music start on both paths; on the social
		// path they start through setFBUserName.
		if (OptionSetting.Instance.isLoginWithFB)
		{
			PlayerPrefs.SetInt ("FBLOGINBF", 1);
			setFBUserName (true);
		} else
		{
			PlayerPrefs.SetInt ("FBLOGINBF", 2);
			FarmReference.Instance.playerNameLabel.text = "Player";

			StartCoroutine (FadeStartScene ());
			StartCoroutine (StartPlayMusic ());
		}
		// Started on InAppBillingEventListener.Instance rather than on this object, so the
		// coroutine is tied to that object's lifetime instead of this scene's manager.
		InAppBillingEventListener.Instance.StartCoroutine (InAppBillingEventListener.Instance.CheckUnProcessedIABPlayerPref ());

		// The flag is cleared first, so the gift popup shows once per grant. The egg takes the
		// material at the rarity's index in eggMatList, so that list needs an entry for every
		// rarity value that can arrive here.
		if (PlayerLocalData.Instance.isGetDailyGift)
		{
			PlayerLocalData.Instance.isGetDailyGift = false;
			NGUITools.SetActiveSelf (FarmReference.Instance.dailyGiftUI, true);
			dailyEggMat.material = eggMatList [(int)PlayerLocalData.Instance.dailyGiftRairity];

			Color baseColorTemp = new Color (1, 1, 1, 1);
			baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);
			if (dailyEggMat.material.HasProperty ("_Color"))
			{
				dailyEggMat.material.SetColor ("_Color", baseColorTemp);
			}
			// Start waits here, one frame at a time, until dailyGiftUI is deactivated. Only then
			// is the bonus popup considered, so the two popups never show together.
			while (true)
			{
				yield return null;
				if (!FarmReference.Instance.dailyGiftUI.activeSelf)
				{
					break;
				}
			}
			// A bonus of zero or less shows nothing. For example, a bonus of 3 shows the message
			// naming 3 monsters and sets the amount label to 3.
			if (PlayerLocalData.Instance.dailyBonusAmount > 0)
			{
				NGUITools.SetActiveSelf (FarmReference.Instance.dailyBonusUI, true);
				FarmReference.Instance.dailyBonusDetailLabel.text = "It looks like " + PlayerLocalData.Instance.dailyBonusAmount + " of your monsters have been taken care of very well. Here is your reward.";
				FarmReference.Instance.dailyBonusAmoungLabel.text = PlayerLocalData.Instance.dailyBonusAmount.ToString ();
			}
		}
	}

	/// <summary>
	/// Starts the play music sound.
	/// </summary>
	/// <returns>The play music.</returns>
	public IEnumerator StartPlayMusic ()
	{

		// Playback starts one frame after the call, so both background tracks begin on the same
		// frame. changeAudioSource2Volumn later crossfades between them.
		yield return null;
		FarmReference.Instance.bgmAudioSource1.Play ();
		FarmReference.Instance.bgmAudioSource2.Play ();
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	void OnApplicationPause (bool pauseStatus)
	{

		// Runs on both pause and resume. A session that used the social login but is no longer
		// logged in is disconnected from the uLink network.
		if (OptionSetting.Instance.isLoginWithFB && !FB.IsLoggedIn)
		{
			uLink.Network.Disconnect ();
		}

		// Refreshes the player name while the social login is still valid. Passing false keeps the
		// fade and music from restarting.
		if (OptionSetting.Instance.isLoginWithFB && FB.IsLoggedIn)
		{
			setFBUserName (false);
		}

		// Only on pause, a pending tap session on the viewed monster is reported with its length
		// in server-adjusted seconds and its tap count. The flag is then cleared so the session is
		// not reported twice. For example, taps that started 12.5 seconds before the pause report
		// 12.5.
		if (pauseStatus && hasTapMonster && PlayerLocalData.Instance)
		{
			float tapTime = (float)(DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - startTapTime).TotalSeconds;
			PlayerLocalData.Instance.PlayWithMonster (targetCameraMonster, tapTime, tapCount);
			hasTapMonster = false;
		}
	}

	/// <summary>
	/// Creates the monster.
	/// </summary>
	void CreateMonster ()
	{
		// Builds the monsters in playerData.monster order, so monsterInFarm[i] matches
		// playerData.monster[i]. reCalculateMonsterStatus depends on that pairing. Each
		// SetupMonster call sees the monsters already added when it picks a free position.
		for (int i = 0; i < playerData.monster.Count; i++)
		{
			monsterInFarm.Add (SetupMonster (playerData.monster [i]));
		}
	}

	/// <summary>
	/// Setups the monster.
	/// </summary>
	/// <returns>The monster.</returns>
	/// <param name="monData">Mon data.</param>
	/// <param name="age">Age.</param>
	public GameObject SetupMonster (MonsterData monData, int age)
	{
		
		// Builds a monster at an age stage given by the caller instead of one derived from its
		// birth date. Stage 0, 1 or 2 is used as an index into the genus's prefab list. Material,
		// data, rotation and effect setup follow the one-argument overload, but satiety is copied
		// as the value at the last meal with no decay. The new object is returned, not added to
		// monsterInFarm.
		Vector3 tempPosition = randomCreateMonsterPosition ();
		// The genus's prefab list is indexed by age stage, so age must be within that list's
		// length.
		GameObject tempObj = (GameObject)Instantiate (MonsterPrefabsLocalData.Instance.GetLocalData (monData.genus.ToString ()).prefab [age], tempPosition, Quaternion.identity);
		tempObj.transform.parent = groupMonster;

		// The species attributes supply the skin texture, the toon-shade texture and the outline
		// color applied to each renderer below.
		MonsterAttribute attributeData = MonsterParameterLocalData.Instance.GetLocalData (false, (int)monData.species);
		foreach (Renderer childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>())
		{
			// Renderers whose name contains shadow_prefab keep their own material and colors.
			if (childRenderer.name.Contains ("shadow_prefab"))
			{
				continue;
			}

			childRenderer.material.SetTexture ("_ToonShade", attributeData.outlineTexture);
			childRenderer.material.SetTexture ("_MainTex", attributeData.skinTexture);

			// The tint is the theme fog color's luminance (Rec. 709 weights) averaged with 1. It
			// therefore ranges from 0.5 for black fog to 1 for white fog. For example, fog (0.4,
			// 0.6, 0.2) has luminance 0.5286, which gives a tint of about 0.764.
			Color baseColorTemp = ThemeLocalData.Instance.GetLocalData (playerData.currentThemeID).fogColor;
			float baseColorFloat = (0.2126f * baseColorTemp.r + 0.7152f * baseColorTemp.g + 
				0.0722f * baseColorTemp.b + 1) / 2.0f;
			// Aetherius is always drawn at full brightness, whatever the fog color.
			if (monData.species == MonsterSpecies.Aetherius)
			{
				baseColorFloat = 1;
			}
			// Only materials with a _Color property are tinted, and the alpha they already have is
			// kept before the species rules below change it.
			if (childRenderer.material.HasProperty ("_Color"))
			{
				baseColorTemp = new Color (baseColorFloat, baseColorFloat, baseColorFloat, childRenderer.material.GetColor ("_Color").a);
				baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);

				// The species alpha rules run after the brightness adjustment. The eight listed
				// species get half alpha, Literati a fixed 0.3 and Nova two thirds. For example, a
				// material alpha of 0.9 becomes 0.45, 0.3 or 0.6 respectively.
				if (monData.species == MonsterSpecies.Gelata || monData.species == MonsterSpecies.Fervidus || 
					monData.species == MonsterSpecies.Fumus || monData.species == MonsterSpecies.Spiritus || 
					monData.species == MonsterSpecies.Electrica || monData.species == MonsterSpecies.Ion || 
					monData.species == MonsterSpecies.Neon || monData.species == MonsterSpecies.Plasma)
				{
					baseColorTemp.a = baseColorTemp.a / 2;
				}
				if (monData.species == MonsterSpecies.Literati)
				{
					baseColorTemp.a = 0.3f;
				}
				if (monData.species == MonsterSpecies.Nova)
				{
					baseColorTemp.a = baseColorTemp.a / 1.5f;
				}

				childRenderer.material.SetColor ("_Color", baseColorTemp);
			}

			// The outline color comes from the species data. Four species get half outline alpha
			// and Nova two thirds. Here the brightness adjustment comes after the alpha change,
			// the reverse of the order used for _Color.
			if (childRenderer.material.HasProperty ("_OutlineColor"))
			{
				baseColorTemp = attributeData.outlineColor;

				if (monData.species == MonsterSpecies.Electrica || monData.species == MonsterSpecies.Ion || 
					monData.species == MonsterSpecies.Neon || monData.species == MonsterSpecies.Plasma)
				{
					baseColorTemp.a = baseColorTemp.a / 2;
				}
				if (monData.species == MonsterSpecies.Nova)
				{
					baseColorTemp.a = baseColorTemp.a / 1.5f;
				}

				baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);

				childRenderer.material.SetColor ("_OutlineColor", baseColorTemp);
			}

			// Literati's outline width is doubled from whatever the material currently holds.
			if (monData.species == MonsterSpecies.Literati && childRenderer.material.HasProperty ("_Outline"))
			{
				childRenderer.material.SetFloat ("_Outline", childRenderer.material.GetFloat ("_Outline") * 2);
			}
		}

		Monster tempMon = tempObj.GetComponent<Monster> ();

		// All saved fields are copied onto the Monster component before reCalculateStatus is
		// called.
		tempMon.monsterName = monData.monsterName;
		tempMon.genus = monData.genus;
		tempMon.species = monData.species;
		tempMon.sex = monData.sex;
		tempMon.strengthTraining = monData.strengthTraining;
		tempMon.magicTraining = monData.magicTraining;
		tempMon.defenseTraining = monData.defenseTraining;
		tempMon.immunityTraining = monData.immunityTraining;
		tempMon.speedTraining = monData.speedTraining;
		tempMon.accuracyTraining = monData.accuracyTraining;
		tempMon.evasionTraining = monData.evasionTraining;
		tempMon.skillTraining = monData.skillTraining;
		tempMon.happiness = monData.happiness;
		tempMon.health = monData.health;
		tempMon.friendship = monData.friendship;
		tempMon.stamina = monData.stamina;
		// Satiety is taken as the value at the last meal, with no reduction for the time since.
		tempMon.satieties = monData.satietiesLastEat;
		tempMon.birthDate = monData.birthDate;
		tempMon.status = monData.status;
		tempMon.skillActive = monData.skillActive;
		tempMon.skillSet = monData.skillSet;
		tempMon.likeFood = monData.likeFood;
		tempMon.dislikeFood = monData.dislikeFood;
		tempMon.isOverRideAge = monData.isOverRideAge;
		tempMon.ageOverRide = monData.ageOverRide;
		tempMon.reCalculateStatus ();

		// Each monster faces a random yaw between 0 and 360 degrees.
		Vector3 tempRotation = new Vector3 (0, UnityEngine.Random.Range (0f, 360f), 0);
		tempObj.transform.eulerAngles = tempRotation;

		// A monster with an active training boost gets a particle child. Boosts over 24 hours get
		// the galactic effect; boosts of 24 hours or less get the starry one.
		if (monData.isTrainPartTimeActive)
		{
			GameObject effectTraining;
			if (monData.trainHourEffectValue > 24)
			{
				effectTraining = (GameObject)Instantiate (galaxticPotionEffect);
			} else
			{
				effectTraining = (GameObject)Instantiate (starryPotionEffect);
			}

			effectTraining.transform.parent = tempObj.transform;

			tempRotation = new Vector3 (0, 0, 0);

			// The effect sits at the CamAim child's x and z and at the BodyAttack child's y, in
			// the monster's local space. A missing child leaves its axes at 0, and if several
			// children match, the last one wins. For example, CamAim at (0.2, 3, 0.5) and
			// BodyAttack at y 1.4 place the effect at (0.2, 1.4, 0.5).
			for (int i = 0; i < tempObj.transform.childCount; i++)
			{
				if (tempObj.transform.GetChild (i).name.Contains ("CamAim"))
				{
					tempRotation.x = tempObj.transform.GetChild (i).localPosition.x;
					tempRotation.z = tempObj.transform.GetChild (i).localPosition.z;
				}

				if (tempObj.transform.GetChild (i).name.Contains ("BodyAttack"))
				{
					tempRotation.y = tempObj.transform.GetChild (i).localPosition.y;
				}
			}

			effectTraining.transform.localPosition = tempRotation;
		}

		HelperClass.AssignMonsterParticle (tempObj.GetComponent<Monster> ());

		// MonsterFarmControl is added at runtime. PlayWithCurrentMonster and the eating and potion
		// coroutines look it up on each monster.
		tempObj.AddComponent<MonsterFarmControl> ();

		// The object is activated before it is returned, whatever active state the prefab had.
		tempObj.SetActive (true);
		return tempObj;
	}

	/// <summary>
	/// Setups the monster.
	/// </summary>
	/// <returns>The monster.</returns>
	/// <param name="monsterData">Monster data.</param>
	public GameObject SetupMonster (MonsterData monsterData)
	{

		// The age stage comes from the server-adjusted time since birth unless the record
		// overrides it. Up to 1 full day is stage 0, up to 4 days is stage 1, and anything older
		// is stage 2. For example, 3 days and 5 hours gives Days 3 and stage 1, and 5 days gives
		// stage 2.
		int age;
		if (monsterData.isOverRideAge)
		{
			age = monsterData.ageOverRide;
		} else
		{
			if ((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 1)
			{
				age = 0;
			} else if ((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 4)
			{
				age = 1;
			} else
			{
				age = 2;
			}
		}

		// Apart from how the age and satiety are set, the setup from here on matches the
		// two-argument overload.
		Vector3 tempPosition = randomCreateMonsterPosition ();
		GameObject tempObj = (GameObject)Instantiate (MonsterPrefabsLocalData.Instance.GetLocalData (monsterData.genus.ToString ()).prefab [age], tempPosition, Quaternion.identity);
		tempObj.transform.parent = groupMonster;

		MonsterAttribute attributeData = MonsterParameterLocalData.Instance.GetLocalData (false, (int)monsterData.species);
		foreach (Renderer childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>())
		{
			if (childRenderer.name.Contains ("shadow_prefab"))
			{
				continue;
			}

			childRenderer.material.SetTexture ("_ToonShade", attributeData.outlineTexture);
			childRenderer.material.SetTexture ("_MainTex", attributeData.skinTexture);

			Color baseColorTemp = ThemeLocalData.Instance.GetLocalData (playerData.currentThemeID).fogColor;
			float baseColorFloat = (0.2126f * baseColorTemp.r + 0.7152f * baseColorTemp.g + 
				0.0722f * baseColorTemp.b + 1) / 2.0f;
			if (monsterData.species == MonsterSpecies.Aetherius)
			{
				baseColorFloat = 1;
			}
			if (childRenderer.material.HasProperty ("_Color"))
			{
				baseColorTemp = new Color (baseColorFloat, baseColorFloat, baseColorFloat, childRenderer.material.GetColor ("_Color").a);
				baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);

				if (monsterData.species == MonsterSpecies.Gelata || monsterData.species == MonsterSpecies.Fervidus || 
					monsterData.species == MonsterSpecies.Fumus || monsterData.species == MonsterSpecies.Spiritus || 
					monsterData.species == MonsterSpecies.Electrica || monsterData.species == MonsterSpecies.Ion || 
					monsterData.species == MonsterSpecies.Neon || monsterData.species == MonsterSpecies.Plasma)
				{
					baseColorTemp.a = baseColorTemp.a / 2;
				}
				if (monsterData.species == MonsterSpecies.Literati)
				{
					baseColorTemp.a = 0.3f;
				}
				if (monsterData.species == MonsterSpecies.Nova)
				{
					baseColorTemp.a = baseColorTemp.a / 1.5f;
				}

				childRenderer.material.SetColor ("_Color", baseColorTemp);
			}

			if (childRenderer.material.HasProperty ("_OutlineColor"))
			{
				baseColorTemp = attributeData.outlineColor;

				if (monsterData.species == MonsterSpecies.Electrica || monsterData.species == MonsterSpecies.Ion || 
					monsterData.species == MonsterSpecies.Neon || monsterData.species == MonsterSpecies.Plasma)
				{
					baseColorTemp.a = baseColorTemp.a / 2;
				}
				if (monsterData.species == MonsterSpecies.Nova)
				{
					baseColorTemp.a = baseColorTemp.a / 1.5f;
				}

				baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);

				childRenderer.material.SetColor ("_OutlineColor", baseColorTemp);
			}

			if (monsterData.species == MonsterSpecies.Literati)
			{
				if (childRenderer.material.HasProperty ("_Outline"))
				{
					childRenderer.material.SetFloat ("_Outline", childRenderer.material.GetFloat ("_Outline") * 2);
				}
			}
		}

		Monster tempMon = tempObj.GetComponent<Monster> ();

		tempMon.monsterName = monsterData.monsterName;
		tempMon.genus = monsterData.genus;
		tempMon.species = monsterData.species;
		tempMon.sex = monsterData.sex;
		tempMon.strengthTraining = monsterData.strengthTraining;
		tempMon.magicTraining = monsterData.magicTraining;
		tempMon.defenseTraining = monsterData.defenseTraining;
		tempMon.immunityTraining = monsterData.immunityTraining;
		tempMon.speedTraining = monsterData.speedTraining;
		tempMon.accuracyTraining = monsterData.accuracyTraining;
		tempMon.evasionTraining = monsterData.evasionTraining;
		tempMon.skillTraining = monsterData.skillTraining;
		tempMon.happiness = monsterData.happiness;
		tempMon.health = monsterData.health;
		tempMon.friendship = monsterData.friendship;
		tempMon.stamina = monsterData.stamina;
		// Satiety loses one point per two minutes since the last meal. For example, 600 at the
		// last meal with 90 minutes since then gives 600 - 45 = 555.
		tempMon.satieties = monsterData.satietiesLastEat - (int)((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.lastTimeMonsterEat).TotalMinutes/2);
		tempMon.birthDate = monsterData.birthDate;
		tempMon.status = monsterData.status;
		tempMon.skillActive = monsterData.skillActive;
		tempMon.skillSet = monsterData.skillSet;
		tempMon.likeFood = monsterData.likeFood;
		tempMon.dislikeFood = monsterData.dislikeFood;
		tempMon.isOverRideAge = monsterData.isOverRideAge;
		tempMon.ageOverRide = monsterData.ageOverRide;

		tempMon.reCalculateStatus ();

		Vector3 tempRotation = new Vector3 (0, UnityEngine.Random.Range (0f, 360f), 0);
		tempObj.transform.eulerAngles = tempRotation;

		if (monsterData.isTrainPartTimeActive)
		{
			GameObject effectTraining;
			if (monsterData.trainHourEffectValue > 24)
			{
				effectTraining = (GameObject)Instantiate (galaxticPotionEffect);
			} else
			{
				effectTraining = (GameObject)Instantiate (starryPotionEffect);
			}

			effectTraining.transform.parent = tempObj.transform;

			tempRotation = new Vector3 (0, 0, 0);

			for (int i = 0; i < tempObj.transform.childCount; i++)
			{
				if (tempObj.transform.GetChild (i).name.Contains ("CamAim"))
				{
					tempRotation.x = tempObj.transform.GetChild (i).localPosition.x;
					tempRotation.z = tempObj.transform.GetChild (i).localPosition.z;
				}
				if (tempObj.transform.GetChild (i).name.Contains ("BodyAttack"))
				{
					tempRotation.y = tempObj.transform.GetChild (i).localPosition.y;
				}
			}

			effectTraining.transform.localPosition = tempRotation;
		}

		HelperClass.AssignMonsterParticle (tempObj.GetComponent<Monster> ());

		tempObj.AddComponent<MonsterFarmControl> ();

		tempObj.SetActive (true);
		return tempObj;
	}

	/// <summary>
	/// Randoms the create monster position.
	/// </summary>
	/// <returns>The create monster position.</returns>
	public Vector3 randomCreateMonsterPosition ()
	{
	
		// Draws a point on the ground plane with x and z each between -20 and 20. It retries up to
		// 100 times until the point is clear of the other monsters and of every blocked area.
		Vector3 tempPosition = new Vector3 (UnityEngine.Random.Range (-20f, 20f), 0, UnityEngine.Random.Range (-20f, 20f));
		bool isPositionOverlap;
		// If all 100 tries are rejected, the point drawn after the last rejection is returned
		// without being checked.
		for (int j = 0; j < 100; j++)
		{
			isPositionOverlap = false;
			for (int i = 0; i < monsterInFarm.Count; i++)
			{
				// Spacing is tested as a square: a point is rejected when it lies within 6 units
				// of an existing monster on both x and z. For example, a monster at (3, 0, 3)
				// rejects (8, 0, -2) but accepts (10, 0, 3).
				if (Math.Abs (monsterInFarm [i].transform.position.x - tempPosition.x) < 6)
				{
					if (Math.Abs (monsterInFarm [i].transform.position.z - tempPosition.z) < 6)
					{
						isPositionOverlap = true;
					}
				}
			}

				for (int k = 0; k < FarmReference.Instance.cantPutMonsterArea.Count; k++)
				{
					// Each blocked area is a box centred on its position, with half-widths equal
					// to its localScale on x and z. Points exactly on an edge count as free. For
					// example, an area at x 5 with scale 2 blocks x strictly between 3 and 7.
					float minX = FarmReference.Instance.cantPutMonsterArea [k].transform.position.x - FarmReference.Instance.cantPutMonsterArea [k].transform.localScale.x;
					float maxX = FarmReference.Instance.cantPutMonsterArea [k].transform.position.x + FarmReference.Instance.cantPutMonsterArea [k].transform.localScale.x;
					float minZ = FarmReference.Instance.cantPutMonsterArea [k].transform.position.z - FarmReference.Instance.cantPutMonsterArea [k].transform.localScale.z;
					float maxZ = FarmReference.Instance.cantPutMonsterArea [k].transform.position.z + FarmReference.Instance.cantPutMonsterArea [k].transform.localScale.z;
					if (tempPosition.x > minX && tempPosition.x < maxX && tempPosition.z > minZ && tempPosition.z < maxZ)
					{
						isPositionOverlap = true;
					}
				}

			if (isPositionOverlap)
			{
				tempPosition = new Vector3 (UnityEngine.Random.Range (-20f, 20f), 0, UnityEngine.Random.Range (-20f, 20f));
			} else
			{
				break;
			}
		}
	
		return tempPosition;
	}

	/// <summary>
	/// View Next Monster
	/// </summary>
	/// <param name="isNext">If set to <c>true</c> is next.</param>
	public void ViewNextMonster (bool isNext)
	{
		// The feeling bar fades out first, so a sleeping message about the old monster does not
		// stay on screen.
		TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite> ().gameObject, 0.5f, new Color (0, 0, 0, 0));
		TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel> ().gameObject, 0.5f, new Color (1, 1, 1, 0));

		// The tap session belongs to the current index, so it is reported before
		// targetCameraMonster changes. Reporting it afterwards would credit the wrong monster.
		if (hasTapMonster)
		{
			float tapTime = (float)(DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - startTapTime).TotalSeconds;
			PlayerLocalData.Instance.PlayWithMonster (targetCameraMonster, tapTime, tapCount);
			hasTapMonster = false;
		}
		// The old monster leaves RaycastHitLayer and goes back to layer 0.
		monsterInFarm [targetCameraMonster].layer = 0;

		// The index wraps at both ends. For example, with 3 monsters, next from index 2 goes to 0,
		// and previous from index 0 goes to 2.
		if (isNext)
		{
			targetCameraMonster++;
			if (targetCameraMonster >= monsterInFarm.Count)
			{
				targetCameraMonster = 0;
			}
		} else
		{
			
			targetCameraMonster--;
			if (targetCameraMonster < 0)
			{
				targetCameraMonster = monsterInFarm.Count - 1;
			}

		}

		// As in Start, the first CamAim child becomes the camera target, but SetPosition gets true
		// here. A monster without a CamAim child is still selected but stays off RaycastHitLayer.
		for (int i = 0; i < monsterInFarm[targetCameraMonster].transform.childCount; i++)
		{
			if (monsterInFarm[targetCameraMonster].transform.GetChild (i).name.Contains ("CamAim"))
			{
				StartCoroutine (mainCameraScript.SetPosition (monsterInFarm[targetCameraMonster].transform.GetChild (i), true));
				monsterInFarm [targetCameraMonster].layer = LayerMask.NameToLayer ("RaycastHitLayer");
				break;
			}
		}

		// Changing targetMonster here makes CheckAndUpdateMonsterStatusClient restart its count on
		// its next frame.
		targetMonster = monsterInFarm [targetCameraMonster].GetComponent<Monster> ();

		setSkillUI ();

		// A monster whose current animation is Lay or LayStart gets the sleeping message in the
		// feeling bar.
		if (monsterInFarm [targetCameraMonster].GetComponent<CustomAnimation> ().currentPlayingAnimationName == ClipName.Lay || 
			monsterInFarm [targetCameraMonster].GetComponent<CustomAnimation> ().currentPlayingAnimationName == ClipName.LayStart)
		{
			StartCoroutine (showFeelingBar (targetMonster.monsterName + " is Sleeping."));
		}

		// The energy potion check is rerun for the new monster only in the Farm scene and only
		// while the training panel is open.
		if (Application.loadedLevelName == "Farm" && FarmReference.Instance.trainingUI.activeSelf)
		{
			AnimateTrainingPanel.Instance.CheckEnergyPotionAppear ();
		}
	}

	/// <summary>
	/// View Monster at.
	/// </summary>
	/// <param name="monIndex">Mon index.</param>
	public void ViewMonsterAt (int monIndex)
	{
		
		// Switches the view like ViewNextMonster but to a given index, and does nothing when that
		// index is already in view. Unlike ViewNextMonster, it does not recheck the training
		// panel. monIndex must be a valid index into monsterInFarm.
		if (monIndex != targetCameraMonster)
		{
			TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite> ().gameObject, 0.5f, new Color (0, 0, 0, 0));
			TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel> ().gameObject, 0.5f, new Color (1, 1, 1, 0));

			if (hasTapMonster)
			{
				float tapTime = (float)(DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - startTapTime).TotalSeconds;
				PlayerLocalData.Instance.PlayWithMonster (targetCameraMonster, tapTime, tapCount);
				hasTapMonster = false;
			}
			monsterInFarm [targetCameraMonster].layer = 0;

			// The index is used as given, with no wrapping.
			targetCameraMonster = monIndex;

			for (int i = 0; i < monsterInFarm[targetCameraMonster].transform.childCount; i++)
			{
				if (monsterInFarm[targetCameraMonster].transform.GetChild (i).name.Contains ("CamAim"))
				{
					StartCoroutine (mainCameraScript.SetPosition (monsterInFarm[targetCameraMonster].transform.GetChild (i), true));
					monsterInFarm [targetCameraMonster].layer = LayerMask.NameToLayer ("RaycastHitLayer");
					break;
				}
			}

			targetMonster = monsterInFarm [targetCameraMonster].GetComponent<Monster> ();

			setSkillUI ();

			if (monsterInFarm [targetCameraMonster].GetComponent<CustomAnimation> ().currentPlayingAnimationName == ClipName.Lay || 
				monsterInFarm [targetCameraMonster].GetComponent<CustomAnimation> ().currentPlayingAnimationName == ClipName.LayStart)
			{
				StartCoroutine (showFeelingBar (targetMonster.monsterName + " is Sleeping."));
			}
		}
	}

	/// <summary>
	/// Plays the with current monster.
	/// </summary>
	public void PlayWithCurrentMonster ()
	{
		// Passes the tap to the viewed monster's MonsterFarmControl, together with its index.
		monsterInFarm [targetCameraMonster].GetComponent<MonsterFarmControl> ().tapMonster (targetCameraMonster);
	}

	/// <summary>
	/// Checks the hide I.
	/// </summary>
	/// <returns>The hide I.</returns>
	IEnumerator CheckHideUI ()
	{

		// hideTime counts down from hideUITime only while no info view, menu panel or view mode is
		// showing. Any touch resets it and brings a hidden HUD back. For example, with hideUITime
		// 5, five idle seconds slide the HUD away.
		bool isHideUI = false;
		float hideTime = hideUITime;
		while (true)
		{
			// A touch restarts the countdown even when the HUD is already showing.
			if (CustomTouchHandle.IsTouchScreen)
			{

				if (isHideUI)
				{
					isHideUI = false;
					StartCoroutine (HideUI (false));
				}
				hideTime = hideUITime;
			}
		
			// isHideUI ensures that HideUI(true) starts once per idle period and HideUI(false)
			// once per touch after it, rather than once per frame.
			if (hideTime < 0 && !isHideUI)
			{
				isHideUI = true;
				StartCoroutine (HideUI (true));
			}

			// The countdown stops on the frame it drops below zero, and the hide check above fires
			// on the following frame.
			if (hideTime > 0 && !isShowInfo && !isUIDisplay && !isShowViewMonster)
			{
				hideTime -= Time.deltaTime;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Hides I.
	/// </summary>
	/// <returns>The I.</returns>
	/// <param name="isHide">If set to <c>true</c> is hide.</param>
	IEnumerator HideUI (bool isHide)
	{
		// Hiding moves the top and bottom bars 800 units off screen, the next and previous buttons
		// to plus or minus 840, and the menu buttons and mail icon 500 units sideways, all over
		// hideUIDurationSpeed seconds.
		if (isHide)
		{
			TweenPosition.Begin (FarmReference.Instance.topUI, hideUIDurationSpeed, new Vector3 (0, 800, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.bottomUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3 (840, 0, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3 (-840, 0, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, new Vector3 (-500, 0, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, new Vector3 (500, 0, 0)).method = UITweener.Method.EaseInOut;
		} else
		{
			// Showing also resets the info button to its closed state and clears isShowInfo, so
			// the HUD returns without the info view open.
			FarmReference.Instance.infoButton.GetComponent<InfoButtonClick> ().isShowPosition = false;
			FarmReference.Instance.infoButton.GetComponentInChildren<UISprite> ().spriteName = "Icon Info";
			isShowInfo = false;
			TweenPosition.Begin (FarmReference.Instance.topUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.bottomUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3 (440, 0f, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3 (-440, 0f, 0)).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
			TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
		}

		yield return null;
	}

	/// <summary>
	/// Shows the other U.
	/// </summary>
	/// <returns>The other U.</returns>
	/// <param name="hideUI">Hide U.</param>
	/// <param name="showUI">Show U.</param>
	public IEnumerator ShowOtherUI (GameObject hideUI, GameObject showUI)
	{
		// The options and support panels are toggled directly, with no tween, wall or flag change.
		// Whichever argument holds that panel decides whether it is turned off or on.
		if (hideUI == FarmReference.Instance.optionUI || showUI == FarmReference.Instance.optionUI)
		{
			if (hideUI == FarmReference.Instance.optionUI)
			{
				NGUITools.SetActiveSelf (hideUI, false);
			} else
			{
				NGUITools.SetActiveSelf (showUI, true);
			}
		} else if (hideUI == FarmReference.Instance.supportUI || showUI == FarmReference.Instance.supportUI)
		{
			if (hideUI == FarmReference.Instance.supportUI)
			{
				NGUITools.SetActiveSelf (hideUI, false);
			} else
			{
				NGUITools.SetActiveSelf (showUI, true);
			}
		} else if (hideUI == null && showUI.activeSelf)
		{
			// Asking to show a panel that is already active, with no panel to hide, is treated as
			// closing it. The call is rerun as a switch from that panel back to bottomUI.
			StartCoroutine (ShowOtherUI (showUI, FarmReference.Instance.bottomUI));
		} else
		{
			// Closing the mail panel recounts unread mail, so the icon reflects what was just
			// read.
			if (hideUI == FarmReference.Instance.mailUI)
			{
				CheckUnReadMail ();
			}

			// allScreenWall stays up until the end of the transition, so no other touches land
			// while panels are moving.
			FarmReference.Instance.allScreenWall.SetActive (true);

			//Special Animation case
			if (hideUI == FarmReference.Instance.bottomUI)
			{
				// Leaving the bottom bar hides the skill balloon and slides the bar, side buttons,
				// menu buttons and mail icon away.
				NGUITools.SetActiveSelf (FarmReference.Instance.skillBalloon, false);

				TweenPosition.Begin (FarmReference.Instance.bottomUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3 (840, 0, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3 (-840, 0, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, new Vector3 (-500, 0, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, new Vector3 (500, 0, 0)).method = UITweener.Method.EaseInOut;

			} else if (hideUI == FarmReference.Instance.mainMenuUI)
			{
				// The main menu shrinks to 1% scale, taking 0.3 seconds longer than the other
				// tweens.
				TweenScale.Begin (hideUI, hideUIDurationSpeed + 0.3f, new Vector3 (0.01f, 0.01f, 1)).method = UITweener.Method.EaseInOut;
			} else if (hideUI == FarmReference.Instance.eggTrayUI || hideUI == FarmReference.Instance.eggGenUI || 
				hideUI == FarmReference.Instance.gashaUI)
			{
				// The egg tray, egg generator and gasha panels jump off screen at once instead of
				// tweening, and the music crossfades back to the first source.
				StartCoroutine (changeAudioSource2Volumn (false));
				hideUI.transform.localPosition = new Vector3 (0, -800, -15);
			} else if (hideUI == FarmReference.Instance.bookUI)
			{
				FarmReference.Instance.topUI.transform.localPosition = Vector3.zero;
				StartCoroutine (changeAudioSource2Volumn (false));
				hideUI.transform.localPosition = new Vector3 (0, -800, 0);
			} else if (hideUI == FarmReference.Instance.breedingUI)
			{
				hideUI.transform.localPosition = new Vector3 (0, -800, -15);
				AnimateBreedingPanel.Instance.viewMonsterCamera.gameObject.SetActive (false);
			} else if (hideUI == null)
			{
				// A null hideUI means show showUI from whatever is open, so every active panel is
				// moved away. When showUI is the mail panel, the side buttons are hidden too, and
				// the camera aim is raised back if an item, training or battle panel was open.
				if (showUI == FarmReference.Instance.mailUI)
				{
					if (FarmReference.Instance.itemUI.activeSelf || FarmReference.Instance.trainingUI.activeSelf || FarmReference.Instance.battleUI.activeSelf)
					{
						SetTweenCameraRef (false);
					}
					TweenPosition.Begin (FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3 (840, 0, 0)).method = UITweener.Method.EaseInOut;
					TweenPosition.Begin (FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3 (-840, 0, 0)).method = UITweener.Method.EaseInOut;
					TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, new Vector3 (-500, 0, 0)).method = UITweener.Method.EaseInOut;
					TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, new Vector3 (500, 0, 0)).method = UITweener.Method.EaseInOut;
				}
				NGUITools.SetActiveSelf (FarmReference.Instance.skillBalloon, false);

				TweenPosition.Begin (FarmReference.Instance.bottomUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;

				if (FarmReference.Instance.eggTrayUI.activeSelf || FarmReference.Instance.eggGenUI.activeSelf || FarmReference.Instance.gashaUI.activeSelf)
				{
					StartCoroutine (changeAudioSource2Volumn (false));
					FarmReference.Instance.eggTrayUI.transform.localPosition = new Vector3 (0, -800, -15);
					FarmReference.Instance.eggGenUI.transform.localPosition = new Vector3 (0, -800, -15);
					FarmReference.Instance.gashaUI.transform.localPosition = new Vector3 (0, -800, -15);
				}
				if (FarmReference.Instance.bookUI.activeSelf)
				{
					FarmReference.Instance.topUI.transform.localPosition = Vector3.zero;
					StartCoroutine (changeAudioSource2Volumn (false));
					FarmReference.Instance.bookUI.transform.localPosition = new Vector3 (0, -800, 0);
				}
				if (FarmReference.Instance.breedingUI.activeSelf)
				{
					FarmReference.Instance.breedingUI.transform.localPosition = new Vector3 (0, -800, -15);
					AnimateBreedingPanel.Instance.viewMonsterCamera.gameObject.SetActive (false);
				}
				if (FarmReference.Instance.monsterUI.activeSelf)
				{
					TweenPosition.Begin (FarmReference.Instance.monsterUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.shopUI.activeSelf)
				{
					TweenPosition.Begin (FarmReference.Instance.shopUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.getCoinUI.activeSelf)
				{
					TweenPosition.Begin (FarmReference.Instance.getCoinUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.themeUI.activeSelf)
				{
					TweenPosition.Begin (FarmReference.Instance.themeUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.friendUI.activeSelf)
				{
					TweenPosition.Begin (FarmReference.Instance.friendUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.worldwideUI.activeSelf)
				{
					TweenPosition.Begin (FarmReference.Instance.worldwideUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.achievementUI.activeSelf)
				{
					TweenPosition.Begin (FarmReference.Instance.achievementUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				// Item, battle and training act as tabs. An open tab other than the one being
				// shown has its button set back to grey and slides out.
				if (FarmReference.Instance.itemUI.activeSelf && showUI != FarmReference.Instance.itemUI)
				{
					FarmReference.Instance.itemUI.GetComponent<AnimateItemPanel> ().buttonChangeColor.color = new Color (109f / 255f, 109f / 255f, 109f / 255f);
					TweenPosition.Begin (FarmReference.Instance.itemUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.battleUI.activeSelf && showUI != FarmReference.Instance.battleUI)
				{
					FarmReference.Instance.battleUI.GetComponent<AnimateBattlePanel> ().buttonChangeColor.color = new Color (109f / 255f, 109f / 255f, 109f / 255f);
					TweenPosition.Begin (FarmReference.Instance.battleUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
				if (FarmReference.Instance.trainingUI.activeSelf && showUI != FarmReference.Instance.trainingUI)
				{
					FarmReference.Instance.trainingUI.GetComponent<AnimateTrainingPanel> ().buttonChangeColor.color = new Color (109f / 255f, 109f / 255f, 109f / 255f);
					TweenPosition.Begin (FarmReference.Instance.trainingUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				}
			} else
			{
				// If the named panel being hidden is one of the three tabs, its tab button is
				// greyed. Leaving training also brings the mail icon back.
				if (hideUI == FarmReference.Instance.itemUI)
				{
					FarmReference.Instance.itemUI.GetComponent<AnimateItemPanel> ().buttonChangeColor.color = new Color (109f / 255f, 109f / 255f, 109f / 255f);
				}
				if (hideUI == FarmReference.Instance.battleUI)
				{
					FarmReference.Instance.battleUI.GetComponent<AnimateBattlePanel> ().buttonChangeColor.color = new Color (109f / 255f, 109f / 255f, 109f / 255f);
				}
				if (hideUI == FarmReference.Instance.trainingUI)
				{
					FarmReference.Instance.trainingUI.GetComponent<AnimateTrainingPanel> ().buttonChangeColor.color = new Color (109f / 255f, 109f / 255f, 109f / 255f);
					TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
				}

				// The hidden panel drops 800 units, and the side buttons move to plus or minus 840
				// at height 130.
				TweenPosition.Begin (hideUI, hideUIDurationSpeed, new Vector3 (0, -800, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3 (840, 130, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3 (-840, 130, 0)).method = UITweener.Method.EaseInOut;
			}

			// showUI is activated before the wait, so it is already live when its tween starts
			// below.
			NGUITools.SetActiveSelf (showUI, true);
		
			yield return null;

			FarmReference.Instance.allScreenWall.SetActive (true);

			// The tab button of the panel being shown takes its highlight color. Showing training
			// also moves the mail icon aside.
			if (showUI == FarmReference.Instance.itemUI)
			{
				FarmReference.Instance.itemUI.GetComponent<AnimateItemPanel> ().buttonChangeColor.color = new Color (255 / 255f, 195f / 255f, 0, 1);
			}
			if (showUI == FarmReference.Instance.battleUI)
			{
				FarmReference.Instance.battleUI.GetComponent<AnimateBattlePanel> ().buttonChangeColor.color = new Color (212 / 255f, 0 / 255f, 0f, 1);
			}
			if (showUI == FarmReference.Instance.trainingUI)
			{
				FarmReference.Instance.trainingUI.GetComponent<AnimateTrainingPanel> ().buttonChangeColor.color = new Color (0, 145f / 255f, 204f / 255f);
				TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, new Vector3 (500, 0, 0)).method = UITweener.Method.EaseInOut;
			}

			//Special When Back to normal UI
			if (showUI == FarmReference.Instance.mainMenuUI && hideUI == FarmReference.Instance.bottomUI)
			{
			
			} else if (showUI == FarmReference.Instance.bottomUI && hideUI == FarmReference.Instance.mainMenuUI)
			{
			
			} else
			{
				// This first wait is skipped between the main menu and the bottom bar, and after
				// an egg, book or gasha panel that jumped away at once. Other switches wait
				// hideUIDurationSpeed for the hide tween before the show starts.
				if (hideUI != FarmReference.Instance.eggTrayUI && hideUI != FarmReference.Instance.eggGenUI && 
					hideUI != FarmReference.Instance.bookUI && hideUI != FarmReference.Instance.gashaUI)
				{
					yield return new WaitForSeconds (hideUIDurationSpeed);
				}
			}

			// Returning to the bottom bar restores the normal HUD. The camera aim is raised back
			// except after the listed panels, multitouch and the show-hide button come back, and
			// isUIDisplay clears so CheckHideUI resumes counting.
			if (showUI == FarmReference.Instance.bottomUI)
			{
				if (hideUI != FarmReference.Instance.mainMenuUI && hideUI != FarmReference.Instance.monsterUI && 
					hideUI != FarmReference.Instance.breedingUI && hideUI != FarmReference.Instance.moreGameUI && 
					hideUI != FarmReference.Instance.eggTrayUI && hideUI != FarmReference.Instance.eggGenUI && 
					hideUI != FarmReference.Instance.bookUI && hideUI != FarmReference.Instance.gashaUI && 
					hideUI != FarmReference.Instance.mailUI)
				{
					SetTweenCameraRef (false);
				}

				isUIDisplay = false;
				Input.multiTouchEnabled = true;

				//Special Animation case
				FarmReference.Instance.infoButton.GetComponent<InfoButtonClick> ().isShowPosition = false;
				FarmReference.Instance.infoButton.GetComponentInChildren<UISprite> ().spriteName = "Icon Info";
				isShowInfo = false;
				TweenPosition.Begin (FarmReference.Instance.bottomUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3 (440, 0f, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3 (-440, 0f, 0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;

				FarmReference.Instance.showHideUIButton.GetComponent<UISprite> ().color = new Color (1, 1, 1);
				FarmReference.Instance.showHideUIButton.GetComponent<BoxCollider> ().enabled = true;
			} else
			{
				// Any other panel dims and disables the show-hide button. At the end of this
				// branch it sets isUIDisplay and turns off multitouch.
				FarmReference.Instance.showHideUIButton.GetComponent<UISprite> ().color = new Color (0.5f, 0.5f, 0.5f);
				FarmReference.Instance.showHideUIButton.GetComponent<BoxCollider> ().enabled = false;
				//Special Animation case
				if (showUI == FarmReference.Instance.mainMenuUI)
				{
					// The main menu is first placed at the centre, then scaled back up from the
					// size it was shrunk to.
					isShowInfo = false;
					showUI.transform.localPosition = new Vector3 (0, 0, 0);
					TweenScale.Begin (showUI, hideUIDurationSpeed, new Vector3 (1, 1, 1)).method = UITweener.Method.EaseInOut;
				} else if (showUI == FarmReference.Instance.eggTrayUI || showUI == FarmReference.Instance.eggGenUI || 
					showUI == FarmReference.Instance.gashaUI)
				{
					StartCoroutine (changeAudioSource2Volumn (true));
					showUI.transform.localPosition = new Vector3 (0, 0, -15);
				} else if (showUI == FarmReference.Instance.bookUI)
				{
					FarmReference.Instance.topUI.transform.localPosition = new Vector3 (0, 100, 0);

					StartCoroutine (changeAudioSource2Volumn (true));
					showUI.transform.localPosition = new Vector3 (0, 0, 0);
				} else if (showUI == FarmReference.Instance.breedingUI)
				{
					showUI.transform.localPosition = new Vector3 (0, 0, -15);
					AnimateBreedingPanel.Instance.viewMonsterCamera.gameObject.SetActive (true);
				} else
				{
					// Panels outside the listed ones bring the side buttons to plus or minus 440
					// at height 130. They also lower the camera aim, except when showing the shop,
					// switching away from the item panel, or showing with no hideUI while a panel
					// is already displayed.
					if (showUI != FarmReference.Instance.monsterUI && showUI != FarmReference.Instance.mailUI && showUI != FarmReference.Instance.moreGameUI && showUI != FarmReference.Instance.freezerUI)
					{

						if (hideUI != null || (hideUI == null && !isUIDisplay))
						{
							if (showUI != FarmReference.Instance.shopUI && hideUI != FarmReference.Instance.itemUI)
							{
								SetTweenCameraRef (true);
							}
						}
						TweenPosition.Begin (FarmReference.Instance.nextButtonUI, hideUIDurationSpeed, new Vector3 (440, 130, 0)).method = UITweener.Method.EaseInOut;
						TweenPosition.Begin (FarmReference.Instance.previousButtonUI, hideUIDurationSpeed, new Vector3 (-440, 130, 0)).method = UITweener.Method.EaseInOut;
						TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;

						if (showUI != FarmReference.Instance.trainingUI)
						{
							TweenPosition.Begin (FarmReference.Instance.newMailIconObj, hideUIDurationSpeed, Vector3.zero).method = UITweener.Method.EaseInOut;
						}
					}
					// Every panel that reaches this branch slides in to z -10.
					TweenPosition.Begin (showUI, hideUIDurationSpeed, new Vector3 (0, 0, -10)).method = UITweener.Method.EaseInOut;
				}
				isUIDisplay = true;
				Input.multiTouchEnabled = false;
			}

			// This second wait lets the show tween finish before the hidden panel is deactivated.
			// A full switch therefore takes up to two tween durations plus a frame.
			yield return new WaitForSeconds (hideUIDurationSpeed);

			//Special When Back to normal UI
			if (hideUI == FarmReference.Instance.mainMenuUI)
			{
				// After scaling out, the main menu is parked 800 units below its centre.
				hideUI.transform.localPosition = new Vector3 (0, -800, 0);
			}

			if (hideUI != null)
			{
				NGUITools.SetActiveSelf (hideUI, false);
			} else
			{
				// With no named hideUI, every panel the null branch may have moved is deactivated.
				// Of the three tabs, only the two not being shown are turned off.
				NGUITools.SetActiveSelf (FarmReference.Instance.bookUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.monsterUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.eggTrayUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.eggGenUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.breedingUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.shopUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.getCoinUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.themeUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.friendUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.worldwideUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.achievementUI, false);
				NGUITools.SetActiveSelf (FarmReference.Instance.gashaUI, false);

				if (showUI == FarmReference.Instance.itemUI)
				{
					NGUITools.SetActiveSelf (FarmReference.Instance.battleUI, false);
					NGUITools.SetActiveSelf (FarmReference.Instance.trainingUI, false);
				} else if (showUI == FarmReference.Instance.battleUI)
				{
					NGUITools.SetActiveSelf (FarmReference.Instance.itemUI, false);
					NGUITools.SetActiveSelf (FarmReference.Instance.trainingUI, false);
				} else if (showUI == FarmReference.Instance.trainingUI)
				{
					NGUITools.SetActiveSelf (FarmReference.Instance.itemUI, false);
					NGUITools.SetActiveSelf (FarmReference.Instance.battleUI, false);
				}
			}

			// The wall comes down only after both waits, so input stays blocked for the whole
			// switch.
			FarmReference.Instance.allScreenWall.SetActive (false);
		}
	}

	/// <summary>
	/// Raises the click gasha egg tray event and change ui from gasha to egg tray .
	/// </summary>
	public void switchGashaToEggTray ()
	{
		// The gasha panel's preview camera is switched off before the panel changes.
		StartCoroutine (AnimateGashaPanel.Instance.BookCameraOnOff (false));
		StartCoroutine (ShowOtherUI (FarmReference.Instance.gashaUI, FarmReference.Instance.eggTrayUI));
	}

	public void switchGashaToGetCoin ()
	{
		StartCoroutine (AnimateGashaPanel.Instance.BookCameraOnOff (false));
		StartCoroutine (ShowOtherUI (FarmReference.Instance.gashaUI, FarmReference.Instance.getCoinUI));
	}

	public void switchEggGenToEggTray ()
	{
		StartCoroutine (ShowOtherUI (FarmReference.Instance.eggGenUI, FarmReference.Instance.eggTrayUI));
	}

	public void switchEggTrayToEggGen ()
	{
		StartCoroutine (ShowOtherUI (FarmReference.Instance.eggTrayUI, FarmReference.Instance.eggGenUI));
	}

	public void switchBreedingToEggTray ()
	{
		StartCoroutine (ShowOtherUI (FarmReference.Instance.breedingUI, FarmReference.Instance.eggTrayUI));
	}

	public void switchMonsterToFreezer (bool isSwitchFromMonsterPanel)
	{
		// true switches from the monster panel to the freezer, and false switches from the freezer
		// back to the monster panel.
		if (isSwitchFromMonsterPanel)
		{
			StartCoroutine (ShowOtherUI (FarmReference.Instance.monsterUI, FarmReference.Instance.freezerUI));
		} else
		{
			StartCoroutine (ShowOtherUI (FarmReference.Instance.freezerUI, FarmReference.Instance.monsterUI));
		}
	}

	public void switchItemToShop ()
	{
		StartCoroutine (switchItemToShopRoutine ());
	}

	IEnumerator switchItemToShopRoutine ()
	{
		// The switch to the shop starts one frame after the call.
		yield return null;
		StartCoroutine (ShowOtherUI (FarmReference.Instance.itemUI, FarmReference.Instance.shopUI));
	}

	/// <summary>
	/// Updates the label info
	/// </summary>
	/// <returns>The label info.</returns>
	IEnumerator UpdateLabelInfo ()
	{
		while (true)
		{
			// The loop ends for good once uLink reports any status other than Connected. After
			// that the labels stop refreshing for the rest of this scene.
			if (uLink.Network.status != uLink.NetworkStatus.Connected)
			{
				break;
			}

			// The currency, boost timer, age and event checks need PlayerLocalData. The monster
			// labels further down run regardless.
			if (PlayerLocalData.Instance)
			{
				// The n0 format prints the number with group separators and no decimals.
				FarmReference.Instance.moneyLabel.text = string.Format ("{0:n0}", PlayerLocalData.Instance.data.silver);
				FarmReference.Instance.coinLabel.text = string.Format ("{0:n0}", PlayerLocalData.Instance.data.gold);
				// The boost timer reads the saved record at targetCameraMonster, while the
				// particle removal below uses targetMonster.
				if (playerData.monster [targetCameraMonster].isTrainPartTimeActive)
				{
					TimeSpan leftTime = DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - playerData.monster [targetCameraMonster].trainRatioUpEffectStartTime;
					// The label counts down from the effect length in hours. For example, a
					// 24-hour boost with 1 h 30 min 15 s elapsed shows 22:29:44.
					FarmReference.Instance.effectTimeLabel.text = (playerData.monster [targetCameraMonster].trainHourEffectValue - 1 - (int)leftTime.TotalHours).ToString ("00") + ":" + (59 - leftTime.Minutes).ToString ("00") + ":" + (59 - leftTime.Seconds).ToString ("00");

					// Once the elapsed minutes reach the effect length, the saved flag is cleared
					// and the first child whose name contains star_particle_ is destroyed. The
					// next frame then shows an empty timer.
					if (leftTime.TotalMinutes >= playerData.monster [targetCameraMonster].trainHourEffectValue * 60)
					{
						playerData.monster [targetCameraMonster].isTrainPartTimeActive = false;

						for (int i = 0; i < targetMonster.transform.childCount; i++)
						{
							if (targetMonster.transform.GetChild (i).name.Contains ("star_particle_"))
							{
								Destroy (targetMonster.transform.GetChild (i).gameObject);
								break;
							}
						}
					}
				} else
				{
					FarmReference.Instance.effectTimeLabel.text = string.Empty;
				}

				// Counts whole days since birth in server time. Ages of 0 and 1 use the singular
				// wording.
				int totalDays = (DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - targetMonster.birthDate).Days;
				if (totalDays <= 1)
				{
					FarmReference.Instance.ageLabel.text = string.Format ("{0:n0}", totalDays) + " day-old";
				} else
				{
					FarmReference.Instance.ageLabel.text = string.Format ("{0:n0}", totalDays) + " days-old";
				}

				// Event end dates are checked every frame, so the event buttons disappear as soon
				// as the server-adjusted clock passes them.
				if (PlayerLocalData.Instance.data.isNowFestivalEvent)
				{
					if (DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) >= PlayerLocalData.Instance.data.festivalEventData.endDate)
					{
						PlayerLocalData.Instance.data.isNowFestivalEvent = false;

						NGUITools.SetActiveSelf (FarmReference.Instance.threeButtonBattleEventObj, false);
						NGUITools.SetActiveSelf (FarmReference.Instance.gashaButtonEventObj, false);
					}
				}

				if (PlayerLocalData.Instance.data.isNowSaleEvent)
				{
					if (DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) >= PlayerLocalData.Instance.data.saleEventData.endDate)
					{
						PlayerLocalData.Instance.data.isNowSaleEvent = false;

						NGUITools.SetActiveSelf (FarmReference.Instance.getCoinButtonEventObj, false);
					}
				}
			}

			// The age heading uses the override stage when one is set, otherwise the monster's own
			// age. A value outside 0 to 2 leaves the previous heading.
			if (targetMonster.isOverRideAge)
			{
				switch (targetMonster.ageOverRide)
				{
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
			} else
			{
				switch (targetMonster.age)
				{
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

			FarmReference.Instance.monsterNameLabel.text = targetMonster.monsterName;
			FarmReference.Instance.genusLabel.text = targetMonster.genus + " " + targetMonster.species.ToString ().ToLower ();
			// The rarity icon's sprite name is built from the text of the rarity value.
			FarmReference.Instance.raritySprite.spriteName = "Icon " + targetMonster.rarity;
			FarmReference.Instance.raritySprite.MakePixelPerfect ();
			// A sex value of true shows the male sprite, and false shows the female one.
			NGUITools.SetActiveSelf (FarmReference.Instance.sexSpriteMale, targetMonster.sex);
			NGUITools.SetActiveSelf (FarmReference.Instance.sexSpriteFemale, !targetMonster.sex);
			FarmReference.Instance.happinessLabel.text = targetMonster.happiness.ToString ();
			// The sliders divide by 1000, the upper clamp used for these stats in this class, so
			// 750 happiness fills three quarters of the slider.
			FarmReference.Instance.happinessSlider.value = targetMonster.happiness / 1000f;
			FarmReference.Instance.staminaLabel.text = targetMonster.stamina.ToString ();
			FarmReference.Instance.staminaSlider.value = targetMonster.stamina / 1000f;
			FarmReference.Instance.satietyLabel.text = targetMonster.satieties.ToString ();
			FarmReference.Instance.satietySlider.value = targetMonster.satieties / 1000f;
			FarmReference.Instance.healthLabel.text = targetMonster.health.ToString ();
			FarmReference.Instance.healthSlider.value = targetMonster.health / 1000f;
			FarmReference.Instance.levelLabel.text = targetMonster.level.ToString ();
			FarmReference.Instance.strengthLabel.text = targetMonster.strength.ToString ();
			FarmReference.Instance.defenseLabel.text = targetMonster.defense.ToString ();
			FarmReference.Instance.magicLabel.text = targetMonster.magic.ToString ();
			FarmReference.Instance.immunityLabel.text = targetMonster.immunity.ToString ();
			FarmReference.Instance.speedLabel.text = targetMonster.speed.ToString ();
			FarmReference.Instance.accuracyLabel.text = targetMonster.accuracy.ToString ();
			FarmReference.Instance.evasionLabel.text = targetMonster.evasion.ToString ();
			FarmReference.Instance.skillLabel.text = targetMonster.skill.ToString ();
			FarmReference.Instance.statusLabel.text = targetMonster.status.ToString ();
			FarmReference.Instance.birthdateLabel.text = targetMonster.birthDate.ToShortDateString ();
			FarmReference.Instance.likedFoodLabel.text = targetMonster.likeFood.ToString ();
			FarmReference.Instance.dislikedFoodLabel.text = targetMonster.dislikeFood.ToString ();

			// Hearts and skills are redrawn every frame, so a change to friendship or skills shows
			// on the next frame.
			SetHeartUI ();
			setSkillUI ();

			yield return null;
		}
	}

	/// <summary>
	/// Sets the heart UI.
	/// </summary>
	public void SetHeartUI ()
	{
		// Every heart is reset to empty first. Each threshold passed then upgrades one heart, and
		// a later threshold turns a half heart into a full one.
		foreach (UISprite childSprite in FarmReference.Instance.heartGroup.GetComponentsInChildren<UISprite>())
		{
			childSprite.spriteName = "Heart";
		}
		// Ten hearts cover friendship. Heart n, for n of 1 or more, turns half above n*100 and
		// full above n*100+50; the first heart turns half above 10 and full above 50. For example,
		// 275 gives three full hearts and the rest empty, and 320 adds a half fourth heart.
		// heartGroup needs at least ten children.
		if (targetMonster.friendship > 10)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 50)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (0).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 100)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 150)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (1).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 200)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 250)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 300)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 350)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 400)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (4).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 450)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (4).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 500)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (5).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 550)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (5).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 600)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (6).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 650)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (6).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 700)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (7).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 750)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (7).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 800)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (8).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 850)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (8).GetComponent<UISprite> ().spriteName = "Heart F";
		}
		if (targetMonster.friendship > 900)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (9).GetComponent<UISprite> ().spriteName = "Heart H";
		}
		if (targetMonster.friendship > 950)
		{
			FarmReference.Instance.heartGroup.transform.GetChild (9).GetComponent<UISprite> ().spriteName = "Heart F";
		}
	}

	/// <summary>
	/// Sets the skill UI.
	/// </summary>
	public void setSkillUI ()
	{
		// Skill slot i in skillGroup shows skill number i, so skillGroup needs a child for every
		// entry of skillActive. Active skills get a clickable icon that is fully opaque and marked
		// Selected when equipped, and half transparent otherwise.
		for (int i = 0; i < targetMonster.skillActive.Length; i++)
		{
			if (targetMonster.skillActive [i])
			{
				FarmReference.Instance.skillGroup.GetChild (i).collider.enabled = true;

				for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild (i).childCount; j++)
				{
					if (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).name.Contains ("Background"))
					{
						// The icon's sprite is named after the MonsterSkill value for this index.
						FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).GetComponent<UISprite> ().spriteName = ((MonsterSkill)i).ToString ();
					}
				}

				// A skill counts as equipped when any skillSet entry equals its index.
				bool isHaveSkill = false;
				for (int k = 0; k < targetMonster.skillSet.Length; k++)
				{
					if (targetMonster.skillSet [k] == i)
					{
						isHaveSkill = true;
						break;
					}
				}

				if (isHaveSkill)
				{
					for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild (i).childCount; j++)
					{
						if (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).name.Contains ("Background"))
						{
							FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).GetComponent<UISprite> ().color = new Color (1, 1, 1, 1);
						}
						if (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).name.Contains ("Selected"))
						{
							NGUITools.SetActiveSelf (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).gameObject, true);
						}
					}
				} else
				{
					for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild (i).childCount; j++)
					{
						if (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).name.Contains ("Background"))
						{
							FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).GetComponent<UISprite> ().color = new Color (1, 1, 1, 0.5f);
						}
						if (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).name.Contains ("Selected"))
						{
							NGUITools.SetActiveSelf (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).gameObject, false);
						}
					}
				}
			} else
			{
				// Inactive slots lose their collider and show the empty icon at full opacity, with
				// Selected off.
				FarmReference.Instance.skillGroup.GetChild (i).collider.enabled = false;
				for (int j = 0; j < FarmReference.Instance.skillGroup.GetChild (i).childCount; j++)
				{
					if (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).name.Contains ("Background"))
					{
						FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).GetComponent<UISprite> ().spriteName = "icon_empty";
						FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).GetComponent<UISprite> ().color = new Color (1, 1, 1, 1);
					}
					if (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).name.Contains ("Selected"))
					{
						NGUITools.SetActiveSelf (FarmReference.Instance.skillGroup.GetChild (i).GetChild (j).gameObject, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fades the start scene.
	/// </summary>
	/// <returns>The start scene.</returns>
	IEnumerator FadeStartScene ()
	{
		// Covers the screen in opaque black, fades it to clear over 0.5 seconds, then switches it
		// off.
		FarmReference.Instance.fadeWallSprite.SetActive (true);
		FarmReference.Instance.fadeWallSprite.GetComponent<UISprite> ().color = new Color (0, 0, 0, 1);
		yield return null;
		// The fade starts one frame after the black is set, so the first frame is drawn covered.
		TweenColor.Begin (FarmReference.Instance.fadeWallSprite, 0.5f, new Color (0, 0, 0, 0));
		yield return new WaitForSeconds (0.5f);
		FarmReference.Instance.fadeWallSprite.SetActive (false);
	}

	/// <summary>
	/// Res the calculate monster status.
	/// </summary>
	public void reCalculateMonsterStatus ()
	{
		// Reloads every on-screen monster from the saved record at the same index and reruns
		// reCalculateStatus. This relies on monsterInFarm and playerData.monster lining up.
		List<MonsterData> monsterData = playerData.monster;

		for (int i = 0; i < monsterInFarm.Count; i++)
		{
			Monster tempMon = monsterInFarm [i].GetComponent<Monster> ();

			tempMon.monsterName = monsterData [i].monsterName;
			tempMon.genus = monsterData [i].genus;
			tempMon.species = monsterData [i].species;
			tempMon.sex = monsterData [i].sex;
			tempMon.strengthTraining = monsterData [i].strengthTraining;
			tempMon.magicTraining = monsterData [i].magicTraining;
			tempMon.defenseTraining = monsterData [i].defenseTraining;
			tempMon.immunityTraining = monsterData [i].immunityTraining;
			tempMon.speedTraining = monsterData [i].speedTraining;
			tempMon.accuracyTraining = monsterData [i].accuracyTraining;
			tempMon.evasionTraining = monsterData [i].evasionTraining;
			tempMon.skillTraining = monsterData [i].skillTraining;
			tempMon.happiness = monsterData [i].happiness;
			tempMon.health = monsterData [i].health;
			tempMon.friendship = monsterData [i].friendship;
			tempMon.stamina = monsterData [i].stamina;
			// Here satiety is clamped to 0 to 1000 after the decay of one point per two minutes
			// since the last meal.
			tempMon.satieties = Mathf.Clamp (monsterData [i].satietiesLastEat - (int)((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData [i].lastTimeMonsterEat).TotalMinutes/2), 0, 1000);
			tempMon.birthDate = monsterData [i].birthDate;
			tempMon.status = monsterData [i].status;
			tempMon.skillActive = monsterData [i].skillActive;
			tempMon.skillSet = monsterData [i].skillSet;
			tempMon.isOverRideAge = monsterData [i].isOverRideAge;
			tempMon.ageOverRide = monsterData [i].ageOverRide;
			tempMon.likeFood = monsterData [i].likeFood;
			tempMon.dislikeFood = monsterData [i].dislikeFood;

			tempMon.reCalculateStatus ();
		}

		// This flag makes CheckAndUpdateMonsterStatusClient restart its count and rerun the
		// offline catch-up on its next frame.
		isReCalculateStatus = true;
	}

	/// <summary>
	/// re-calculate the monster status.
	/// </summary>
	/// <param name="reCalculateIndex">Re calculate index.</param>
	public void reCalculateMonsterStatus (int reCalculateIndex)
	{
		// Does the same reload for a single index, which must be valid in both lists.
		List<MonsterData> monsterData = playerData.monster;

		Monster tempMon = monsterInFarm [reCalculateIndex].GetComponent<Monster> ();

		tempMon.monsterName = monsterData [reCalculateIndex].monsterName;
		tempMon.genus = monsterData [reCalculateIndex].genus;
		tempMon.species = monsterData [reCalculateIndex].species;
		tempMon.sex = monsterData [reCalculateIndex].sex;
		tempMon.strengthTraining = monsterData [reCalculateIndex].strengthTraining;
		tempMon.magicTraining = monsterData [reCalculateIndex].magicTraining;
		tempMon.defenseTraining = monsterData [reCalculateIndex].defenseTraining;
		tempMon.immunityTraining = monsterData [reCalculateIndex].immunityTraining;
		tempMon.speedTraining = monsterData [reCalculateIndex].speedTraining;
		tempMon.accuracyTraining = monsterData [reCalculateIndex].accuracyTraining;
		tempMon.evasionTraining = monsterData [reCalculateIndex].evasionTraining;
		tempMon.skillTraining = monsterData [reCalculateIndex].skillTraining;
		tempMon.happiness = monsterData [reCalculateIndex].happiness;
		tempMon.health = monsterData [reCalculateIndex].health;
		tempMon.friendship = monsterData [reCalculateIndex].friendship;
		tempMon.stamina = monsterData [reCalculateIndex].stamina;
		tempMon.satieties = Mathf.Clamp (monsterData [reCalculateIndex].satietiesLastEat - (int)((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData [reCalculateIndex].lastTimeMonsterEat).TotalMinutes/2), 0, 1000);

		tempMon.birthDate = monsterData [reCalculateIndex].birthDate;
		tempMon.status = monsterData [reCalculateIndex].status;
		tempMon.skillActive = monsterData [reCalculateIndex].skillActive;
		tempMon.skillSet = monsterData [reCalculateIndex].skillSet;
		tempMon.isOverRideAge = monsterData [reCalculateIndex].isOverRideAge;
		tempMon.ageOverRide = monsterData [reCalculateIndex].ageOverRide;
		tempMon.likeFood = monsterData [reCalculateIndex].likeFood;
		tempMon.dislikeFood = monsterData [reCalculateIndex].dislikeFood;

		tempMon.reCalculateStatus ();

		// Even a single-monster reload restarts the status count of the monster in view.
		isReCalculateStatus = true;
	}

	/// <summary>
	/// Checks the and update monster status client.
	/// </summary>
	/// <returns>The and update monster status client.</returns>
	public IEnumerator CheckAndUpdateMonsterStatusClient ()
	{
		// Ticks the viewed monster's stats in real time, on the Monster component only; the saved
		// record is not changed here. Each counter holds how many ticks of its interval have been
		// applied since the count began.
		Monster tempMonster = targetMonster;
		// The offline catch-up runs once before the first tick.
		UpdateMonsterStatusClientBeforeCountTime ();

		float timeSec = 0;
		int fifteenSec = 0;
		int twoMin = 0;
		int tenMin = 0;
		int fiveHour = 0;
		int oneHour = 0;
		int oneWeek = 0;

		// This flag is set on the Monster so that switching back to a monster already counted does
		// not repeat the offline catch-up.
		tempMonster.isAlreadyCalculateDataInClient = true;

		while (true)
		{

			// The count restarts when the camera moves to another monster, or when a recalculation
			// has just loaded fresh data. Without the restart, ticks earned by one monster would be
			// applied to the next. Only a monster not counted yet this session is caught up.
			if (tempMonster != targetMonster || isReCalculateStatus)
			{
				tempMonster = targetMonster;
				if (!tempMonster.isAlreadyCalculateDataInClient || isReCalculateStatus)
				{
					UpdateMonsterStatusClientBeforeCountTime ();
				}

				timeSec = 0;
				fifteenSec = 0;
				twoMin = 0;
				tenMin = 0;
				fiveHour = 0;
				oneHour = 0;
				oneWeek = 0;

				tempMonster.isAlreadyCalculateDataInClient = true;

				isReCalculateStatus = false;
			}

			// timeSec holds real seconds since the count last restarted. Each rule below compares
			// its tick counter with timeSec divided by its interval and applies at most one tick
			// per frame.
			timeSec += Time.deltaTime;

			// Happiness loses 1 per 10 minutes after the first hour and never drops below 100. For
			// example, by timeSec 4800 two ticks have been applied.
			if (timeSec > 3600 && tempMonster.happiness > 100 && tenMin < (int)((timeSec - 3600f) / 600f))
			{
				tenMin++;
				tempMonster.happiness = Mathf.Clamp (tempMonster.happiness - 1, 100, 1000);
			}

			// Satiety falls 1 per 120 seconds and never drops below 0.
			if (twoMin < (int)(timeSec/120))
			{
				tempMonster.satieties = Mathf.Clamp (tempMonster.satieties - 1, 0, 1000);
				twoMin++;
			}

			// Stamina rises 1 per 15 seconds, up to 1000, so one minute adds 4.
			if (fifteenSec < (int)(timeSec/15))
			{
				tempMonster.stamina = Mathf.Clamp (tempMonster.stamina + 1, 0, 1000);
				fifteenSec++;
			}

			// Health drops 1 per 18000 seconds while satiety is at 0. This counter only advances
			// in that state, so once satiety reaches 0, time counted earlier is charged at one
			// point per frame until the counter catches up.
			if (tempMonster.satieties <= 0 && fiveHour < (int)(timeSec/18000))
			{
				tempMonster.health = Mathf.Clamp (tempMonster.health - 1, 0, 1000);
				fiveHour++;
			}

			// Health regains 1 per hour while both satiety and stamina are above 500. Like the
			// rule above, its counter catches up one tick per frame once the condition holds.
			if (tempMonster.satieties > 500 && tempMonster.stamina > 500 && oneHour < (int)(timeSec/3600))
			{
				tempMonster.health = Mathf.Clamp (tempMonster.health + 1, 0, 1000);
				oneHour++;
			}

			// Friendship drops 10 per 604800 seconds, which is one week of continuous counting.
			if (oneWeek < (int)(timeSec/604800))
			{
				tempMonster.friendship = Mathf.Clamp (tempMonster.friendship - 10, 0, 1000);
				oneWeek++;
			}

			// Status becomes Exhausted below 100 health. This loop never sets it back.
			if (tempMonster.health < 100)
			{
				tempMonster.status = MonsterStatus.Exhausted;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Updates the monster status client before count time.
	/// </summary>
	public void UpdateMonsterStatusClientBeforeCountTime ()
	{
		// Applies the time away since the last interaction to the viewed monster in one step, at
		// the same rates as the per-frame ticks. It reads the record at targetCameraMonster and
		// writes to targetMonster, so both must refer to the same monster.
		MonsterData tempMonsterData = playerData.monster [targetCameraMonster];
		Monster tempMonster = targetMonster;

		// calSec is the number of server-adjusted seconds since the last interaction.
		double calSec = (DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - tempMonsterData.lastTimeInteractWithMonster).TotalSeconds;

		// Seconds for stamina to climb back to 500 at 1 point per 15 seconds, or 0 if it was
		// already at 500 or more. For example, stamina 300 gives 200 * 15 = 3000 seconds.
		double isLowStaminaFifthTime = 0;
		if (tempMonsterData.stamina < 500)
		{
			isLowStaminaFifthTime = Mathf.Clamp (500 - tempMonsterData.stamina, 0, 1000) * 15;
		}

		// This is the number of satiety points lost between the last meal and the last
		// interaction, at one point per two minutes.
		double monsterSatieties = (int)((tempMonsterData.lastTimeInteractWithMonster - tempMonsterData.lastTimeMonsterEat).TotalMinutes/2);


		// satietyClap is the satiety at the moment of the last interaction, or 0 if the meal had
		// already run out by then.
		int satietyClap = 0;
		if (monsterSatieties < tempMonsterData.satietiesLastEat)
		{
			satietyClap = Mathf.Clamp (tempMonsterData.satietiesLastEat - (int)monsterSatieties, 0, 1000);
		}

		double isLowSatietyTwoHour = 0;
		// This is the seconds satiety stays above 500 while falling one point per 120 seconds. For
		// example, satietyClap 620 gives 120 * 120 = 14400 seconds.
		if (satietyClap > 500)
		{
			isLowSatietyTwoHour = Mathf.Clamp (satietyClap - 500, 0, 1000) * 120;
		}

		// Health starts from the saved value. It gains only over the stretch when stamina is back
		// above 500 and satiety is still above 500.
		tempMonster.health = tempMonsterData.health;
		if (isLowStaminaFifthTime <= calSec)
		{

			// The satiety window is capped at the time away.
			if (isLowSatietyTwoHour > calSec)
			{
				isLowSatietyTwoHour = calSec;
			}

			// The regeneration stretch is the satiety window minus the stamina recovery time, at 1
			// health per 3600 seconds. For example, calSec 20000, stamina 300 (3000 s) and
			// satietyClap 620 (14400 s) give 11400 seconds and +3 health.
			double regenSec = 0;
			if (isLowSatietyTwoHour > isLowStaminaFifthTime)
			{
				regenSec = isLowSatietyTwoHour - isLowStaminaFifthTime;
			}

			tempMonster.health = Mathf.Clamp (tempMonsterData.health + (int)(regenSec / 3600), 0, 1000);
		}

		isLowSatietyTwoHour = 0;
		// This reuses the variable as the seconds until satiety reaches zero, at 120 seconds per
		// point.
		if (satietyClap > 0)
		{
			isLowSatietyTwoHour = satietyClap * 120;
		}

		// Only the part of the offline span spent at zero satiety costs health: one point per
		// 18000 seconds. For example, 40000 s offline with satietyClap 100 gives (40000 - 12000) /
		// 18000 = 1 point lost.
		double calDecreaseHealthSec = 0;
		if (calSec > isLowSatietyTwoHour)
		{
			calDecreaseHealthSec = calSec - isLowSatietyTwoHour;
		}

		// This starts from the regenerated value set above, so the loss stacks on it.
		tempMonster.health = Mathf.Clamp (tempMonster.health - (int)(calDecreaseHealthSec / 18000), 0, 1000);

		// Happiness loses 1 per 600 seconds after the first hour away, down to 100, and only when
		// the saved value is above 100. Otherwise the Monster keeps the value it already had. For
		// example, 7200 seconds away costs 6 points.
		if (calSec > 3600)
		{
			double tempHappinessCalc = calSec - 3600;

			if (tempMonsterData.happiness > 100)
			{
				tempMonster.happiness = Mathf.Clamp (tempMonsterData.happiness - (int)(tempHappinessCalc / 600), 100, 1000);
			}
		}

		// Stamina gains calSec/15 on top of the saved value, up to 1000. For example, 1500 seconds
		// away adds 100.
		tempMonster.stamina = Mathf.Clamp ((int)(tempMonsterData.stamina + (calSec/15)), 0, 1000);

		// After a week away, friendship drops 10 for each full day beyond the week. For example, 8
		// days away costs 10. A shorter absence leaves the Monster's current friendship unchanged.
		if (calSec > 604800)
		{
			double extactcalSec = calSec - 604800;

			tempMonster.friendship = Mathf.Clamp (tempMonsterData.friendship - (int)(extactcalSec/86400) * 10, 0, 1000);
		}

		// Current satiety uses the same decay of one point per two minutes since the last meal,
		// clamped to 0 to 1000.
		if (PlayerLocalData.Instance)
		{
			tempMonster.satieties = Mathf.Clamp (tempMonsterData.satietiesLastEat - (int)((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - tempMonsterData.lastTimeMonsterEat).TotalMinutes/2), 0, 1000);
		}

		if (tempMonsterData.health < 100)
		{
			tempMonster.status = MonsterStatus.Exhausted;
		}
	}

	/// <summary>
	/// Changes the audio source2 volumn.
	/// </summary>
	/// <returns>The audio source2 volumn.</returns>
	/// <param name="isOpenUI">If set to <c>true</c> is open UI.</param>
	public IEnumerator changeAudioSource2Volumn (bool isOpenUI)
	{
		// Crossfades the two background tracks by 0.1 volume per frame, up to the BGMVolumn value
		// in PlayerPrefs. Opening a panel fades source 1 out and source 2 in, and closing does the
		// reverse. For example, a target volume of 0.6 takes six frames.
		if (isOpenUI)
		{
			// PlayerPrefs.GetFloat returns 0 when BGMVolumn was never saved, and in that case the
			// opening loop does not run.
			while (FarmReference.Instance.bgmAudioSource2.volume < PlayerPrefs.GetFloat ("BGMVolumn"))
			{
				FarmReference.Instance.bgmAudioSource1.volume -= 0.1f;
				if (FarmReference.Instance.bgmAudioSource1.volume < 0)
				{
					FarmReference.Instance.bgmAudioSource1.volume = 0;
				}

				FarmReference.Instance.bgmAudioSource2.volume += 0.1f;
				if (FarmReference.Instance.bgmAudioSource2.volume > PlayerPrefs.GetFloat ("BGMVolumn"))
				{
					FarmReference.Instance.bgmAudioSource2.volume = PlayerPrefs.GetFloat ("BGMVolumn");
				}
				yield return null;
			}
		} else
		{
			// Closing runs until source 2 is silent. Source 1 rises by the same steps but is
			// capped at the saved volume.
			while (FarmReference.Instance.bgmAudioSource2.volume > 0)
			{
				FarmReference.Instance.bgmAudioSource2.volume -= 0.1f;
				if (FarmReference.Instance.bgmAudioSource2.volume < 0)
				{
					FarmReference.Instance.bgmAudioSource2.volume = 0;
				}

				FarmReference.Instance.bgmAudioSource1.volume += 0.1f;
				if (FarmReference.Instance.bgmAudioSource1.volume > PlayerPrefs.GetFloat ("BGMVolumn"))
				{
					FarmReference.Instance.bgmAudioSource1.volume = PlayerPrefs.GetFloat ("BGMVolumn");
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// Shows the feeling bar.
	/// </summary>
	/// <returns>The feeling bar.</returns>
	/// <param name="showText">Show text.</param>
	public IEnumerator showFeelingBar (string showText)
	{
		// Shows the message only when no panel and no info view is up, or whenever the item panel
		// is open. && binds tighter than ||, so an open item panel overrides the other two checks.
		if (!isUIDisplay && !isShowInfo || FarmReference.Instance.itemUI.activeSelf)
		{
			TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite> ().gameObject, 0.5f, new Color (0, 0, 0, 0.4f));
			TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel> ().gameObject, 0.5f, new Color (1, 1, 1, 1));
			FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel> ().text = showText;

			// After 5 seconds, the bar fades out only if its colors still hold the shown values. A
			// fade already started elsewhere in the meantime, as ViewNextMonster does, is left
			// alone.
			yield return new WaitForSeconds (5f);

			if (FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite> ().color == new Color (0, 0, 0, 0.4f))
			{
				TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UISprite> ().gameObject, 0.5f, new Color (0, 0, 0, 0));
			}

			if (FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel> ().color == new Color (1, 1, 1, 1))
			{
				TweenColor.Begin (FarmReference.Instance.feelingUI.GetComponentInChildren<UILabel> ().gameObject, 0.5f, new Color (1, 1, 1, 0));
			}
		}
	}

	/// <summary>
	/// Shows the notice user interface.
	/// </summary>
	/// <returns>The notice user interface.</returns>
	/// <param name="showText">Show text.</param>
	public IEnumerator showNoticeUI (string showText)
	{
		// Shows the notice for 10 seconds. A second call within that time replaces the text, and
		// the first call's timer still hides the panel.
		FarmReference.Instance.noticeLabel.text = showText;
		NGUITools.SetActiveSelf (FarmReference.Instance.noticeUI, true);
		yield return new WaitForSeconds (10f);
		NGUITools.SetActiveSelf (FarmReference.Instance.noticeUI, false);
	}

	// isLikeFood values for showEatingEffect: above 0 hearts, 0 music notes, below 0 upset.
	public static class AddFeelEffectType { public const int Delightfully = 1, Normal = 0, Sad = -1; }

	/// <summary>
	/// Shows the eating effect.
	/// </summary>
	/// <returns>The eating effect.</returns>
	/// <param name="itemData">Item data.</param>
	/// <param name="monIndex">Mon index.</param>
	/// <param name="isLikeFood">Is like food.</param>
	public IEnumerator showEatingEffect (ItemData itemData, int monIndex, int isLikeFood)
	{
		// isActingEmotionMonster stays true for the whole food emotion plus 2 seconds, after which
		// allScreenWall is dropped.
		isActingEmotionMonster = true;
		yield return StartCoroutine (monsterInFarm [monIndex].GetComponent<MonsterFarmControl> ().PlayMonsterEatFoodEmotion (itemData, isLikeFood));
		yield return new WaitForSeconds (2f);
		FarmReference.Instance.allScreenWall.SetActive (false);
		isActingEmotionMonster = false;
	}

	/// <summary>
	/// Shows the potion effect.
	/// </summary>
	/// <returns>The potion effect.</returns>
	/// <param name="itemData">Item data.</param>
	/// <param name="monIndex">Mon index.</param>
	public IEnumerator showPotionEffect (ItemData itemData, int monIndex)
	{
		isActingEmotionMonster = true;
		yield return StartCoroutine (monsterInFarm [monIndex].GetComponent<MonsterFarmControl> ().PlayMonsterEatPotionEmotion (itemData));
		yield return new WaitForSeconds (2f);

		// The wall stays up while a delayed warning is pending, because showWarningDelay drops it
		// when the warning appears.
		if (!isShowWarningDelay)
		{
			FarmReference.Instance.allScreenWall.SetActive (false);
		}

		isActingEmotionMonster = false;
	}

	/// <summary>
	/// Shows the warning delay.
	/// </summary>
	/// <returns>The warning delay.</returns>
	/// <param name="textValue">Text value.</param>
	/// <param name="delayTime">Delay time.</param>
	public IEnumerator showWarningDelay (string textValue, float delayTime)
	{
		// Starts the three-argument version with an OK button as a separate coroutine and finishes
		// after one frame, without waiting for the delay.
		StartCoroutine (showWarningDelay (textValue, "OK", delayTime));
		yield return null;
	}

	/// <summary>
	/// Shows the warning delay.
	/// </summary>
	/// <returns>The warning delay.</returns>
	/// <param name="textValue">Text value.</param>
	/// <param name="buttonText">Button text.</param>
	/// <param name="delayTime">Delay time.</param>
	public IEnumerator showWarningDelay (string textValue, string buttonText, float delayTime)
	{
		// isShowWarningDelay covers exactly the wait, so a showPotionEffect that ends during it
		// leaves the wall up.
		isShowWarningDelay = true;

		yield return new WaitForSeconds (delayTime);

		isShowWarningDelay = false;

		FarmReference.Instance.allScreenWall.SetActive (false);

		showWarningUI (textValue, buttonText);
	}

	/// <summary>
	/// Shows the warning user interface.
	/// </summary>
	/// <param name="value">Value.</param>
	public void showWarningUI (string value)
	{
		// Shows the warning text with an OK button. The other overloads differ only in the button
		// text or in hiding the button.
		FarmReference.Instance.allScreenWall.SetActive (true);

		NGUITools.SetActiveSelf (FarmReference.Instance.warningUI, true);
		FarmReference.Instance.warningLabel.text = value;
		NGUITools.SetActiveSelf (FarmReference.Instance.warningButtonLabel.transform.parent.gameObject, true);
		FarmReference.Instance.warningButtonLabel.text = "OK";

		FarmReference.Instance.allScreenWall.SetActive (false);
	}

	/// <summary>
	/// Shows the warning user interface.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="buttonValue">Button value.</param>
	public void showWarningUI (string value, string buttonValue)
	{
		FarmReference.Instance.allScreenWall.SetActive (true);

		NGUITools.SetActiveSelf (FarmReference.Instance.warningUI, true);
		FarmReference.Instance.warningLabel.text = value;
		NGUITools.SetActiveSelf (FarmReference.Instance.warningButtonLabel.transform.parent.gameObject, true);
		FarmReference.Instance.warningButtonLabel.text = buttonValue;

		FarmReference.Instance.allScreenWall.SetActive (false);
	}

	/// <summary>
	/// Shows the warning user interface.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="isShowOKButton">If set to <c>true</c> is show O kay button.</param>
	public void showWarningUI (string value, bool isShowOKButton)
	{
		FarmReference.Instance.allScreenWall.SetActive (true);

		NGUITools.SetActiveSelf (FarmReference.Instance.warningUI, true);
		FarmReference.Instance.warningLabel.text = value;
		// false hides the button's parent object, so the warning shows no button.
		NGUITools.SetActiveSelf (FarmReference.Instance.warningButtonLabel.transform.parent.gameObject, isShowOKButton);
		FarmReference.Instance.warningButtonLabel.text = "OK";

		FarmReference.Instance.allScreenWall.SetActive (false);
	}

	/// <summary>
	/// Shows the new skill UI.
	/// </summary>
	/// <param name="learnedSkill">Learned skill.</param>
	public void showNewSkillUI (MonsterSkill learnedSkill)
	{
		// Announces the learned skill for the monster in view. The skill's name is used both as
		// the label text and as the sprite name.
		FarmReference.Instance.allScreenWall.SetActive (true);

		NGUITools.SetActiveSelf (FarmReference.Instance.newSkillUI, true);
		FarmReference.Instance.newSkillUIHeadLabel.text = targetMonster.monsterName + " has learned";
		FarmReference.Instance.newSkillUISkillLabel.text = learnedSkill.ToString ();
		FarmReference.Instance.newSkillUISprite.spriteName = learnedSkill.ToString ();

		FarmReference.Instance.allScreenWall.SetActive (false);
	}

	/// <summary>
	/// Popup the achievement.
	/// </summary>
	/// <returns>The achievement.</returns>
	/// <param name="achievementNumber">Achievement number.</param>
	public IEnumerator PopupAchievement (int achievementNumber)
	{

		// Popups queue. This one first waits for any hatching wall in an open egg tray or egg
		// generator, then for any popup already on screen.
		if (FarmReference.Instance.eggTrayUI.activeSelf)
		{
			while (EggTrayManager.Instance.wallWhiteHatching.activeSelf)
			{
				yield return null;
			}
		}

		if (FarmReference.Instance.eggGenUI.activeSelf)
		{
			while (AnimateEggGenPanel.Instance.wallWhiteHatching.activeSelf)
			{
				yield return null;
			}
		}

		while (FarmReference.Instance.achievementPopupPanel.activeSelf)
		{
			yield return null;
		}

		NGUITools.SetActiveSelf (FarmReference.Instance.medalPopupSpriteParent, false);
		NGUITools.SetActiveSelf (FarmReference.Instance.achievementPopupSpriteParent, true);
		NGUITools.SetActiveSelf (FarmReference.Instance.achievementPopupPanel, true);
		FarmReference.Instance.headPopupTitle.text = "Achievement unlock";

		AchievementData achievementData = AchievementLocalData.Instance.GetLocalData (achievementNumber);
		FarmReference.Instance.achievementPopupTitle.text = achievementData.showName;
		// A nonzero gold reward is shown and plays the coin sound. Otherwise the reward is looked
		// up as a theme and the theme's name is shown.
		if (achievementData.goldReward != 0)
		{
			FarmReference.Instance.achievementPopupReward.text = achievementData.goldReward + " golds";

			gotMoneyPlaySound ();
		} else
		{
			ThemeData themeData = ThemeLocalData.Instance.GetLocalData (achievementData.themeReward);
			FarmReference.Instance.achievementPopupReward.text = themeData.showName;
		}
		// Achievement sprites are named achievement followed by the achievement number.
		FarmReference.Instance.achievementPopupSprite.spriteName = "achievement" + achievementNumber;

		// The popup closes itself after 2 seconds, which lets the next queued popup through.
		yield return new WaitForSeconds (2f);
		NGUITools.SetActiveSelf (FarmReference.Instance.achievementPopupPanel, false);
	}

	/// <summary>
	/// Popup the medal.
	/// </summary>
	/// <returns>The medal.</returns>
	/// <param name="medalDetail">Medal detail.</param>
	public IEnumerator PopupMedal (ScoreEntry medalDetail)
	{
		// The new-medal flag is set at once, before the popup waits in the queue.
		AnimateAchievementPanel.Instance.isGotNewMedal = true;
		if (FarmReference.Instance.eggTrayUI.activeSelf)
		{
			while (EggTrayManager.Instance.wallWhiteHatching.activeSelf)
			{
				yield return null;
			}
		}

		if (FarmReference.Instance.eggGenUI.activeSelf)
		{
			while (AnimateEggGenPanel.Instance.wallWhiteHatching.activeSelf)
			{
				yield return null;
			}
		}

		while (FarmReference.Instance.achievementPopupPanel.activeSelf)
		{
			yield return null;
		}

		NGUITools.SetActiveSelf (FarmReference.Instance.medalPopupSpriteParent, true);
		NGUITools.SetActiveSelf (FarmReference.Instance.achievementPopupSpriteParent, false);
		NGUITools.SetActiveSelf (FarmReference.Instance.achievementPopupPanel, true);

		string medalTypeString = string.Empty;
		Color medalColor = Color.white;
		int goldReceive;
		// Score picks the tier: scores 0 to 4 map to 5, 25, 100, 500 and 1000 gold, and any other
		// score falls back to the lowest tier. The gold amount here is only displayed.
		switch (medalDetail.Score)
		{
		case 0:
			goldReceive = 5;
			medalTypeString = "Stone";
			medalColor = new Color (0, 0, 0, 100f / 255f);
			break;
		case 1:
			goldReceive = 25;
			medalTypeString = "Bronze";
			medalColor = new Color (196f / 255f, 135f / 255f, 83f / 255f, 130f / 255f);
			break;
		case 2:
			goldReceive = 100;
			medalTypeString = "Silver";
			medalColor = new Color (116f / 255f, 149f / 255f, 175f / 255f, 130f / 255f);
			break;
		case 3:
			goldReceive = 500;
			medalTypeString = "Gold";
			medalColor = new Color (234f / 255f, 191f / 255f, 40f / 255f, 200f / 255f);
			break;
		case 4:
			goldReceive = 1000;
			medalTypeString = "Diamond";
			medalColor = new Color (148f / 255f, 186f / 255f, 196f / 255f, 130f / 255f);
			break;
		default:
			goldReceive = 5;
			medalTypeString = "Stone";
			medalColor = new Color (0, 0, 0, 100f / 255f);
			break;
		}

		FarmReference.Instance.headPopupTitle.text = "Medal unlock";
		// The genus in the title comes from passing the entry's Name to GetIntCompareData and
		// casting the result to MonsterGenus.
		FarmReference.Instance.achievementPopupTitle.text = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData (true, medalDetail.Name) + " " + medalTypeString + " Medal";
		FarmReference.Instance.achievementPopupReward.text = goldReceive + " golds";

		gotMoneyPlaySound ();

		FarmReference.Instance.medalPopupTypeSprite.spriteName = medalTypeString + "_medal";
		FarmReference.Instance.medalPopupTypeSprite.MakePixelPerfect ();
		FarmReference.Instance.medalPopupGenusSprite.spriteName = medalDetail.Name;
		FarmReference.Instance.medalPopupGenusSprite.color = medalColor;
		FarmReference.Instance.medalPopupGenusSprite.MakePixelPerfect ();

		yield return new WaitForSeconds (2f);
		NGUITools.SetActiveSelf (FarmReference.Instance.achievementPopupPanel, false);
	}

	/// <summary>
	/// Loads the battle scene.
	/// </summary>
	public void LoadBattleScene ()
	{
		// Blocks input and shows the loading panel, reports any pending tap session, then loads
		// the battle scene asynchronously.
		FarmReference.Instance.allScreenWall.SetActive (true);
		NGUITools.SetActiveSelf (FarmReference.Instance.loadScenePanel, true);

		if (hasTapMonster && PlayerLocalData.Instance)
		{
			float tapTime = (float)(DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - startTapTime).TotalSeconds;
			PlayerLocalData.Instance.PlayWithMonster (targetCameraMonster, tapTime, tapCount);
			hasTapMonster = false;
		}

		// Tutorial step 5 loads BattleTutorial unless battleMode is 2. Every other case loads
		// Battle.
		if (PlayerLocalData.Instance.data.tutorialStep == 5 && PlayerLocalData.Instance.battleMode != 2)
		{
			Application.LoadLevelAsync ("BattleTutorial");
		} else
		{
			Application.LoadLevelAsync ("Battle");
		}
	}

	/// <summary>
	/// Sets the effect train potion.
	/// </summary>
	/// <returns>The effect train potion.</returns>
	/// <param name="monIndex">Mon index.</param>
	/// <param name="itemData">Item data.</param>
	public IEnumerator SetEffectTrainPotion (int monIndex, ItemData itemData)
	{
		
		// Waits 0.3 seconds, replaces any existing boost particle with a new one, and places it
		// the same way SetupMonster does.
		yield return new WaitForSeconds (0.3f);

		Transform tempTransform = monsterInFarm [monIndex].transform;

		// Only the first child whose name contains star_particle_ is removed before the new effect
		// is added.
		for (int i = 0; i < tempTransform.childCount; i++)
		{
			if (tempTransform.GetChild (i).name.Contains ("star_particle_"))
			{
				Destroy (tempTransform.GetChild (i).gameObject);
				break;
			}
		}

		GameObject effectTraining;
		// The choice of effect uses the item's duration rather than the saved
		// trainHourEffectValue, with the same 24-hour split.
		if (itemData.itemDurationHour > 24)
		{
			effectTraining = (GameObject)Instantiate (galaxticPotionEffect);
		} else
		{
			effectTraining = (GameObject)Instantiate (starryPotionEffect);
		}

		effectTraining.transform.parent = tempTransform;

		Vector3 tempVec3 = new Vector3 ();
		for (int i = 0; i < tempTransform.childCount; i++)
		{
			if (tempTransform.GetChild (i).name.Contains ("CamAim"))
			{
				tempVec3.x = tempTransform.GetChild (i).localPosition.x;
				tempVec3.z = tempTransform.GetChild (i).localPosition.z;
			}

			if (tempTransform.GetChild (i).name.Contains ("BodyAttack"))
			{
				tempVec3.y = tempTransform.GetChild (i).localPosition.y;
			}
		}

		effectTraining.transform.localPosition = tempVec3;
	}

	/// <summary>
	/// Changes the age monster prefab.
	/// </summary>
	/// <returns>The age monster prefab.</returns>
	/// <param name="monIndex">Mon index.</param>
	/// <param name="monsterData">Monster data.</param>
	public IEnumerator changeAgeMonsterPrefab (int monIndex, MonsterData monsterData)
	{
		
		// After 2 seconds, rebuilds a monster from the prefab for its current age stage. The new
		// object takes the old one's position and replaces it in monsterInFarm, so the monster
		// keeps its index.
		yield return new WaitForSeconds (2f);

		// The age stage uses the same day thresholds as the one-argument SetupMonster.
		int tempAge;
		if (monsterData.isOverRideAge)
		{
			tempAge = monsterData.ageOverRide;
		} else
		{
			if ((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 1)
			{
				tempAge = 0;
			} else if ((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.birthDate).Days <= 4)
			{
				tempAge = 1;
			} else
			{
				tempAge = 2;
			}
		}

		// The new object is created 1000 units below the farm and moved to the old monster's
		// position further down.
		Vector3 tempPosition = new Vector3 (0, -1000, 0);
		GameObject tempObj = (GameObject)Instantiate (MonsterPrefabsLocalData.Instance.GetLocalData (monsterData.genus.ToString ()).prefab [tempAge], tempPosition, Quaternion.identity);
		tempObj.transform.parent = groupMonster;

		foreach (Renderer childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>())
		{
			if (childRenderer.name.Contains ("shadow_prefab"))
			{
				continue;
			}

			childRenderer.material.SetTexture ("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData (false, (int)monsterData.species).outlineTexture);
			childRenderer.material.SetTexture ("_MainTex", MonsterParameterLocalData.Instance.GetLocalData (false, (int)monsterData.species).skinTexture);

			Color baseColorTemp = ThemeLocalData.Instance.GetLocalData (playerData.currentThemeID).fogColor;
			float baseColorFloat = (0.2126f * baseColorTemp.r + 0.7152f * baseColorTemp.g + 
				0.0722f * baseColorTemp.b + 1) / 2.0f;
			if (monsterData.species == MonsterSpecies.Aetherius)
			{
				baseColorFloat = 1;
			}
			if (childRenderer.material.HasProperty ("_Color"))
			{
				baseColorTemp = new Color (baseColorFloat, baseColorFloat, baseColorFloat, childRenderer.material.GetColor ("_Color").a);
				baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);

				if (monsterData.species == MonsterSpecies.Gelata || monsterData.species == MonsterSpecies.Fervidus || 
					monsterData.species == MonsterSpecies.Fumus || monsterData.species == MonsterSpecies.Spiritus || 
					monsterData.species == MonsterSpecies.Electrica || monsterData.species == MonsterSpecies.Ion || 
					monsterData.species == MonsterSpecies.Neon || monsterData.species == MonsterSpecies.Plasma)
				{
					baseColorTemp.a = baseColorTemp.a / 2;
				}
				if (monsterData.species == MonsterSpecies.Literati)
				{
					baseColorTemp.a = 0.3f;
				}
				if (monsterData.species == MonsterSpecies.Nova)
				{
					baseColorTemp.a = baseColorTemp.a / 1.5f;
				}

				childRenderer.material.SetColor ("_Color", baseColorTemp);
			}

			if (childRenderer.material.HasProperty ("_OutlineColor"))
			{
				baseColorTemp = MonsterParameterLocalData.Instance.GetLocalData (false, (int)monsterData.species).outlineColor;

				if (monsterData.species == MonsterSpecies.Electrica || monsterData.species == MonsterSpecies.Ion || 
					monsterData.species == MonsterSpecies.Neon || monsterData.species == MonsterSpecies.Plasma)
				{
					baseColorTemp.a = baseColorTemp.a / 2;
				}
				if (monsterData.species == MonsterSpecies.Nova)
				{
					baseColorTemp.a = baseColorTemp.a / 1.5f;
				}

				baseColorTemp = HelperClass.AdjustColorBrightness (baseColorTemp);

				childRenderer.material.SetColor ("_OutlineColor", baseColorTemp);

				// Here Literati's outline is doubled only on materials that also have
				// _OutlineColor.
				if (monsterData.species == MonsterSpecies.Literati)
				{
					if (childRenderer.material.HasProperty ("_Outline"))
					{
						childRenderer.material.SetFloat ("_Outline", childRenderer.material.GetFloat ("_Outline") * 2);
					}
				}
			}
		}

		Monster tempMonster = tempObj.GetComponent<Monster> ();
		tempMonster.monsterName = monsterData.monsterName;
		tempMonster.genus = monsterData.genus;
		tempMonster.species = monsterData.species;
		tempMonster.sex = monsterData.sex;
		tempMonster.strengthTraining = monsterData.strengthTraining;
		tempMonster.magicTraining = monsterData.magicTraining;
		tempMonster.defenseTraining = monsterData.defenseTraining;
		tempMonster.immunityTraining = monsterData.immunityTraining;
		tempMonster.speedTraining = monsterData.speedTraining;
		tempMonster.accuracyTraining = monsterData.accuracyTraining;
		tempMonster.evasionTraining = monsterData.evasionTraining;
		tempMonster.skillTraining = monsterData.skillTraining;
		tempMonster.happiness = monsterData.happiness;
		tempMonster.health = monsterData.health;
		tempMonster.friendship = monsterData.friendship;
		tempMonster.stamina = monsterData.stamina;
		// Satiety gets the same decay of one point per two minutes as in SetupMonster.
		tempMonster.satieties = monsterData.satietiesLastEat - (int)((DateTime.UtcNow.AddSeconds (PlayerLocalData.Instance.serverDateTimeDiff) - monsterData.lastTimeMonsterEat).TotalMinutes/2);

		tempMonster.birthDate = monsterData.birthDate;
		tempMonster.status = monsterData.status;
		tempMonster.skillActive = monsterData.skillActive;
		tempMonster.skillSet = monsterData.skillSet;
		tempMonster.likeFood = monsterData.likeFood;
		tempMonster.dislikeFood = monsterData.dislikeFood;
		tempMonster.isOverRideAge = monsterData.isOverRideAge;
		tempMonster.ageOverRide = monsterData.ageOverRide;
		tempMonster.reCalculateStatus ();

		HelperClass.AssignMonsterParticle (tempObj.GetComponent<Monster> ());

		Vector3 tempVec3 = new Vector3 (0, UnityEngine.Random.Range (0f, 360f), 0);
		tempObj.transform.eulerAngles = tempVec3;

		if (monsterData.isTrainPartTimeActive)
		{
			GameObject effectTraining;
			if (monsterData.trainHourEffectValue > 24)
			{
				effectTraining = (GameObject)Instantiate (galaxticPotionEffect);
			} else
			{
				effectTraining = (GameObject)Instantiate (starryPotionEffect);
			}

			effectTraining.transform.parent = tempObj.transform;

			tempVec3 = new Vector3 ();
			for (int i = 0; i < tempObj.transform.childCount; i++)
			{
				if (tempObj.transform.GetChild (i).name.Contains ("CamAim"))
				{
					tempVec3.x = tempObj.transform.GetChild (i).localPosition.x;
					tempVec3.z = tempObj.transform.GetChild (i).localPosition.z;
				}

				if (tempObj.transform.GetChild (i).name.Contains ("BodyAttack"))
				{
					tempVec3.y = tempObj.transform.GetChild (i).localPosition.y;
				}
			}

			effectTraining.transform.localPosition = tempVec3;
		}

		tempObj.AddComponent<MonsterFarmControl> ();

		// The old object is destroyed and its slot in monsterInFarm is reused.
		tempObj.transform.position = monsterInFarm [monIndex].transform.position;
		Destroy (monsterInFarm [monIndex]);
		monsterInFarm [monIndex] = tempObj;


		// The rebuilt monster becomes targetMonster, which restarts the status count on that
		// coroutine's next frame.
		targetMonster = monsterInFarm [monIndex].GetComponent<Monster> ();

		monsterInFarm [targetCameraMonster].layer = LayerMask.NameToLayer ("RaycastHitLayer");
		tempObj.SetActive (true);
	}

	/// <summary>
	/// Adds the monster to farm.
	/// </summary>
	/// <returns>The monster to farm.</returns>
	/// <param name="monData">Mon data.</param>
	public IEnumerator AddMonsterToFarm (MonsterData monData)
	{
		// Adds the new monster at the end of monsterInFarm and, one frame later, moves the view to
		// it.
		monsterInFarm.Add (SetupMonster (monData));
		yield return null;
		ViewMonsterAt (monsterInFarm.Count - 1);
	}

	/// <summary>
	/// Sets the name of the F user.
	/// </summary>
	/// <param name="isFromStartScene">If set to <c>true</c> is from start scene.</param>
	public void setFBUserName (bool isFromStartScene)
	{
		// Requests the player's name through the Graph API path /me. CallbackUserName fills the
		// label when the reply arrives.
		FB.API ("/me?field=name", Facebook.HttpMethod.GET, CallbackUserName);
		if (isFromStartScene)
		{
			StartCoroutine (FadeStartScene ());
			StartCoroutine (StartPlayMusic ());
		}
	}

	/// <summary>
	/// Callbacks the user name.
	/// </summary>
	/// <param name="result">Result.</param>
	void CallbackUserName (FBResult result)
	{
		// The reply text is parsed as JSON. A reply that is not a JSON object leaves the label
		// unchanged.
		Dictionary<string, object> tempDictReturn = Facebook.MiniJSON.Json.Deserialize (result.Text) as Dictionary<string, object>;

		if (tempDictReturn != null)
		{
			FarmReference.Instance.playerNameLabel.text = tempDictReturn ["name"].ToString ();
		}
	}

	/// <summary>
	/// Logouts the form server.
	/// </summary>
	public void logoutFromServer ()
	{
		// Resets FBLOGINBF, logs out of the social session and disconnects from uLink.
		PlayerPrefs.SetInt ("FBLOGINBF", 0);
		FB.Logout ();
		uLink.Network.Disconnect ();
	}

	/// <summary>
	/// Pay money play sound.
	/// </summary>
	/// <param name="isCash">If set to <c>true</c> is cash.</param>
	public void payMoneyPlaySound (bool isCash)
	{
		// The silver sound plays on every payment, and the gold sound is layered on top for cash
		// payments.
		FarmReference.Instance.sfxAudioSource.PlayOneShot (FarmReference.Instance.loseSilver);
		if (isCash)
		{
			FarmReference.Instance.sfxAudioSource.PlayOneShot (FarmReference.Instance.loseGold);
		}
	}

	/// <summary>
	/// Gots the money play sound.
	/// </summary>
	public void gotMoneyPlaySound ()
	{
		FarmReference.Instance.sfxAudioSource.PlayOneShot (FarmReference.Instance.gotSilverAndGold);
	}

	/// <summary>
	/// Raises the click show hide UI event.
	/// </summary>
	public void OnClickShowHideUI ()
	{
		// Enters view mode. Every active panel and the HUD move off screen by offsets from their
		// current positions, and isShowViewMonster pauses the HUD timer. OnClickHideHideUI applies
		// the same offsets in reverse, so the two calls must alternate.
		isShowViewMonster = true;

		// The button stays disabled until view mode is left, so view mode cannot be entered twice
		// in a row.
		FarmReference.Instance.showHideUIButton.GetComponent<BoxCollider> ().enabled = false;

		TweenPosition.Begin (FarmReference.Instance.topUI, 0.5f, new Vector3 (0, 100, 0));
		Vector3 tempVec3 = FarmReference.Instance.threeButtonMenuUI.transform.localPosition;
		tempVec3.x -= 500;
		TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, 0.5f, tempVec3);

		tempVec3 = FarmReference.Instance.newMailIconObj.transform.localPosition;
		tempVec3.x += 500;
		TweenPosition.Begin (FarmReference.Instance.newMailIconObj, 0.5f, tempVec3);

		if (FarmReference.Instance.bottomUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.bottomUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.bottomUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.achievementUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.achievementUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.achievementUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.getCoinUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.getCoinUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.getCoinUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.itemUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.itemUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.itemUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.optionUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.optionUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.optionUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.shopUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.shopUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.shopUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.themeUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.themeUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.themeUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.battleUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.battleUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.battleUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.bookUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.bookUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.bookUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.breedingUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.breedingUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.breedingUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.eggGenUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.eggGenUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.eggGenUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.eggTrayUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.eggTrayUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.eggTrayUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.friendUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.friendUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.friendUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.mainMenuUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.mainMenuUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.mainMenuUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.monsterUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.monsterUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.monsterUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.trainingUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.trainingUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.trainingUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.worldwideUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.worldwideUI.transform.localPosition;
			tempVec3.y -= 800;
			TweenPosition.Begin (FarmReference.Instance.worldwideUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.previousButtonUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.previousButtonUI.transform.localPosition;
			tempVec3.x -= 500;
			TweenPosition.Begin (FarmReference.Instance.previousButtonUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.nextButtonUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.nextButtonUI.transform.localPosition;
			tempVec3.x += 500;
			TweenPosition.Begin (FarmReference.Instance.nextButtonUI, 0.5f, tempVec3);
		}

		// The back button appears after 0.5 seconds, the length of these tweens.
		StartCoroutine (ShowBackToNormalFocusUI ());
	}

	/// <summary>
	/// Raises the click hide hide UI event.
	/// </summary>
	public void OnClickHideHideUI ()
	{
		// Leaves view mode by moving each active element back by the offsets that
		// OnClickShowHideUI applied.
		isShowViewMonster = false;

		// Hiding the back button and re-enabling the show-hide button restores the pair's
		// alternation.
		NGUITools.SetActiveSelf (FarmReference.Instance.backtoNormalFocusUI, false);
		FarmReference.Instance.showHideUIButton.GetComponent<BoxCollider> ().enabled = true;

		TweenPosition.Begin (FarmReference.Instance.topUI, 0.5f, Vector3.zero);
		Vector3 tempVec3 = FarmReference.Instance.threeButtonMenuUI.transform.localPosition;
		tempVec3.x += 500;
		TweenPosition.Begin (FarmReference.Instance.threeButtonMenuUI, 0.5f, tempVec3);

		tempVec3 = FarmReference.Instance.newMailIconObj.transform.localPosition;
		tempVec3.x -= 500;
		TweenPosition.Begin (FarmReference.Instance.newMailIconObj, 0.5f, tempVec3);

		if (FarmReference.Instance.bottomUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.bottomUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.bottomUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.achievementUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.achievementUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.achievementUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.getCoinUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.getCoinUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.getCoinUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.itemUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.itemUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.itemUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.optionUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.optionUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.optionUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.shopUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.shopUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.shopUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.themeUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.themeUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.themeUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.battleUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.battleUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.battleUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.bookUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.bookUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.bookUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.breedingUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.breedingUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.breedingUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.eggGenUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.eggGenUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.eggGenUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.eggTrayUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.eggTrayUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.eggTrayUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.friendUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.friendUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.friendUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.mainMenuUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.mainMenuUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.mainMenuUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.monsterUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.monsterUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.monsterUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.trainingUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.trainingUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.trainingUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.worldwideUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.worldwideUI.transform.localPosition;
			tempVec3.y += 800;
			TweenPosition.Begin (FarmReference.Instance.worldwideUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.previousButtonUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.previousButtonUI.transform.localPosition;
			tempVec3.x += 500;
			TweenPosition.Begin (FarmReference.Instance.previousButtonUI, 0.5f, tempVec3);
		}

		if (FarmReference.Instance.nextButtonUI.activeSelf)
		{
			tempVec3 = FarmReference.Instance.nextButtonUI.transform.localPosition;
			tempVec3.x -= 500;
			TweenPosition.Begin (FarmReference.Instance.nextButtonUI, 0.5f, tempVec3);
		}
	}

	/// <summary>
	/// Shows the back to normal focus user interface.
	/// </summary>
	/// <returns>The back to normal focus user interface.</returns>
	IEnumerator ShowBackToNormalFocusUI ()
	{
		yield return new WaitForSeconds (0.5f);
		NGUITools.SetActiveSelf (FarmReference.Instance.backtoNormalFocusUI, true);
	}

	/// <summary>
	/// Clears the skillsetballoon.
	/// </summary>
	public void ClearSkillsetballoon ()
	{
		NGUITools.SetActiveSelf (FarmReference.Instance.skillBalloon, false);
	}

	/// <summary>
	/// Mores the game achievement unlock.
	/// </summary>
	public void MoreGameAchievementUnlock ()
	{
		if (!PlayerLocalData.Instance.data.achievementData.Contains (22) && !PlayerLocalData.Instance.data.themeInvent.Contains (31))
		{
			PlayerLocalData.Instance.data.achievementData.Add (22);
			PlayerLocalData.Instance.getAchievement (22);

			PlayerLocalData.Instance.data.themeInvent.Add (31);

			StartCoroutine (PopupAchievement (22));

			AnimateAchievementPanel.Instance.isGotNewAchievement = true;
		}
	}

	/// <summary>
	/// Sets the tween camera reference point.
	/// </summary>
	/// <param name="isShowUI">If set to <c>true</c> is show UI.</param>
	public void SetTweenCameraRef (bool isShowUI)
	{
		// Moves the camera's aim point between the height of the monster's CamAim child and half
		// that height, over hideUIDurationSpeed. true lowers it to half height and false raises it
		// back. For example, a CamAim at y 4 tweens the aim point to y 2 when a panel opens.
		Transform refTrans = Camera.main.GetComponent<CameraScript> ().refAimPoint;

		if (isShowUI)
		{
			for (int i = 0; i < targetMonster.transform.childCount; i++)
			{
				if (targetMonster.transform.GetChild (i).name.Contains ("CamAim"))
				{
					refTrans.position = targetMonster.transform.GetChild (i).position;

					Vector3 tweenPos = targetMonster.transform.GetChild (i).position;
					tweenPos.y = tweenPos.y / 2;
					TweenPosition.Begin (refTrans.gameObject, hideUIDurationSpeed, tweenPos);
				}
			}
		} else
		{
			for (int i = 0; i < targetMonster.transform.childCount; i++)
			{
				if (targetMonster.transform.GetChild (i).name.Contains ("CamAim"))
				{
					Vector3 refPos = targetMonster.transform.GetChild (i).position;
					refPos.y = refPos.y / 2;
					refTrans.position = refPos;

					TweenPosition.Begin (refTrans.gameObject, hideUIDurationSpeed, targetMonster.transform.GetChild (i).position);
				}
			}
		}

		// SetCameraLookAt keeps the camera turned toward the moving aim point for the same length
		// of time.
		StartCoroutine (SetCameraLookAt (hideUIDurationSpeed));
	}

	/// <summary>
	/// Sets the camera look at.
	/// </summary>
	/// <returns>The camera look at.</returns>
	/// <param name="lookTime">Look time.</param>
	IEnumerator SetCameraLookAt (float lookTime)
	{
		// The camera is re-aimed every frame until lookTime has passed. It only turns and never
		// moves.
		float tempTime = 0;
		Transform refTrans = mainCamera.GetComponent<CameraScript> ().refAimPoint;
		while (tempTime < lookTime)
		{
			mainCamera.transform.LookAt (refTrans);
			tempTime += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Shows the ask register facebook.
	/// </summary>
	public void ShowAskRegisterFacebook ()
	{
		NGUITools.SetActiveSelf (FarmReference.Instance.askConnectWithFacebookUI, true);
	}

	/// <summary>
	/// Raises the click register facebook button event.
	/// </summary>
	public void OnClickRegisterFacebookButtonWithGuest ()
	{
		// The social SDK is initialized on first use, and OnInitComplete then goes on to log in,
		// so both paths end in CallbackFBLogin.
		if (!OptionSetting.Instance.isInitFB)
		{
			FB.Init (OnInitComplete);
		} else
		{
			FB.Login ("email,public_profile,user_friends", CallbackFBLogin);
		}

		// allScreenWall is raised while the login is in progress.
		FarmReference.Instance.allScreenWall.SetActive (true);
	}

	/// <summary>
	/// Raises the init complete event.
	/// </summary>
	void OnInitComplete ()
	{
		
		// Marks the SDK as initialized, so later clicks go straight to login.
		Debug.Log ("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		OptionSetting.Instance.isInitFB = true;
		FB.Login ("email,public_profile,user_friends", CallbackFBLogin);
	}

	/// <summary>
	/// Callbacks the FB login.
	/// </summary>
	/// <param name="result">Result.</param>
	void CallbackFBLogin (FBResult result)
	{
		// On success, the guest account is registered under the social user id while the loading
		// panel shows. On failure, a warning appears. The prompt closes either way.
		if (FB.IsLoggedIn)
		{
			NGUITools.SetActiveSelf (FarmReference.Instance.loadScenePanel, true);
			PlayerLocalData.Instance.registerGuestToFB (FB.UserId);
		} else
		{
			showWarningUI ("Cannot connect to FB.");
		}

		NGUITools.SetActiveSelf (FarmReference.Instance.askConnectWithFacebookUI, false);
	}

	/// <summary>
	/// Checks the un read mail.
	/// </summary>
	public void CheckUnReadMail ()
	{
		// Counts unread text mail and gift mail together. The new-mail icon shows when the total
		// is at least one.
		int notReaded = 0;
		List<MailData> tempMailData = PlayerLocalData.Instance.data.mailBoxData.textMail;
		for (int i = 0; i < tempMailData.Count; i++)
		{
			if (!tempMailData [i].GetAlreadyRead ())
			{
				notReaded++;
			}
		}

		tempMailData = PlayerLocalData.Instance.data.mailBoxData.giftMail;
		for (int i = 0; i < tempMailData.Count; i++)
		{
			if (!tempMailData [i].GetAlreadyRead ())
			{
				notReaded++;
			}
		}

		if (notReaded > 0)
		{
			NGUITools.SetActiveSelf (FarmReference.Instance.newMailIconObj, true);
		} else
		{
			NGUITools.SetActiveSelf (FarmReference.Instance.newMailIconObj, false);
		}
	}

	void Update ()
	{
		// The Escape key, which Unity also reports for the Android back button, quits the
		// application.
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			Application.Quit ();
		}
	}
}
