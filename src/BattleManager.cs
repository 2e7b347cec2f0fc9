/*
 * Runs a one-on-one monster battle scene: it builds the camera rig, applies the chosen theme,
 * spawns the player's monster on the left (obj1) and the opponent on the right (obj2), and drives
 * the fight through chained coroutines. Outside multiplayer, Start sets up both fighters, plays
 * the preview, then starts CheckDistance, CountDownStart and CheckWinResult; CountDownStart in
 * turn unlocks input and starts the movement and HUD loops. In multiplayer, Start stops after
 * theming, and the string handlers (setupMultiplayerMonsterString, SetMovingString,
 * SetAttackString) build the opponent and replay its moves. The obj1/obj2 properties, their
 * Monster and MonsterBattleControl components, longestSkillSlot and the per-slot cost arrays are
 * shared state that every loop reads, so they must be assigned before those loops start.
 * CheckWinResult decides the outcome, swaps in the next monster in queue-based modes, reports
 * results and hands off to the end and reward screens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleManager : MonoBehaviour
{
	public Transform statusUIParent;
	public GameObject cameraPrefab;
	/// <summary>
	/// Camera rig components, looked up on the instantiated cameraPrefab in Awake and again in
	/// reStartMatchRoutine; CountDownStart enables both.
	/// </summary>
	public CenterObjectControl centerObjectControl { get; private set; }
	public RefObject refObject { get; private set; }
	/// <summary>
	/// Reparented under the camera rig in Awake so it travels with the camera; Update pins its
	/// height back to the value recorded in _childCameraBgStartPos.
	/// </summary>
	public GameObject childCameraBg;
	Vector3 _childCameraBgStartPos;

	public GameObject defaultUIPanel;
	public UISlider atkSlider;
	public UILabel mpPhysic;
	public UISlider magicSlider;
	public UILabel mpMagic;
	/// <summary>
	/// Displays (distance - 1) / 12, and UpdateUI and SetAttackAI read this value back to pick the
	/// active skill slot, so it acts as game state as well as display.
	/// </summary>
	public UISlider distanceSlider;
	public GameObject readyLabel;
	public GameObject startLabel;
	public GameObject endBattleResultWin;
	public GameObject endBattleResultLose;
	public GameObject endBattleResultTimeup;
	/// <summary>
	/// Copied into MonsterBattleControl.speed every time a monster is spawned or rebound, so a
	/// change only affects monsters set up afterwards.
	/// </summary>
	public float monsterRunSpeed;
	public UILabel obj1NameLabel;
	public UISlider obj1HPBar;
	public UILabel obj1HPLabel;
	public UILabel obj2NameLabel;
	public UISlider obj2HPBar;
	public UILabel obj2HPLabel;
	public GameObject timePanel;
	public UILabel timeLabel;

	public GameObject pauseAtTimePanel;
	public UILabel obj1LevelLabel;
	public UILabel obj2LevelLabel;

	public GameObject playerSwapMonsterObj;
	public UILabel playerSwapMonsterNameLabel;
	public UISprite playerSwapMonsterIconSprite;
	public UILabel playerSwapMonsterLevelLabel;

	public GameObject enemySwapMonsterObj;
	public UILabel enemySwapMonsterNameLabel;
	public UISprite enemySwapMonsterIconSprite;
	public UILabel enemySwapMonsterLevelLabel;

	public GameObject multiplayerMainPanel;

	public GameObject multiplayerHostPanel;
	public UILabel multiplayerHostLabel;

	public GameObject multiplayerClientPanel;
	public GameObject multiplayerClientWall;

	public GameObject multiplayerLostConnectionPanel;

	public Transform multiplayerButtonPanel;
	public GameObject multiplayerButtonPrefabs;
	
	public GameObject multiplayerFightAgainPanel;
	public GameObject waitForOtherTryAgainPanel;
	/// <summary>
	/// Set by SetAttack; while it is true every further SetAttack call returns at once, so it must
	/// be cleared by the code that finishes the attack before the next attack can start.
	/// </summary>
	public bool isAtkPhase { get; set; }
	public bool isAttackerLeft { get; set; }
	/// <summary>
	/// Records whether the latest attack was magic; CheckWinResult also uses it to decide whether
	/// the end-of-battle camera moves.
	/// </summary>
	public bool isAtkMagic { get; set; }
	public bool isAtkHit { get; set; }
	public GameObject obj1 { get; set; }
	public GameObject obj2 { get; set; }
	/// <summary>
	/// The children named exactly "CamAim"; PreviewBattle and CheckWinResult place the camera
	/// relative to them.
	/// </summary>
	public Transform obj1CameraAim { get; set; }
	public Transform obj2CameraAim { get; set; }
	/// <summary>
	/// The children whose name contains "BodyAttack"; CalculateDistance and SetStartPosition
	/// measure from these rather than from the monster roots.
	/// </summary>
	public Transform obj1Transform { get; set; }
	public Transform obj2Transform { get; set; }
	public MonsterBattleControl obj1MonsterBattleControl { get; set; }
	public MonsterBattleControl obj2MonsterBattleControl { get; set; }
	public Monster obj1Status { get; set; }
	public Monster obj2Status { get; set; }
	/// <summary>
	/// Number of skill slots in play, from 1 to 4: the higher of the two monsters' last non-empty
	/// slots, or 4 when obj1 has no skill at all. It caps the selected slot and sets the far limit
	/// in CheckDistance.
	/// </summary>
	public int longestSkillSlot { get; set; }
	public bool isObj1Win { get; set; }
	public bool isEndBattle { get; set; }
	public bool isGiveUp { get; set; }
	/// <summary>
	/// Starts at 99 in Start. In multiplayer Update counts it down to zero and shows it; in other
	/// modes Update stops it once it falls to 80 or below, so there it only measures the opening
	/// seconds.
	/// </summary>
	public float timeCountdown { get; set; }
	public bool isStartBattle { get; set; }

	/// <summary>
	/// Cost table for the player's (obj1) skill slots, filled only for indices below
	/// longestSkillSlot; UpdateUI dims a slot's sprite when the matching MP pool is under its cost.
	/// </summary>
	public bool[] isSkillPhysic = new bool[4];
	public int[] mpSkillUse = new int[4];

	public Collider wallInputCollider;
	public Camera uiCamera;
	public UISprite leftArrowSprite;
	public UISprite rightArrowSprite;

	/// <summary>
	/// Both must be true before CheckSetupMultiplayer starts the battle; EndBattleManager clears
	/// them again at the end of a multiplayer fight.
	/// </summary>
	public bool isMultiplayerPlayerReady { get; set; }
	public bool isMultiplayerEnemyReady { get; set; }
	/// <summary>
	/// Random values carried with attack messages: SetAttackMultiplayer stores the local one and
	/// SetAttackString the remote one; Awake and reStartMatch reset both to zero.
	/// </summary>
	public float randValueMultiplayerSelf { get; set; }
	public float randValueMultiplayerOther { get; set; }

	public GameObject damageLabelPrefab;
	public GameObject damageLabelCriticalPrefab;
	public GameObject damageLabelBlockPrefab;
	public GameObject damageLabelMissPrefab;
    public GameObject damageLabelParent;

    public bool tutorialAttackDone { get; set; }
    /// <summary>
    /// Gates both touch-movement loops; it is switched off during monster swaps and in
    /// EndBattleManager, and on again in CountDownStart and after a swap.
    /// </summary>
    public bool isAllowBattleInput { get; set; }
	
	public List<UISprite> skillSprites;
	public GameObject skillSelect;

	public GameObject fadeWall;
	/// <summary>
	/// Shared by both ControlDirectionButton loops, which overwrite them every frame.
	/// </summary>
	Ray ray;
	RaycastHit hit;

	/// <summary>
	/// Slot index the skillSelect highlight currently sits on; UpdateUI tweens the highlight only
	/// when the computed slot differs from it.
	/// </summary>
	public int skillSelectedSlot;

	/// <summary>
	/// Instance of the theme particle created in Start; destroyed before a new one is made.
	/// </summary>
	private GameObject _battleParticle;

	public Color tempColor;

	public List<GameObject> floorGlassBG;
	public List<GameObject> floorDirtBG;
	public GameObject floorBGOuter;

	/// <summary>
	/// Roots whose child UISprites get their atlas and sprite names switched to the current theme
	/// in Start.
	/// </summary>
	public List<Transform> BGBattleParent;

	public GameObject battleRewardPanel;
	public UILabel rewardDetailLabel;

	public GameObject fightNextSurvivalPanel;
	public UILabel fightNextSurvivalLabel;

	public GameObject battleRewardEventEggPanel;
	public UILabel battleRewardEventEggLabel;

	public GameObject SendToMailEventPanel;

	public GameObject monsterStatusPanel;
	public Transform previewStatusParent;
	public GameObject startBattleButton;

	//player data
	public UISprite playerIconSprite;
	public UILabel playerPreviewNameLabel;
	public UILabel playerPreviewRaceLabel;
	public UILabel playerPreviewLevelLabel;
	public UILabel playerPreviewStrengthLabel;
	public UILabel playerPreviewDefenseLabel;
	public UILabel playerPreviewMagicLabel;
	public UILabel playerPreviewImmunityLabel;
	public UILabel playerPreviewSpeedLabel;
	public UILabel playerPreviewAccuracyLabel;
	public UILabel playerPreviewEvasionLabel;
	public UILabel playerPreviewSkillLabel;
	public List<UISprite> playerPreviewSkillSprites;

	//enemy data
	public UISprite enemyIconSprite;
	public UILabel enemyPreviewNameLabel;
	public UILabel enemyPreviewRaceLabel;
	public UILabel enemyPreviewLevelLabel;
	public UILabel enemyPreviewStrengthLabel;
	public UILabel enemyPreviewDefenseLabel;
	public UILabel enemyPreviewMagicLabel;
	public UILabel enemyPreviewImmunityLabel;
	public UILabel enemyPreviewSpeedLabel;
	public UILabel enemyPreviewAccuracyLabel;
	public UILabel enemyPreviewEvasionLabel;
	public UILabel enemyPreviewSkillLabel;
	public List<UISprite> enemyPreviewSkillSprite;

	/// <summary>
	/// Set by multiplayerAfterSetCharacter: true only when the local random number is strictly
	/// larger than the peer's, so on a tie neither side is host.
	/// </summary>
	public bool isHostMultiplayer;

	public float MultiPlayerSelfRandNumber;
	
	/// <summary>
	/// Filled from field 18 of the setup message in setupMultiplayerMonsterString.
	/// </summary>
	public float MultiPlayerOtherRandNumber;

	public GameObject pausePanelUI;
	public GameObject achievementPanel;
	public UILabel achievementTitle;
	public UILabel achievementReward;
	public UISprite achievementSprite;

	public GameObject loadingUI;
	public GameObject miniLoadingUI;

	/// <summary>
	/// Reset to true in Start; any left-side attack with another skill clears it, and
	/// CheckWinResult grants achievement 26 only if it is still true on a win.
	/// </summary>
	public bool isUseOnlyRocket;

	public AudioSource bgmAudio1;
	public AudioSource bgmAudio2;
	public AudioSource bgmAudioFarm;
	public AudioSource sfxAudio;

	public AudioClip loseSilver;
	public AudioClip loseGold;
	public AudioClip gotSilverAndGold;
	public AudioClip missSFX;

	public GameObject festivalMonsterAppear;
    public GameObject EventEggMaterial;
    public List<Material> eggMat;
    /// <summary>
    /// Index of the current opponent in PlayerLocalData.Instance.enemyCurrentQueueData;
    /// EventSurvival reporting and reward text also use it as the count of defeated monsters.
    /// </summary>
    public int enemyCurrentQueueIndex;

    public GameObject tutorialFrame;
    public UILabel tutorialLabel;
    public GameObject tabToContinue;
    public GameObject MoveUI;
    public GameObject AttackUI;
    public GameObject SliderUI;

    /// <summary>
    /// Set in Awake, so the most recently awakened BattleManager is the one other code reaches.
    /// </summary>
    public static BattleManager Instance;
	/// <summary>
	/// Set by reStartMatchRoutine so the camera orbit at the end of CheckWinResult stops.
	/// </summary>
	bool _isRestart;

	void Awake () 
	{
		// Assigned first so that any code reaching BattleManager.Instance during this scene finds
		// this object.
		Instance = this;

		randValueMultiplayerSelf = 0;
		randValueMultiplayerOther = 0;

		obj1 = null;
		obj2 = null;
		
		// Builds the camera rig before anything else: the background's world position is saved
		// before reparenting, and CenterObjectControl is expected on the rig root while RefObject
		// is expected on its first child.
		_cameraObject = ((GameObject)Instantiate(cameraPrefab));
		_childCameraBgStartPos = childCameraBg.transform.position;
		childCameraBg.transform.parent = _cameraObject.transform;
		centerObjectControl = _cameraObject.GetComponent<CenterObjectControl>();
		refObject = _cameraObject.transform.GetChild(0).GetComponent<RefObject>();

		// Clean memory
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Runs as a coroutine so setup can wait on the preview. The order matters: theme, both
	/// monsters, slot table, start positions, preview, then the battle loops. In multiplayer it
	/// stops after theming and the monsters arrive later through the string handlers.
	/// </summary>
	IEnumerator Start()
	{
		Input.multiTouchEnabled = true;

		isUseOnlyRocket = true;

		// Time.timeScale is global and OnPauseButtonClick sets it to 0, so it is forced back to 1
		// before any WaitForSeconds-based coroutine starts.
		Time.timeScale = 1;

		isEndBattle = false;
		isGiveUp = false;

		StartCoroutine(StartPlayMusic());
		enemyCurrentQueueIndex = 0;

		NGUITools.SetActiveSelf(festivalMonsterAppear, false);

		// Both branches start the clock at 99; only multiplayer shows the time panel, other modes
		// show the pause panel instead.
		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer)
		{
			timeCountdown = 99;
			timeLabel.text = timeCountdown.ToString();

			NGUITools.SetActiveSelf(timePanel, true);
			NGUITools.SetActiveSelf(pauseAtTimePanel, false);
		}
			else
		{
			timeCountdown = 99;
			NGUITools.SetActiveSelf(timePanel, false);
			NGUITools.SetActiveSelf(pauseAtTimePanel, true);
		}
		// Enables wallInputCollider so touches are blocked until CountDownStart lifts it after the
		// countdown.
		SetNoInput(true);

		// The theme is chosen by later checks overriding earlier ones: the default id, then the
		// festival theme, then the friend's theme, then the mission theme, so a mission battle
		// always uses its own rule.
		ThemeData nowThemeData = ThemeLocalData.Instance.GetLocalData("TM0002");
		if (PlayerLocalData.Instance.data.isNowFestivalEvent)
		{
			nowThemeData = ThemeLocalData.Instance.GetLocalData(PlayerLocalData.Instance.data.festivalEventData.themeID);
		}
		if (PlayerLocalData.Instance.battleFromFriendFarm)
		{
			nowThemeData = ThemeLocalData.Instance.GetLocalData(PlayerLocalData.Instance.friendTheme);
			// Achievement 9 is granted once per save: list membership is checked first, then it is
			// recorded locally, shown, reported through getAchievement and paid out as 20 gold.
			if  ((!PlayerLocalData.Instance.data.achievementData.Contains(9)) && (!PlayerLocalData.Instance.isFriendPlayer) )
			{
				PlayerLocalData.Instance.data.achievementData.Add(9);
				StartCoroutine(PopupAchievement("Hey, I Just Met You.", "20 Golds", 9));	
				PlayerLocalData.Instance.getAchievement(9);
				PlayerLocalData.Instance.data.UpdateGold(20);
			}
		}
		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle)
		{
			// A mission whose battleThemeID contains "Default" uses the player's current theme;
			// any other value is looked up as a theme id.
			if (MissionLocalData.Instance.GetLocalData(PlayerLocalData.Instance.currentMissionID).battleThemeID.Contains("Default"))
			{
				nowThemeData = ThemeLocalData.Instance.GetLocalData(PlayerLocalData.Instance.data.currentThemeID);
			}
			else
			{
				nowThemeData = ThemeLocalData.Instance.GetLocalData(MissionLocalData.Instance.GetLocalData(PlayerLocalData.Instance.currentMissionID).battleThemeID);
			}
		}
		RenderSettings.skybox = nowThemeData.skybox;
		RenderSettings.fogColor = nowThemeData.fogColor;
		RenderSettings.fogDensity = nowThemeData.fogDensity;
		RenderSettings.fogStartDistance = nowThemeData.fogStart;
		RenderSettings.fogEndDistance = nowThemeData.fogEnd;
		// Floor materials come from the theme: glass floors get floorBattleMaterial directly, and
		// every renderer under each dirt floor gets floorDirtMaterial.
		for (int i = 0; i < floorGlassBG.Count; i++)
		{
			floorGlassBG[i].renderer.material = nowThemeData.floorBattleMaterial;
		}
		for (int i = 0; i < floorDirtBG.Count; i++)
		{
			foreach (Renderer child in floorDirtBG[i].GetComponentsInChildren<Renderer>())
			{
				child.material = nowThemeData.floorDirtMaterial;
			}
		}
		// Sprites on atlases whose name contains " 1" get the theme's unfogged atlas, the rest its
		// normal atlas. Names are rebuilt from the theme prefix plus the text after the last
		// underscore, so "rock_07" with prefix "ice" becomes "ice_07", while a name with no
		// underscore, such as "rock", becomes "ice_rock".
		for (int i = 0; i < BGBattleParent.Count; i++)
		{
			foreach (UISprite sprite in BGBattleParent[i].GetComponentsInChildren<UISprite>())
			{
				if (sprite.atlas.name.Contains(" 1"))
				{
					sprite.atlas = nowThemeData.iconAtlasUnfog;

					string[] splitTemp = sprite.spriteName.Split('_');
					string tempSuffix = splitTemp[splitTemp.Length - 1];
					sprite.spriteName = nowThemeData.spritePrefix + "_" + tempSuffix;
					sprite.MakePixelPerfect();
				}
				else
				{
					sprite.atlas = nowThemeData.iconAtlas;

					string[] splitTemp = sprite.spriteName.Split('_');
					string tempSuffix = splitTemp[splitTemp.Length - 1];
					sprite.spriteName = nowThemeData.spritePrefix + "_" + tempSuffix;
					sprite.MakePixelPerfect();
				}
			}
		}

		if (_battleParticle != null)
		{
			Destroy(_battleParticle);
		}
		GameObject temp = nowThemeData.particle;
		if (temp != null)
		{
			_battleParticle = (GameObject)Instantiate(temp);

			// Particle prefabs whose name contains "camera" are parented to the main camera and
			// keep the prefab's local offset; others stay at the position Instantiate gave them.
			if (temp.name.ToLower().Contains("camera"))
			{
				_battleParticle.transform.parent = Camera.main.transform;
				_battleParticle.transform.localPosition = temp.transform.localPosition;
			}
		}

		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer)
		{
			//wait for the lobby (MultiplayerManager): both monsters are set up once connected
		}
			else
		{
			// TeamSurvival and MissionBattle field the first entry of playerMonTeamIndex; all
			// other modes use playerMonIndex directly.
			if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.TeamSurvival)
				|| (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle))
			{
				SetupMonster(PlayerLocalData.Instance.data.monster[PlayerLocalData.Instance.playerMonTeamIndex[0]], true);
			}
			else
			{
				SetupMonster(PlayerLocalData.Instance.data.monster[PlayerLocalData.Instance.playerMonIndex], true);
			}
			
				// Opponent source by priority: the friend's focus monster, then the head of the
				// enemy queue for the queue-based modes, then the single enemyData.
				if (PlayerLocalData.Instance.battleFromFriendFarm)
				{
					SetupMonster(PlayerLocalData.Instance.friendFocusMonster, false);
				}
				else if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.EventSurvival) 
							|| (PlayerLocalData.Instance.battleMode == (int)BattleMode.TeamSurvival)
							|| (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle))
				{
					SetupMonster(PlayerLocalData.Instance.enemyCurrentQueueData[0], false);
				}
				else
				{
					SetupMonster(PlayerLocalData.Instance.enemyData, false);
				}
			
				// Example: obj1 skillSet [3, 5, -1, -1] gives 2 from the first loop; obj2 [1, -1,
				// 14, -1] then finds index 2 beyond that and non-empty, raising it to 3. The
				// second loop only raises the value, never lowers it.
				longestSkillSlot = 4;

				for (int i = obj1Status.skillSet.Length - 1; i >= 0; i--)
				{
					if (obj1Status.skillSet[i] != -1)
					{
						longestSkillSlot = i + 1;
						break;
					}
				}
				for (int i = obj2Status.skillSet.Length - 1; i >= 0; i--)
				{
					if ((i > longestSkillSlot-1) && (obj2Status.skillSet[i] != -1))
					{
						longestSkillSlot = i + 1;
						break;
					}
				}

				// Skill ids map to costs by range: below 0 empty (cost 0), 0-3 physical 40, 4-7
				// physical 50, 8-11 physical 80, 12-15 magic 40, 16-19 magic 50, and 20 and above
				// magic 80.
				for (int i = 0; i < longestSkillSlot; i++)
				{
					if (obj1Status.skillSet[i] < 0)
					{
						mpSkillUse[i] = 0;
						isSkillPhysic[i] = true;
					}
					else if (obj1Status.skillSet[i] < 4)
					{
						mpSkillUse[i] = 40;
						isSkillPhysic[i] = true;
					}
					else if (obj1Status.skillSet[i] < 8)
					{
						mpSkillUse[i] = 50;
						isSkillPhysic[i] = true;
					}
					else if (obj1Status.skillSet[i] < 12)
					{
						mpSkillUse[i] = 80;
						isSkillPhysic[i] = true;
					}
					else if (obj1Status.skillSet[i] < 16)
					{
						mpSkillUse[i] = 40;
						isSkillPhysic[i] = false;
					}
					else if (obj1Status.skillSet[i] < 20)
					{
						mpSkillUse[i] = 50;
						isSkillPhysic[i] = false;
					}
					else
					{
						mpSkillUse[i] = 80;
						isSkillPhysic[i] = false;
					}
				}

			skillSelectedSlot = 1;
			
			// Needs both obj1Transform and obj2Transform, so it must follow both SetupMonster
			// calls.
			SetStartPosition();

			NGUITools.SetActiveSelf(defaultUIPanel, false);

			StartCoroutine(FadeStartScene());

			// Every mode except Normal gets the full preview; Normal shows it in round 1 and from
			// round 2 on jumps straight to the enemy view (PreviewBattle(true)).
			if (PlayerLocalData.Instance.battleMode != (int)BattleMode.Normal)
			{
				// PreviewBattle returns only after isStartBattle becomes true, so everything below
				// waits for whatever sets that flag.
				yield return StartCoroutine(PreviewBattle(false));
			}

			if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.Normal) && (PlayerLocalData.Instance.battleRound == 1))
			{
				yield return StartCoroutine(PreviewBattle(false));
			}
			if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.Normal) && (PlayerLocalData.Instance.battleRound > 1))
			{
				yield return StartCoroutine(PreviewBattle(true));
			}

			// The HUD is shown only after the preview; the three coroutines then run side by side
			// until isEndBattle or their own exit conditions stop them.
			NGUITools.SetActiveSelf(defaultUIPanel, true);

			StartCoroutine(CheckDistance());

			StartCoroutine(CountDownStart());

			StartCoroutine(CheckWinResult());
		}
	}

	/// <summary>
	/// Waits one frame, stops all three music sources, then starts the farm track in multiplayer or
	/// bgmAudio1 otherwise; ManageChangeBGM later chains bgmAudio2 after bgmAudio1 ends.
	/// </summary>
	public IEnumerator StartPlayMusic()
	{
		yield return null;

		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer)
		{
			bgmAudioFarm.Stop();
			bgmAudio1.Stop();
			bgmAudio2.Stop();
			bgmAudioFarm.Play();
		}
		else
		{
			bgmAudioFarm.Stop();
			bgmAudio1.Stop();
			bgmAudio2.Stop();
			bgmAudio1.Play();
		}

	}

    /// <summary>
    /// Public, non-coroutine entry so callers outside this class can start the countdown.
    /// </summary>
    public void CallCountDownStart()
    {
        StartCoroutine(CountDownStart());
    }
	/// <summary>
	/// Enables the camera controllers, shows "ready" for 2 s and "start" for 1 s of scaled time,
	/// attaches the AI where needed, then unlocks input and starts either the tutorial script or
	/// the normal movement and HUD loops.
	/// </summary>
	IEnumerator CountDownStart()
	{
		centerObjectControl.enabled = true;
		refObject.enabled = true;
		Camera.main.GetComponent<BattleCamera>().enabled = true;

		NGUITools.SetActiveSelf(readyLabel, true);
		// Primes the distance slider before the countdown, since UpdateUI only starts refreshing
		// it afterwards.
		distanceSlider.value = (CalculateDistance() - 1) / 12;
		yield return new WaitForSeconds(2f);
		NGUITools.SetActiveSelf(readyLabel, false);
		NGUITools.SetActiveSelf(startLabel, true);
		yield return new WaitForSeconds(1f);
		NGUITools.SetActiveSelf(startLabel, false);

		// The AI is added only outside multiplayer and tutorial scenes, and not when the battle
		// already ended during the countdown, for example after a give-up.
		if ((PlayerLocalData.Instance.battleMode != (int)BattleMode.Multiplayer) && (!Application.loadedLevelName.Contains("Tutorial")) && (!isEndBattle))
		{
			MonsterAI monAI = obj2.AddComponent<MonsterAI>();

			if (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle)
			{
				// Mission difficulty comes from enemyCurrentQueueAILevel at the current queue
				// index, cast to Rarity.
				monAI.difficultyRarity = (Rarity) PlayerLocalData.Instance.enemyCurrentQueueAILevel[enemyCurrentQueueIndex];
			}
			else if (PlayerLocalData.Instance.data.isNowFestivalEvent)
			{
				// During a festival, an opponent whose genus id or species id is listed in the
				// event data gets SuperRare AI; every other opponent gets Rare.
				if ((PlayerLocalData.Instance.data.festivalEventData.eventGenus.Contains(MonsterParameterLocalData.Instance.GetLocalData(true,(int)obj2Status.genus).id)) 
                || (PlayerLocalData.Instance.data.festivalEventData.eventSpecies.Contains(MonsterParameterLocalData.Instance.GetLocalData(false,(int)obj2Status.species).id)))
				{
					monAI.difficultyRarity = Rarity.SuperRare;
				}
				else
				{
					monAI.difficultyRarity = Rarity.Rare;
				}
			}
			else
			{
				monAI.difficultyRarity = Rarity.Rare;
			}
		}

		SetNoInput(false);
        isAllowBattleInput = true;

        // The scene name decides the path: tutorial scenes run the scripted steps, and all others
        // get free movement and the HUD loop.
        if (Application.loadedLevelName.Contains("Tutorial"))
        {
            StartCoroutine(BeginTutorial());
        }
        else
        {
            StartCoroutine(ControlDirectionButton());
            StartCoroutine(UpdateUI());
        }
	}
	/// <summary>
	/// Scripted tutorial: records step 6 locally and through setTutorialStep, walks through
	/// messages, three seconds of real movement and one attack, then fades out and loads the
	/// "Battle" scene. UpdateUI is started only after the movement step, so MP starts filling from
	/// that point.
	/// </summary>
	IEnumerator BeginTutorial()
	{
		PlayerLocalData.Instance.data.tutorialStep = 6;
		PlayerLocalData.Instance.setTutorialStep(6);

        NGUITools.SetActiveSelf(tabToContinue, true);

        yield return StartCoroutine(ShowTutorialMsg("You have to control your monster to battle with the enemy."));

		yield return StartCoroutine(WaitForClickScreen());

        yield return StartCoroutine(ShowTutorialMsg("First, tab the arrow buttons to moves your monster."));

        NGUITools.SetActiveSelf(tabToContinue, false);

        // Three seconds of held direction input, not three seconds of wall time.
        yield return StartCoroutine(MoveMonsterTutorial(3f));

        yield return StartCoroutine(ShowTutorialMsg("Next, tab \"Attack\" to strike the enemy."));
        StartCoroutine(UpdateUI());

        yield return StartCoroutine(AttackTutorial());

        NGUITools.SetActiveSelf(SliderUI, true);
        NGUITools.SetActiveSelf(tabToContinue, true);

        yield return StartCoroutine(ShowTutorialMsg("The attacks that your monster will use to fight will be depended on the distance between two monsters."));

        yield return StartCoroutine(WaitForClickScreen());

        yield return StartCoroutine(ShowTutorialMsg("You have to only move your monster and command it to attack. Other actions like dodge, critical attack or block will be done automatically base on monsters' status."));

        yield return StartCoroutine(WaitForClickScreen());

        yield return StartCoroutine(FadeEndScene());

        yield return null;
        NGUITools.SetActiveSelf(loadingUI, true);
        Application.LoadLevelAsync("Battle");
    }
    /// <summary>
    /// Clears the label and attaches a TypewriterEffectMod holding the message, then polls each
    /// frame. A new touch skips the effect by destroying it, and the loop also ends once the
    /// component is gone. The full text is written at the end so a skipped message still shows
    /// completely.
    /// </summary>
    public IEnumerator ShowTutorialMsg(string tutorialMsg)
    {
        NGUITools.SetActiveSelf(tutorialFrame, true);
        tutorialLabel.text = string.Empty;
        TypewriterEffectMod typewriterEffect = tutorialLabel.gameObject.AddComponent<TypewriterEffectMod>();
        typewriterEffect.mText = tutorialMsg;

        yield return null;
        while (true)
        {
            if (CustomTouchHandle.IsTouchScreen)
            {
                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began)
                {
                    Destroy(tutorialLabel.GetComponent<TypewriterEffectMod>());
                    break;
                }
                yield return null;
            }
            if (tutorialLabel.GetComponent<TypewriterEffectMod>() == null)
            {
                break;
            }
            yield return null;
        }
        yield return null;
        tutorialLabel.text = tutorialMsg;
    }
    /// <summary>
    /// Waits for a touch that has just begun, then yields one more frame before returning, so the
    /// next step starts on a later frame than the touch.
    /// </summary>
    IEnumerator WaitForClickScreen()
    {
        yield return null;

        while (true)
        {
            if (CustomTouchHandle.IsTouchScreen)
            {
                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began)
                {
                    yield return null;
                    break;
                }
                yield return null;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Shows the movement buttons and runs the timed variant of ControlDirectionButton to
    /// completion.
    /// </summary>
    IEnumerator MoveMonsterTutorial(float timeToMoveMonster)
    {
        NGUITools.SetActiveSelf(MoveUI, true);
        yield return StartCoroutine(ControlDirectionButton(timeToMoveMonster));
        yield return null;
    }
    /// <summary>
    /// Shows the attack button and waits for tutorialAttackDone, which is set outside this class
    /// through its public setter, then pauses 2 s.
    /// </summary>
    IEnumerator AttackTutorial()
    {
        tutorialAttackDone = false;
        NGUITools.SetActiveSelf(AttackUI, true);
        while (true)
        {
            if (tutorialAttackDone)
            {
                break;
            }
            yield return null;
        }
        yield return new WaitForSeconds(2f);
    }
	/// <summary>
	/// Each frame sets both monsters' forward and back trigger flags from the distance; what the
	/// flags do is up to MonsterBattleControl. Exits when isEndBattle is set.
	/// </summary>
	IEnumerator CheckDistance()
	{
		while (true)
		{
			if (isEndBattle)
			{
				break;
			}

			// The far edge is 3 * longestSkillSlot + 1: 13 for four slots, where distanceSlider
			// reaches 1, and 7 for two slots. The near edge is a distance of 1 or less, where the
			// slider reads 0; in between all four flags are cleared.
			if (CalculateDistance() >= (3 * longestSkillSlot) + 1)
			{
				obj1MonsterBattleControl.isTriggerColliderForward = false;
				obj2MonsterBattleControl.isTriggerColliderForward = false;
				obj1MonsterBattleControl.isTriggerColliderBack = true;
				obj2MonsterBattleControl.isTriggerColliderBack = true;
			}
			else if (CalculateDistance() <= 1)
			{
				obj1MonsterBattleControl.isTriggerColliderForward = true;
				obj2MonsterBattleControl.isTriggerColliderForward = true;
				obj1MonsterBattleControl.isTriggerColliderBack = false;
				obj2MonsterBattleControl.isTriggerColliderBack = false;
			}
			else
			{
				obj1MonsterBattleControl.isTriggerColliderForward = false;
				obj2MonsterBattleControl.isTriggerColliderForward = false;
				obj1MonsterBattleControl.isTriggerColliderBack = false;
				obj2MonsterBattleControl.isTriggerColliderBack = false;
			}

			yield return null;
		}
	}

		/// <summary>
		/// Ticks the clock only between isStartBattle and isEndBattle, keeps the background at its
		/// starting height, and quits on Escape, which Unity also raises for the Android back
		/// button.
		/// </summary>
		void Update () 
		{
			if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer) && (isStartBattle) && (!isEndBattle))
			{
				if (timeCountdown > 0)
				{
					timeCountdown -= Time.deltaTime;
					// Shows the truncated value, so 98.6 displays as "98".
					timeLabel.text = ((int)timeCountdown).ToString();
				}
			}
			else if ((isStartBattle) && (!isEndBattle))
			{
				// Outside multiplayer the clock stops at the first frame at or below 80, for
				// example 80.01 minus 0.02 leaves 79.99, and never reaches zero.
				if (timeCountdown > 80)
				{
					timeCountdown -= Time.deltaTime;
				}
			}

			// Only the y coordinate is restored; the background still follows the camera rig in x
			// and z.
			if (childCameraBg.transform.position.y != _childCameraBgStartPos.y)
			{
				Vector3 temp = childCameraBg.transform.position;
				temp.y = _childCameraBgStartPos.y;
				childCameraBg.transform.position = temp;
			}
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
		/// <summary>
		/// Per frame, refills MP, refreshes bars and labels, moves the skill highlight and dims
		/// unaffordable skills. It ends when obj2 compares as null, for example after
		/// CheckWinResult destroys it.
		/// </summary>
		IEnumerator UpdateUI()
		{
			while (true)
			{
				if (obj2)
				{
					// MP refills at 10 per second while under 100. The check comes before the add,
					// so a pool can end slightly above 100, for example 99.95 + 0.166 = 100.116,
					// while the label shows 100.
					if (obj1Status.mpPhysic < 100)
					{
						obj1Status.mpPhysic += Time.deltaTime * 10;
					}
					if (obj2Status.mpPhysic < 100)
					{
						obj2Status.mpPhysic += Time.deltaTime * 10;
					}
					if (obj1Status.mpMagic < 100)
					{
						obj1Status.mpMagic += Time.deltaTime * 10;
					}
					if (obj2Status.mpMagic < 100)
					{
						obj2Status.mpMagic += Time.deltaTime * 10;
					}
					atkSlider.value = obj1Status.mpPhysic / 100;
					mpPhysic.text = ((int)obj1Status.mpPhysic).ToString();
					magicSlider.value = obj1Status.mpMagic / 100;
					mpMagic.text = ((int)obj1Status.mpMagic).ToString();
                    distanceSlider.value = (CalculateDistance() - 1) / 12;
					// HP bars use a 1000 scale, so hp 650 fills 0.65 of the bar.
					obj1HPBar.value = obj1Status.hp / 1000f;
					obj1HPLabel.text = obj1Status.hp.ToString();
					obj2HPBar.value = obj2Status.hp / 1000f;
					obj2HPLabel.text = obj2Status.hp.ToString();

					// Example: a distance of 7 gives a slider value of (7 - 1) / 12 = 0.5, so slot
					// 2. A slider value of 1 gives 4, which the cap brings back to
					// longestSkillSlot - 1.
					int skillSlotNumber = (int)(distanceSlider.value * 4);
					if (skillSlotNumber >= longestSkillSlot)
					{
						skillSlotNumber = longestSkillSlot - 1;
					}
					if (skillSelectedSlot != skillSlotNumber)
					{
						TweenPosition.Begin(skillSelect, 0.2f, skillSprites[skillSlotNumber].transform.localPosition).method = UITweener.Method.EaseInOut;
						skillSelectedSlot = skillSlotNumber;
					}

					// Only non-empty slots are updated; empty slots keep the half alpha set by
					// setupMonsterSkillSprite.
					for (int i = 0; i < longestSkillSlot; i++)
					{
						if (obj1Status.skillSet[i] != -1)
						{
							if (isSkillPhysic[i])
							{
								if (obj1Status.mpPhysic < mpSkillUse[i])
								{
									skillSprites[i].color = new Color(1, 1, 1, 0.5f);
								}
								else
								{
									skillSprites[i].color = new Color(1, 1, 1, 1);
								}
							}
							else
							{
								if (obj1Status.mpMagic < mpSkillUse[i])
								{
									skillSprites[i].color = new Color(1, 1, 1, 0.5f);
								}
								else
								{
									skillSprites[i].color = new Color(1, 1, 1, 1);
								}
							}
						}
					}
				}
				else
				{
					break;
				}
				yield return null;
			}
		}
		
		/// <summary>
		/// Reads the first touch each frame through uiCamera and moves obj1 while a direction
		/// button is held. The raycast only hits layer 9 (1 &lt;&lt; 9) within 100 units; a tag
		/// containing "LeftButton" moves backward and "RightButton" forward. Touching elsewhere,
		/// releasing, pausing or losing isAllowBattleInput stops a moving monster.
		/// </summary>
		IEnumerator ControlDirectionButton()
		{
			yield return null;
			while (true)
			{
				if (isEndBattle)
				{
					break;
				}

				if ((CustomTouchHandle.IsTouchScreen) && (!pausePanelUI.activeSelf) && (isAllowBattleInput))
				{
					ray = uiCamera.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
					if (Physics.Raycast(ray, out hit, 100, 1 << 9))
					{
						if (hit.transform.tag.Contains("LeftButton"))
						{
							SetMoving(true, true, false);
						}
						if (hit.transform.tag.Contains("RightButton"))
						{
							SetMoving(true, true, true);
						}
					}
					else if (obj1MonsterBattleControl.isMoving)
					{
						SetMoving(true, false, false);
					}
				}
				else if (obj1MonsterBattleControl.isMoving)
				{
					SetMoving(true, false, false);
				}
				yield return null;
			}
		}
		/// <summary>
		/// Same input handling, but it counts only frames where a direction button is actually held
		/// and exits after timeToMove seconds of such input, then makes sure the monster stops.
		/// </summary>
		IEnumerator ControlDirectionButton(float timeToMove)
		{
			float inputTime = 0;
			yield return null;
			while (true)
			{
				if (inputTime >= timeToMove)
				{
					break;
				}

				if ((CustomTouchHandle.IsTouchScreen) && (!pausePanelUI.activeSelf) && (isAllowBattleInput))
				{
					ray = uiCamera.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
					if (Physics.Raycast(ray, out hit, 100, 1 << 9))
					{
						if (hit.transform.tag.Contains("LeftButton"))
						{
							SetMoving(true, true, false);
							inputTime += Time.deltaTime;
						}
						if (hit.transform.tag.Contains("RightButton"))
						{
							SetMoving(true, true, true);
							inputTime += Time.deltaTime;
						}
					}
					else if (obj1MonsterBattleControl.isMoving)
					{
						SetMoving(true, false, false);
					}
				}
				else if (obj1MonsterBattleControl.isMoving)
				{
					SetMoving(true, false, false);
				}
				yield return null;
			}
		if (obj1MonsterBattleControl.isMoving)
		{
			SetMoving(true, false, false);
		}
		}
		
		/// <summary>
		/// Places each root so its BodyAttack child sits at x = -2.5 or +2.5, assuming unit scale.
		/// The roots are turned 90 and -90 degrees about y, so a child's local z becomes world x.
		/// Example: a local z of 0.4 puts obj1's root at -2.9 and its BodyAttack at -2.5. The
		/// starting distance of 5 gives a slider value of 0.333, so slot 1.
		/// </summary>
		public void SetStartPosition()
		{
			Vector3 temp = obj1.transform.position;
			temp.x = -2.5f - obj1Transform.localPosition.z;
			obj1.transform.position = temp;
			
			temp = obj2.transform.position;
			temp.x = 2.5f + obj2Transform.localPosition.z;
			obj2.transform.position = temp;
		}
		
		/// <summary>
		/// Left-side moves are also sent to the peer in multiplayer; right-side moves stay local,
		/// since they come from the AI or from SetMovingString.
		/// </summary>
		public void SetMoving(bool isLeftObj, bool isMove, bool movingForward)
		{
			if (isLeftObj)
			{
				obj1MonsterBattleControl.SetMoving(isMove, movingForward);
				if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer)
				{
					MultiplayerManager.Instance.SendMoving(isMove, movingForward);
				}
			}
			else
			{
				obj2MonsterBattleControl.SetMoving(isMove, movingForward);
			}
		}
		
		// RPC
		public void SetMovingString(string param)
		{
			// Expects "isMove,movingForward" and matches the lowercase substring "true", so
			// "true,false" means moving backward; any other number of fields is ignored.
			string[] param1 = param.Split(',');
			if (param1.Length == 2)
			{
				bool t1 = param1[0].Contains("true");
				bool t2 = param1[1].Contains("true");
				SetMoving(false, t1, t2);
			}
		}
		
		/// <summary>
		/// Slot-based attack used by the AI path. Skill ids below 12 count as physical, and
		/// !isAtkMagic is passed on as the physical flag. An empty slot (-1) still sets isAtkPhase
		/// and isAtkHit but starts no animation. Only a left-side attack with a skill id other than
		/// 10 clears isUseOnlyRocket.
		/// </summary>
		public void SetAttack(bool isLeftObj, int skillSlotNumber, bool isHit, int damage, bool isCri, bool isBlock)
		{
			if (isAtkPhase)
			{
				return;
			}
			
			isAtkPhase = true;
			isAtkHit = isHit;
			
			if (isLeftObj)
			{
				isAttackerLeft = true;
				if (obj1Status.skillSet[skillSlotNumber] < 12)
				{
					isAtkMagic = false;
				}
				else
				{
					isAtkMagic = true;
				}
				if (obj1Status.skillSet[skillSlotNumber] != -1)
				{
					obj1MonsterBattleControl.SetAttack(skillSlotNumber, !isAtkMagic);
					obj2MonsterBattleControl.SetDamage(skillSlotNumber, !isAtkMagic, isHit, damage, isCri, isBlock);
				}
				if (obj1Status.skillSet[skillSlotNumber] != 10)
				{
					isUseOnlyRocket = false;
				}
			}
			else
			{
				isAttackerLeft = false;
				if (obj2Status.skillSet[skillSlotNumber] < 12)
				{
					isAtkMagic = false;
				}
				else
				{
					isAtkMagic = true;
				}
				if (obj2Status.skillSet[skillSlotNumber] != -1)
				{
					obj2MonsterBattleControl.SetAttack(skillSlotNumber, !isAtkMagic);
					obj1MonsterBattleControl.SetDamage(skillSlotNumber, !isAtkMagic, isHit, damage, isCri, isBlock);
				}
			}
		}
		/// <summary>
		/// Enum-based version used by the multiplayer paths: skills ordered before
		/// MonsterSkill.MagicBomb count as physical, and a left-side skill other than
		/// MonsterSkill.Rocket clears isUseOnlyRocket.
		/// </summary>
		public void SetAttack(bool isLeftObj, MonsterSkill skillUse, bool isHit, int damage, bool isCri, bool isBlock)
		{
			if (isAtkPhase)
			{
				return;
			}
			
			isAtkPhase = true;
			isAtkHit = isHit;
			
			if (isLeftObj)
			{
				isAttackerLeft = true;
				if (skillUse < MonsterSkill.MagicBomb)
				{
					isAtkMagic = false;
				}
				else
				{
					isAtkMagic = true;
				}
				if ((int)skillUse != -1)
				{
					obj1MonsterBattleControl.SetAttack(skillUse);
					obj2MonsterBattleControl.SetDamage(skillUse, isHit, damage, isCri, isBlock);
				}
				if (skillUse != MonsterSkill.Rocket)
				{
					isUseOnlyRocket = false;
				}
			}
			else
			{
				isAttackerLeft = false;
				if (skillUse < MonsterSkill.MagicBomb)
				{
					isAtkMagic = false;
				}
				else
				{
					isAtkMagic = true;
				}
				if ((int)skillUse != -1)
				{
					obj2MonsterBattleControl.SetAttack(skillUse);
					obj1MonsterBattleControl.SetDamage(skillUse, isHit, damage, isCri, isBlock);
				}
			}
		}
		
		// RPC
		public void SetAttackMultiplayer(bool isLeftObj,int skillNumber, bool isHit, int damage, bool isCri, bool isBlock, float randValue)
		{
			// Stores the random value before applying the attack, so it is already set when
			// SetAttack runs.
			randValueMultiplayerSelf = randValue;
			SetAttack(isLeftObj, (MonsterSkill)skillNumber, isHit, damage, isCri, isBlock);
		}

		/// <summary>
		/// Applies a peer's attack to the right-side monster. The six fields are skill, isHit,
		/// damage, isCri, isBlock and random value, for example "3,True,85,False,False,0.42".
		/// Booleans match "True", the form bool.ToString produces; int.Parse and float.Parse throw
		/// FormatException on a malformed number, and any other field count is ignored.
		/// </summary>
		public void SetAttackString(string param)
		{
			string[] param1 = param.Split(',');
			if (param1.Length == 6)
			{
				int t1 = int.Parse(param1[0]);
				bool t2 = param1[1].Contains("True");
				int t3 = int.Parse(param1[2]);
				bool t4 = param1[3].Contains("True");
				bool t5 = param1[4].Contains("True");
				float t6 = float.Parse(param1[5]);
				randValueMultiplayerOther = t6;
				SetAttack(false, (MonsterSkill)t1, t2, t3, t4, t5);
			}
		}
		
		public void SetNoInput(bool isNoInput)
		{
			// True turns the blocking collider on, false lets touches through.
			wallInputCollider.enabled = isNoInput;
		}

	/// <summary>
	/// The attacker is whichever fighter is not defenderStatus, by reference. Returns -1 on a miss,
	/// otherwise a damage value of at least 0 that callers treat as a hit.
	/// </summary>
	public int CalculateDamage(bool isPhysicalAtk, Monster defenderStatus)
	{
		Monster attackerStatus;
		if (defenderStatus == obj1Status)
		{
			attackerStatus = obj2Status;
		}
		else
		{
			attackerStatus = obj1Status;
		}
		
		// Hit chance is ((atkSpeed / defSpeed) * (atkAccuracy / defEvasion) * 30 + 50) / 100,
		// clamped to 0..1. Equal stats give rate 1 and an 80% hit chance; any rate of 5/3 or more
		// always hits.
		float rate = (((float)attackerStatus.speed / defenderStatus.speed) * ((float)attackerStatus.accuracy / (float)defenderStatus.evasion));
		
		float target = Mathf.Clamp01(((rate * 30) + 50) / 100);
		if (Random.value > target)
		{
			return -1;
		}

		if (isPhysicalAtk)
		{
			// Base damage is (strength / defense) * 80, clamped to 1..500, then scaled by a random
			// 0.9..1.1 and truncated: strength 100 against defense 100 gives 80, landing between
			// 72 and 88. Magic uses magic / immunity the same way.
			return (int)(Mathf.Clamp(((float)attackerStatus.strength / (float)defenderStatus.defense) * 80, 1, 500) * Random.Range(0.9f, 1.1f));
		}
		else
		{
			return (int)(Mathf.Clamp(((float)attackerStatus.magic / (float)defenderStatus.immunity) * 80, 1, 500) * Random.Range(0.9f, 1.1f));
		}
	}
	/// <summary>
	/// Same damage formula with no hit roll, so it never returns -1.
	/// </summary>
	public int CalculateDamageTutorial(bool isPhysicalAtk, Monster defenderStatus)
	{
		Monster attackerStatus;
		if (defenderStatus == obj1Status)
		{
			attackerStatus = obj2Status;
		}
		else
		{
			attackerStatus = obj1Status;
		}
		
		if (isPhysicalAtk)
		{
			return (int)(Mathf.Clamp(((float)attackerStatus.strength / (float)defenderStatus.defense) * 80, 1, 500) * Random.Range(0.9f, 1.1f));
		}
		else
		{
			return (int)(Mathf.Clamp(((float)attackerStatus.magic / (float)defenderStatus.immunity) * 80, 1, 500) * Random.Range(0.9f, 1.1f));
		}
	}

	/// <summary>
	/// Returns {isCritical, isBlock}, decided by one random draw so at most one of them is true.
	/// </summary>
	public bool[] CalculateIsCriticalAndBlock(bool isPhysicalAtk, Monster defenderStatus)
	{
		float rand = Random.value;
		bool[] isCriAndBlock = new bool[2];
		
		Monster attackerStatus;
		if (defenderStatus == obj1Status)
		{
			attackerStatus = obj2Status;
		}
		else
		{
			attackerStatus = obj1Status;
		}
		
		float rateCritical = (((float)attackerStatus.accuracy / (float)defenderStatus.evasion) * ((float)attackerStatus.skill / (float)defenderStatus.skill));
		
		// Critical chance is ((accuracy / evasion) * (skill / skill) * 20 - 10) / 100, clamped to
		// 0..0.5: a ratio of 1 gives 0.1, 0.5 or less gives 0, and 3 or more gives 0.5. Block uses
		// defense / strength, or immunity / magic for magic attacks, the same way.
		float targetCritical = Mathf.Clamp(((rateCritical * 20) - 10) / 100, 0, 0.5f);
		float rateBlock;

		if (isPhysicalAtk)
		{
			rateBlock = ((float)defenderStatus.defense / (float)attackerStatus.strength);
		}
		else
		{
			rateBlock = ((float)defenderStatus.immunity / (float)attackerStatus.magic);
		}

		float targetBlock = Mathf.Clamp(((rateBlock * 20) - 10) / 100, 0, 0.5f);
				
		// The draw is tested against the critical band first, then the block band above it. With
		// 0.1 and 0.1, a draw of 0.05 is critical, 0.15 is a block and 0.25 is neither.
		if (rand < targetCritical)
		{
			isCriAndBlock[0] = true;
			isCriAndBlock[1] = false;
		}
		else if (rand < (targetCritical + targetBlock))
		{
			isCriAndBlock[0] = false;
			isCriAndBlock[1] = true;
		}
		else
		{
			isCriAndBlock[0] = false;
			isCriAndBlock[1] = false;
		}

		return isCriAndBlock;
	}

	
	public float CalculateDistance()
	{
		// Signed x gap between the BodyAttack children, positive while obj2 stands to the right of
		// obj1.
		return  (obj2Transform.position.x - obj1Transform.position.x);
	}
	
	/// <summary>
	/// Builds a monster from an explicit prefab age index instead of one derived from birth date,
	/// overwrites all four skill slots with random skills, then binds it to a side and fills the
	/// HUD and preview labels. Unlike the two-argument overload it does not copy food likes or the
	/// age-override fields.
	/// </summary>
	public void SetupMonster(MonsterData monData, int age, bool isLeft)
	{
		// Prefabs are looked up by genus name and indexed by age, so age must be a valid index
		// into that list.
		GameObject tempMonObj = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[age], new Vector3(0, 0, 0), Quaternion.identity);
		
		foreach (Renderer tempRen in tempMonObj.transform.GetComponentsInChildren<Renderer>())
		{
			// Shadow renderers keep their own material; every other renderer gets the species
			// textures and outline.
			if (tempRen.name.Contains("shadow_prefab"))
			{
				continue;
			}
			tempRen.material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineTexture);
			tempRen.material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).skinTexture);
			tempRen.material.SetColor("_OutlineColor", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor);

			Color temp;

			// The body tint comes from the fog colour of theme 1, or of the friend's theme on a
			// friend farm.
			temp = ThemeLocalData.Instance.GetLocalData(1).fogColor;
			if (PlayerLocalData.Instance.battleFromFriendFarm)
			{
				temp = ThemeLocalData.Instance.GetLocalData(PlayerLocalData.Instance.friendTheme).fogColor;
			}

			// Rec. 709 luminance of the fog colour, mapped from 0..1 into 0.5..1: fog (0.2, 0.4,
			// 0.6) gives luminance 0.372 and a grey of 0.686. Aetherius is always tinted full
			// white.
			float temp4 = (0.2126f * temp.r + 0.7152f * temp.g + 0.0722f * temp.b + 1) / 2;

			if (monData.species == MonsterSpecies.Aetherius)
			{
				temp4 = 1;
			}

			temp = new Color(temp4, temp4, temp4, tempRen.material.color.a);
			temp = HelperClass.AdjustColorBrightness(temp);
			
			// Body alpha is halved for the listed species, fixed at 0.3 for Literati and divided
			// by 1.5 for Nova.
			if ((monData.species == MonsterSpecies.Gelata)
			 || (monData.species == MonsterSpecies.Fervidus)
			 || (monData.species == MonsterSpecies.Fumus)
			 || (monData.species == MonsterSpecies.Spiritus)
			 || (monData.species == MonsterSpecies.Electrica)
			 || (monData.species == MonsterSpecies.Ion)
			 || (monData.species == MonsterSpecies.Neon)
			 || (monData.species == MonsterSpecies.Plasma))
			{
				temp.a = temp.a/2;
			}
			if (monData.species == MonsterSpecies.Literati)
			{
				temp.a = 0.3f;
			}

			if (monData.species == MonsterSpecies.Nova)
			{
				temp.a = temp.a / 1.5f;
			}

			tempRen.material.SetColor("_Color", temp);

			// The outline colour restarts from the species data, with alpha halved for four
			// species and divided by 1.5 for Nova before the brightness adjustment.
			temp = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor;
			if ((monData.species == MonsterSpecies.Electrica)
			     || (monData.species == MonsterSpecies.Ion)
			     || (monData.species == MonsterSpecies.Neon)
			     || (monData.species == MonsterSpecies.Plasma))
			{
				temp.a = temp.a/2;
			}
			if (monData.species == MonsterSpecies.Nova)
			{
				temp.a = temp.a / 1.5f;
			}
			temp = HelperClass.AdjustColorBrightness(temp);
			tempRen.material.SetColor("_OutlineColor", temp);

			// Literati get a doubled outline width, but only on materials whose shader has an
			// _Outline property.
			if ((monData.species == MonsterSpecies.Literati) && (tempRen.material.HasProperty("_Outline")))
			{
				tempRen.material.SetFloat("_Outline", tempRen.material.GetFloat("_Outline") * 2);
			}
		}
		Monster tempMonInfo = tempMonObj.GetComponent<Monster>();
		tempMonInfo.monsterName = monData.monsterName;
		tempMonInfo.genus = monData.genus;
		tempMonInfo.species = monData.species;
		tempMonInfo.sex = monData.sex;
		tempMonInfo.strengthTraining = monData.strengthTraining;
		tempMonInfo.magicTraining = monData.magicTraining;
		tempMonInfo.defenseTraining = monData.defenseTraining;
		tempMonInfo.immunityTraining = monData.immunityTraining;
		tempMonInfo.speedTraining = monData.speedTraining;
		tempMonInfo.accuracyTraining = monData.accuracyTraining;
		tempMonInfo.evasionTraining = monData.evasionTraining;
		tempMonInfo.skillTraining = monData.skillTraining;
		tempMonInfo.happiness = monData.happiness;
		tempMonInfo.health = monData.health;
		tempMonInfo.friendship = monData.friendship;
		tempMonInfo.stamina = monData.stamina;
		tempMonInfo.satieties = monData.satietiesLastEat;
		tempMonInfo.birthDate = monData.birthDate;
		tempMonInfo.status = monData.status;
		tempMonInfo.skillActive = monData.skillActive;
		tempMonInfo.skillSet = monData.skillSet;

		float skillRand = 0;
		// Each slot i gets one of six base skills plus i, each with chance 1/6: for slot 2, a draw
		// of 0.6 fails the < 3/6 test and passes < 4/6, giving MagicBomb + 2.
		for (int i = 0; i < 4; i++)
		{
			skillRand = Random.value;
			if (skillRand < 1f / 6)
			{
				tempMonInfo.skillSet[i] = (int)((int)MonsterSkill.Struggle + i);
			}
			else if (skillRand < 2f / 6)
			{
				tempMonInfo.skillSet[i] = (int)((int)MonsterSkill.Kick + i);
			}
			else if (skillRand < 3f / 6)
			{
				tempMonInfo.skillSet[i] = (int)((int)MonsterSkill.InternalBreak + i);
			}
			else if (skillRand < 4f / 6)
			{
				tempMonInfo.skillSet[i] = (int)((int)MonsterSkill.MagicBomb + i);
			}
			else if (skillRand < 5f / 6)
			{
				tempMonInfo.skillSet[i] = (int)((int)MonsterSkill.EnergyFlash + i);
			}
			else
			{
				tempMonInfo.skillSet[i] = (int)((int)MonsterSkill.LightPillar + i);
			}
		}

		// Runs after every copied field is in place; the level and stat values read further down
		// come from the Monster component after this call.
		tempMonInfo.reCalculateStatus();
		HelperClass.AssignMonsterParticle(tempMonObj.GetComponent<Monster>());
		
		if (isLeft)
		{
			// The left monster is turned to yaw 90 and the right one to -90 so they face each
			// other along x.
			Vector3 tempRotate = new Vector3(0, 90, 0);
			tempMonObj.transform.eulerAngles = tempRotate;
			
			obj1 = tempMonObj;
			obj1MonsterBattleControl = obj1.AddComponent<MonsterBattleControl>();
			obj1MonsterBattleControl.speed = monsterRunSpeed;
			obj1Status = obj1.GetComponent<Monster>();
			
			// No break, so if several children contain "BodyAttack" the last one wins.
			for (int i = 0; i < obj1.transform.childCount; i++)
			{
				if (obj1.transform.GetChild(i).name.Contains("BodyAttack"))
				{
					obj1Transform = obj1.transform.GetChild(i);
				}
			}
			
			// Levels under 10 get a leading zero, so level 7 shows "07".
			if (tempMonInfo.level < 10)
			{
				obj1LevelLabel.text = "0" + tempMonInfo.level;
			}
			else
			{
				obj1LevelLabel.text = tempMonInfo.level.ToString();
			}
			setupMonsterSkillSprite(true);

			obj1NameLabel.text = tempMonInfo.monsterName;
			for (int i = 0; i < obj1.transform.childCount; i++)
			{
				if (obj1.transform.GetChild(i).name == "CamAim")
				{
					obj1CameraAim = obj1.transform.GetChild(i);
					break;
				}
			}

			playerIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMonInfo.genus).id;
			playerIconSprite.MakePixelPerfect();

			playerPreviewNameLabel.text = tempMonInfo.monsterName;
			playerPreviewRaceLabel.text = tempMonInfo.genus + " " + obj1Status.species;
			playerPreviewLevelLabel.text = obj1LevelLabel.text;
			playerPreviewStrengthLabel.text = tempMonInfo.strength.ToString();
			playerPreviewDefenseLabel.text = tempMonInfo.defense.ToString();
			playerPreviewMagicLabel.text = tempMonInfo.magic.ToString();
			playerPreviewImmunityLabel.text = tempMonInfo.immunity.ToString();
			playerPreviewSpeedLabel.text = tempMonInfo.speed.ToString();
			playerPreviewAccuracyLabel.text = tempMonInfo.accuracy.ToString();
			playerPreviewEvasionLabel.text = tempMonInfo.evasion.ToString();
			playerPreviewSkillLabel.text = tempMonInfo.skill.ToString();
		}
		else
		{
			Vector3 tempRotate = new Vector3(0, -90, 0);
			tempMonObj.transform.eulerAngles = tempRotate;
			
			obj2 = tempMonObj;
			obj2MonsterBattleControl = obj2.AddComponent<MonsterBattleControl>();
			obj2MonsterBattleControl.speed = monsterRunSpeed;
			obj2Status = obj2.GetComponent<Monster>();
			
			for (int i = 0; i < obj2.transform.childCount; i++)
			{
				if (obj2.transform.GetChild(i).name.Contains("BodyAttack"))
				{
					obj2Transform = obj2.transform.GetChild(i);
				}
			}
			
			if (tempMonInfo.level < 10)
			{
				obj2LevelLabel.text = "0" + tempMonInfo.level;
			}
			else
			{
				obj2LevelLabel.text = tempMonInfo.level.ToString();
			}
			setupMonsterSkillSprite(false);
			
			obj2NameLabel.text = tempMonInfo.monsterName;
			for (int i = 0; i < obj2.transform.childCount; i++)
			{
				if (obj2.transform.GetChild(i).name == "CamAim")
				{
					obj2CameraAim = obj2.transform.GetChild(i);
					break;
				}
			}

			enemyIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMonInfo.genus).id;
			enemyIconSprite.MakePixelPerfect();

			enemyPreviewNameLabel.text = tempMonInfo.monsterName;
			enemyPreviewRaceLabel.text = tempMonInfo.genus + " " + tempMonInfo.species;
			enemyPreviewLevelLabel.text = obj2LevelLabel.text;
			enemyPreviewStrengthLabel.text = tempMonInfo.strength.ToString();
			enemyPreviewDefenseLabel.text = tempMonInfo.defense.ToString();
			enemyPreviewMagicLabel.text = tempMonInfo.magic.ToString();
			enemyPreviewImmunityLabel.text = tempMonInfo.immunity.ToString();
			enemyPreviewSpeedLabel.text = tempMonInfo.speed.ToString();
			enemyPreviewAccuracyLabel.text = tempMonInfo.accuracy.ToString();
			enemyPreviewEvasionLabel.text = tempMonInfo.evasion.ToString();
			enemyPreviewSkillLabel.text = tempMonInfo.skill.ToString();
		}
	}
	
	/// <summary>
	/// Main builder used by Start and multiplayer: picks the prefab age from the monster's age
	/// unless it is overridden, applies the same tinting rules as the other overload, copies the
	/// saved data without changing skills, and binds the result to the chosen side.
	/// </summary>
	public void SetupMonster(MonsterData monData, bool isLeft)
	{
		int tempMonAge = 0;
		// Age uses the server-adjusted UTC clock and whole elapsed days: up to 1 day gives age 0,
		// up to 4 days age 1, more gives age 2. Example: 3 days and 5 hours has Days = 3, so age
		// 1.
		if (monData.isOverRideAge)
		{
			tempMonAge = monData.ageOverRide;
		}
		else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monData.birthDate).Days <= 1)
		{
			tempMonAge = 0;
		}
		else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monData.birthDate).Days <= 4)
		{
			tempMonAge = 1;
		}
		else
		{
			tempMonAge = 2;
		}

		GameObject tempMonObj = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[tempMonAge], new Vector3(0, 0, 0), Quaternion.identity);
		
		// Same per-renderer treatment as the age-index overload: species textures, fog-based grey
		// body tint, and species-specific alpha and outline changes.
		foreach (Renderer tempRen in tempMonObj.transform.GetComponentsInChildren<Renderer>())
		{
			if (tempRen.name.Contains("shadow_prefab"))
			{
				continue;
			}
			tempRen.material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineTexture);
			tempRen.material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).skinTexture);
			tempRen.material.SetColor("_OutlineColor", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor);

			Color temp;

			temp = ThemeLocalData.Instance.GetLocalData(1).fogColor;
			if (PlayerLocalData.Instance.battleFromFriendFarm)
			{
				temp = ThemeLocalData.Instance.GetLocalData(PlayerLocalData.Instance.friendTheme).fogColor;
			}

			float temp4 = (0.2126f * temp.r + 0.7152f * temp.g + 0.0722f * temp.b + 1) / 2;


			if (monData.species == MonsterSpecies.Aetherius)
			{
				temp4 = 1;
			}

			temp = new Color(temp4, temp4, temp4, tempRen.material.color.a);
			temp = HelperClass.AdjustColorBrightness(temp);
			
			if ((monData.species == MonsterSpecies.Gelata)
			 || (monData.species == MonsterSpecies.Fervidus)
			 || (monData.species == MonsterSpecies.Fumus)
			 || (monData.species == MonsterSpecies.Spiritus)
			 || (monData.species == MonsterSpecies.Electrica)
			 || (monData.species == MonsterSpecies.Ion)
			 || (monData.species == MonsterSpecies.Neon)
			 || (monData.species == MonsterSpecies.Plasma))
			{
				temp.a = temp.a/2;
			}
			if (monData.species == MonsterSpecies.Literati)
			{
				temp.a = 0.3f;
			}

			if (monData.species == MonsterSpecies.Nova)
			{
				temp.a = temp.a / 1.5f;
			}

			tempRen.material.SetColor("_Color", temp);

			temp = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor;
			if ((monData.species == MonsterSpecies.Electrica)
			     || (monData.species == MonsterSpecies.Ion)
			     || (monData.species == MonsterSpecies.Neon)
			     || (monData.species == MonsterSpecies.Plasma))
			{
				temp.a = temp.a/2;
			}
			if (monData.species == MonsterSpecies.Nova)
			{
				temp.a = temp.a / 1.5f;
			}
			temp = HelperClass.AdjustColorBrightness(temp);
			tempRen.material.SetColor("_OutlineColor", temp);

			if ((monData.species == MonsterSpecies.Literati) && (tempRen.material.HasProperty("_Outline")))
			{
				tempRen.material.SetFloat("_Outline", tempRen.material.GetFloat("_Outline") * 2);
			}
		}
		Monster tempMonInfo = tempMonObj.GetComponent<Monster>();
		tempMonInfo.monsterName = monData.monsterName;
		tempMonInfo.genus = monData.genus;
		tempMonInfo.species = monData.species;
		tempMonInfo.sex = monData.sex;
		tempMonInfo.strengthTraining = monData.strengthTraining;
		tempMonInfo.magicTraining = monData.magicTraining;
		tempMonInfo.defenseTraining = monData.defenseTraining;
		tempMonInfo.immunityTraining = monData.immunityTraining;
		tempMonInfo.speedTraining = monData.speedTraining;
		tempMonInfo.accuracyTraining = monData.accuracyTraining;
		tempMonInfo.evasionTraining = monData.evasionTraining;
		tempMonInfo.skillTraining = monData.skillTraining;
		tempMonInfo.happiness = monData.happiness;
		tempMonInfo.health = monData.health;
		tempMonInfo.friendship = monData.friendship;
		tempMonInfo.stamina = monData.stamina;
		tempMonInfo.satieties = monData.satietiesLastEat;
		tempMonInfo.birthDate = monData.birthDate;
		tempMonInfo.status = monData.status;
		tempMonInfo.skillActive = monData.skillActive;
		tempMonInfo.skillSet = monData.skillSet;
		// Food preferences and age-override fields are copied here too, so the spawned Monster
		// carries the full saved record.
		tempMonInfo.likeFood = monData.likeFood;
		tempMonInfo.dislikeFood = monData.dislikeFood;
		tempMonInfo.isOverRideAge = monData.isOverRideAge;
		tempMonInfo.ageOverRide = monData.ageOverRide;

        tempMonInfo.reCalculateStatus();
		HelperClass.AssignMonsterParticle(tempMonObj.GetComponent<Monster>());
		
		// Binding overwrites the side's obj, control, status, BodyAttack and CamAim references, so
		// loops that read them switch to this monster from their next frame.
		if (isLeft)
		{
			Vector3 tempRotate = new Vector3(0, 90, 0);
			tempMonObj.transform.eulerAngles = tempRotate;
			
			obj1 = tempMonObj;
			obj1MonsterBattleControl = obj1.AddComponent<MonsterBattleControl>();
			obj1MonsterBattleControl.speed = monsterRunSpeed;
			obj1Status = obj1.GetComponent<Monster>();

			for (int i = 0; i < obj1.transform.childCount; i++)
			{
				if (obj1.transform.GetChild(i).name.Contains("BodyAttack"))
				{
					obj1Transform = obj1.transform.GetChild(i);
				}
			}
			
			if (tempMonInfo.level < 10)
			{
				obj1LevelLabel.text = "0" + tempMonInfo.level;
			}
			else
			{
				obj1LevelLabel.text = tempMonInfo.level.ToString();
			}
			setupMonsterSkillSprite(true);
			
			obj1NameLabel.text = tempMonInfo.monsterName;
			for (int i = 0; i < obj1.transform.childCount; i++)
			{
				if (obj1.transform.GetChild(i).name == "CamAim")
				{
					obj1CameraAim = obj1.transform.GetChild(i);
					break;
				}
			}

			playerIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMonInfo.genus).id;
			playerIconSprite.MakePixelPerfect();

			playerPreviewNameLabel.text = tempMonInfo.monsterName;
			playerPreviewRaceLabel.text = tempMonInfo.genus + " " + tempMonInfo.species;
			playerPreviewLevelLabel.text = obj1LevelLabel.text;
			playerPreviewStrengthLabel.text = tempMonInfo.strength.ToString();
			playerPreviewDefenseLabel.text = tempMonInfo.defense.ToString();
			playerPreviewMagicLabel.text = tempMonInfo.magic.ToString();
			playerPreviewImmunityLabel.text = tempMonInfo.immunity.ToString();
			playerPreviewSpeedLabel.text = tempMonInfo.speed.ToString();
			playerPreviewAccuracyLabel.text = tempMonInfo.accuracy.ToString();
			playerPreviewEvasionLabel.text = tempMonInfo.evasion.ToString();
			playerPreviewSkillLabel.text = tempMonInfo.skill.ToString();
		}
		else
		{
			Vector3 tempRotate = new Vector3(0, -90, 0);
			tempMonObj.transform.eulerAngles = tempRotate;
			
			obj2 = tempMonObj;
			obj2MonsterBattleControl = obj2.AddComponent<MonsterBattleControl>();
			obj2MonsterBattleControl.speed = monsterRunSpeed;
			obj2Status = obj2.GetComponent<Monster>();
			
			for (int i = 0; i < obj2.transform.childCount; i++)
			{
				if (obj2.transform.GetChild(i).name.Contains("BodyAttack"))
				{
					obj2Transform = obj2.transform.GetChild(i);
				}
			}
			
			if (tempMonInfo.level < 10)
			{
				obj2LevelLabel.text = "0" + tempMonInfo.level;
			}
			else
			{
				obj2LevelLabel.text = tempMonInfo.level.ToString();
			}
			setupMonsterSkillSprite(false);
			
			obj2NameLabel.text = tempMonInfo.monsterName;
			for (int i = 0; i < obj2.transform.childCount; i++)
			{
				if (obj2.transform.GetChild(i).name == "CamAim")
				{
					obj2CameraAim = obj2.transform.GetChild(i);
					break;
				}
			}

			enemyIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMonInfo.genus).id;
			enemyIconSprite.MakePixelPerfect();

			enemyPreviewNameLabel.text = tempMonInfo.monsterName;
			enemyPreviewRaceLabel.text = tempMonInfo.genus + " " + tempMonInfo.species;
			enemyPreviewLevelLabel.text = obj2LevelLabel.text;
			enemyPreviewStrengthLabel.text = tempMonInfo.strength.ToString();
			enemyPreviewDefenseLabel.text = tempMonInfo.defense.ToString();
			enemyPreviewMagicLabel.text = tempMonInfo.magic.ToString();
			enemyPreviewImmunityLabel.text = tempMonInfo.immunity.ToString();
			enemyPreviewSpeedLabel.text = tempMonInfo.speed.ToString();
			enemyPreviewAccuracyLabel.text = tempMonInfo.accuracy.ToString();
			enemyPreviewEvasionLabel.text = tempMonInfo.evasion.ToString();
			enemyPreviewSkillLabel.text = tempMonInfo.skill.ToString();
		}
	}

	/// <summary>
	/// Builds and tints a monster exactly like SetupMonster and gives it a MonsterBattleControl,
	/// but binds nothing: obj1/obj2, their components and the HUD keep pointing at the current
	/// fighter. AssignPropertyToMonster finishes the job later, which lets the swap coroutines drop
	/// the newcomer in while the old fighter is still bound.
	/// </summary>
	public GameObject SetupMonsterWithoutAssignProperty(MonsterData monData, bool isLeft)
	{
		int tempMonAge = 0;
		if (monData.isOverRideAge)
		{
			tempMonAge = monData.ageOverRide;
		}
		else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monData.birthDate).Days <=1)
		{
			tempMonAge = 0;
		}
		else if ((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monData.birthDate).Days <=4)
		{
			tempMonAge = 1;
		}
		else
		{
			tempMonAge = 2;
		}
		
		GameObject tempMonObj = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[tempMonAge], new Vector3(0, 0, 0), Quaternion.identity);
		
		foreach (Renderer tempRen in tempMonObj.transform.GetComponentsInChildren<Renderer>())
		{
			if (tempRen.name.Contains("shadow_prefab"))
			{
				continue;
			}
			tempRen.material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineTexture);
			tempRen.material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).skinTexture);
			tempRen.material.SetColor("_OutlineColor", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor);

			Color temp;

			temp = ThemeLocalData.Instance.GetLocalData(1).fogColor;
			if (PlayerLocalData.Instance.battleFromFriendFarm)
			{
				temp = ThemeLocalData.Instance.GetLocalData(PlayerLocalData.Instance.friendTheme).fogColor;
			}

			float temp4 = (0.2126f * temp.r + 0.7152f * temp.g + 0.0722f * temp.b + 1) / 2;


			if (monData.species == MonsterSpecies.Aetherius)
			{
				temp4 = 1;
			}


			temp = new Color(temp4, temp4, temp4, tempRen.material.color.a);
			temp = HelperClass.AdjustColorBrightness(temp);
			
			if ((monData.species == MonsterSpecies.Gelata)
			 || (monData.species == MonsterSpecies.Fervidus)
			 || (monData.species == MonsterSpecies.Fumus)
			 || (monData.species == MonsterSpecies.Spiritus)
			 || (monData.species == MonsterSpecies.Electrica)
			 || (monData.species == MonsterSpecies.Ion)
			 || (monData.species == MonsterSpecies.Neon)
			 || (monData.species == MonsterSpecies.Plasma))
			{
				temp.a = temp.a/2;
			}
			if (monData.species == MonsterSpecies.Literati)
			{
				temp.a = 0.3f;
			}

			if (monData.species == MonsterSpecies.Nova)
			{
				temp.a = temp.a / 1.5f;
			}

			tempRen.material.SetColor("_Color", temp);

			temp = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor;
			if ((monData.species == MonsterSpecies.Electrica)
			     || (monData.species == MonsterSpecies.Ion)
			     || (monData.species == MonsterSpecies.Neon)
			     || (monData.species == MonsterSpecies.Plasma))
			{
				temp.a = temp.a/2;
			}
			if (monData.species == MonsterSpecies.Nova)
			{
				temp.a = temp.a / 1.5f;
			}
			temp = HelperClass.AdjustColorBrightness(temp);
			tempRen.material.SetColor("_OutlineColor", temp);

			if ((monData.species == MonsterSpecies.Literati) && (tempRen.material.HasProperty("_Outline")))
			{
				tempRen.material.SetFloat("_Outline", tempRen.material.GetFloat("_Outline") * 2);
			}
		}
		Monster tempMonInfo = tempMonObj.GetComponent<Monster>();
		tempMonInfo.monsterName = monData.monsterName;
		tempMonInfo.genus = monData.genus;
		tempMonInfo.species = monData.species;
		tempMonInfo.sex = monData.sex;
		tempMonInfo.strengthTraining = monData.strengthTraining;
		tempMonInfo.magicTraining = monData.magicTraining;
		tempMonInfo.defenseTraining = monData.defenseTraining;
		tempMonInfo.immunityTraining = monData.immunityTraining;
		tempMonInfo.speedTraining = monData.speedTraining;
		tempMonInfo.accuracyTraining = monData.accuracyTraining;
		tempMonInfo.evasionTraining = monData.evasionTraining;
		tempMonInfo.skillTraining = monData.skillTraining;
		tempMonInfo.happiness = monData.happiness;
		tempMonInfo.health = monData.health;
		tempMonInfo.friendship = monData.friendship;
		tempMonInfo.stamina = monData.stamina;
		tempMonInfo.satieties = monData.satietiesLastEat;
		tempMonInfo.birthDate = monData.birthDate;
		tempMonInfo.status = monData.status;
		tempMonInfo.skillActive = monData.skillActive;
		tempMonInfo.skillSet = monData.skillSet;
		tempMonInfo.likeFood = monData.likeFood;
		tempMonInfo.dislikeFood = monData.dislikeFood;
		tempMonInfo.isOverRideAge = monData.isOverRideAge;
		tempMonInfo.ageOverRide = monData.ageOverRide;

        tempMonInfo.reCalculateStatus();
		HelperClass.AssignMonsterParticle(tempMonObj.GetComponent<Monster>());
		
		if (isLeft)
		{
			Vector3 tempRotate = new Vector3(0, 90, 0);
			tempMonObj.transform.eulerAngles = tempRotate;
			
			// Local variables that hide the class properties of the same name; only the new
			// component's speed is set here.
			MonsterBattleControl obj1MonsterBattleControl = tempMonObj.AddComponent<MonsterBattleControl>();
			obj1MonsterBattleControl.speed = monsterRunSpeed;
		}
		else
		{
			Vector3 tempRotate = new Vector3(0, -90, 0);
			tempMonObj.transform.eulerAngles = tempRotate;
			
			MonsterBattleControl obj2MonsterBattleControl = tempMonObj.AddComponent<MonsterBattleControl>();
			obj2MonsterBattleControl.speed = monsterRunSpeed;
		}

		return tempMonObj;
	}
	/// <summary>
	/// Binds an object from SetupMonsterWithoutAssignProperty to a side and fills the HUD and
	/// preview labels. It fetches the existing MonsterBattleControl rather than adding one, so the
	/// object must already have that component.
	/// </summary>
	public void AssignPropertyToMonster(GameObject tempObj, bool isLeft)
	{
		Monster tempMonInfo = tempObj.GetComponent<Monster>();

		if (isLeft)
		{
			Vector3 tempRotate = new Vector3(0, 90, 0);
			tempObj.transform.eulerAngles = tempRotate;
			
			obj1 = tempObj;
			obj1MonsterBattleControl = obj1.GetComponent<MonsterBattleControl>();
			obj1MonsterBattleControl.speed = monsterRunSpeed;
			obj1Status = obj1.GetComponent<Monster>();
			
			for (int i = 0; i < obj1.transform.childCount; i++)
			{
				if (obj1.transform.GetChild(i).name.Contains("BodyAttack"))
				{
					obj1Transform = obj1.transform.GetChild(i);
				}
			}
			
			if (tempMonInfo.level < 10)
			{
				obj1LevelLabel.text = "0" + tempMonInfo.level;
			}
			else
			{
				obj1LevelLabel.text = tempMonInfo.level.ToString();
			}
			setupMonsterSkillSprite(true);
			
			obj1NameLabel.text = tempMonInfo.monsterName;
			for (int i = 0; i < obj1.transform.childCount; i++)
			{
				if (obj1.transform.GetChild(i).name == "CamAim")
				{
					obj1CameraAim = obj1.transform.GetChild(i);
					break;
				}
			}

			playerIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMonInfo.genus).id;
			playerIconSprite.MakePixelPerfect();

			playerPreviewNameLabel.text = tempMonInfo.monsterName;
			playerPreviewRaceLabel.text = tempMonInfo.genus + " " + tempMonInfo.species;
			playerPreviewLevelLabel.text = obj1LevelLabel.text;
			playerPreviewStrengthLabel.text = tempMonInfo.strength.ToString();
			playerPreviewDefenseLabel.text = tempMonInfo.defense.ToString();
			playerPreviewMagicLabel.text = tempMonInfo.magic.ToString();
			playerPreviewImmunityLabel.text = tempMonInfo.immunity.ToString();
			playerPreviewSpeedLabel.text = tempMonInfo.speed.ToString();
			playerPreviewAccuracyLabel.text = tempMonInfo.accuracy.ToString();
			playerPreviewEvasionLabel.text = tempMonInfo.evasion.ToString();
			playerPreviewSkillLabel.text = tempMonInfo.skill.ToString();
		}
		else
		{
			Vector3 tempRotate = new Vector3(0, -90, 0);
			tempObj.transform.eulerAngles = tempRotate;
			
			obj2 = tempObj;
			obj2MonsterBattleControl = obj2.GetComponent<MonsterBattleControl>();
			obj2MonsterBattleControl.speed = monsterRunSpeed;
			obj2Status = obj2.GetComponent<Monster>();
			
			for (int i = 0; i < obj2.transform.childCount; i++)
			{
				if (obj2.transform.GetChild(i).name.Contains("BodyAttack"))
				{
					obj2Transform = obj2.transform.GetChild(i);
				}
			}
			
			if (tempMonInfo.level < 10)
			{
				obj2LevelLabel.text = "0" + tempMonInfo.level;
			}
			else
			{
				obj2LevelLabel.text = tempMonInfo.level.ToString();
			}
			setupMonsterSkillSprite(false);
			
			obj2NameLabel.text = tempMonInfo.monsterName;
			for (int i = 0; i < obj2.transform.childCount; i++)
			{
				if (obj2.transform.GetChild(i).name == "CamAim")
				{
					obj2CameraAim = obj2.transform.GetChild(i);
					break;
				}
			}

			enemyIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)tempMonInfo.genus).id;
			enemyIconSprite.MakePixelPerfect();

			enemyPreviewNameLabel.text = tempMonInfo.monsterName;
			enemyPreviewRaceLabel.text = tempMonInfo.genus + " " + tempMonInfo.species;
			enemyPreviewLevelLabel.text = obj2LevelLabel.text;
			enemyPreviewStrengthLabel.text = tempMonInfo.strength.ToString();
			enemyPreviewDefenseLabel.text = tempMonInfo.defense.ToString();
			enemyPreviewMagicLabel.text = tempMonInfo.magic.ToString();
			enemyPreviewImmunityLabel.text = tempMonInfo.immunity.ToString();
			enemyPreviewSpeedLabel.text = tempMonInfo.speed.ToString();
			enemyPreviewAccuracyLabel.text = tempMonInfo.accuracy.ToString();
			enemyPreviewEvasionLabel.text = tempMonInfo.evasion.ToString();
			enemyPreviewSkillLabel.text = tempMonInfo.skill.ToString();
		}
	}
	
	/// <summary>
	/// For the player, sets each HUD skill sprite to the skill enum's name or "icon_empty", dims it
	/// to half alpha until UpdateUI reevaluates it, and mirrors it into the preview. For the enemy,
	/// only the preview sprites are set. Both loops run over skillSprites.Count, so the skill
	/// arrays and preview lists need at least that many entries.
	/// </summary>
	public void setupMonsterSkillSprite(bool isPlayer)
	{
		if (isPlayer)
		{
			for (int i = 0; i < skillSprites.Count; i++)
			{
				if (obj1Status.skillSet[i] != -1)
				{
					skillSprites[i].spriteName = ((MonsterSkill)obj1Status.skillSet[i]).ToString();
				}
				else
				{
					skillSprites[i].spriteName = "icon_empty";
				}
				skillSprites[i].color = new Color(1, 1, 1, 0.5f);
				playerPreviewSkillSprites[i].spriteName = skillSprites[i].spriteName;
			}
		}
		else
		{
			for (int i = 0; i < skillSprites.Count; i++)
			{
				if (obj2Status.skillSet[i] != -1)
				{
					enemyPreviewSkillSprite[i].spriteName = ((MonsterSkill)obj2Status.skillSet[i]).ToString();
				}
				else
				{
					enemyPreviewSkillSprite[i].spriteName = "icon_empty";
				}
			}
		}
	}
	
	// RPC
	public void SetCharacterReadyString(string param)
	{
		isMultiplayerEnemyReady = true;
	}
	
	/// <summary>
	/// Waits until both sides are ready, marks the battle started, then shows the HUD and starts
	/// the same three loops Start uses for local battles.
	/// </summary>
	IEnumerator CheckSetupMultiplayer()
	{
		while (true)
		{
			if ((isMultiplayerPlayerReady) && (isMultiplayerEnemyReady))
			{
				isStartBattle = true;
				break;
			}
			yield return null;
		}

		NGUITools.SetActiveSelf(defaultUIPanel, true);


		StartCoroutine(CheckDistance());
		
		StartCoroutine(CountDownStart());
		
		StartCoroutine(CheckWinResult());
	}
	// RPC - Setup monster
	public void setupMultiplayerMonsterString(string param)
	{
		string[] param1 = param.Split('|');
		if (param1.Length < 19)
		{
			return;
		}

		MonsterData tempData = new MonsterData((MonsterGenus)int.Parse(param1[1]), (MonsterSpecies)int.Parse(param1[2]));

		tempData.monsterName = param1[0];
		tempData.birthDate = System.DateTime.Parse(param1[3]);
		tempData.isOverRideAge = bool.Parse(param1[4]);
		tempData.ageOverRide = int.Parse(param1[5]);
		tempData.strengthTraining = int.Parse(param1[6]);
		tempData.magicTraining = int.Parse(param1[7]);
		tempData.defenseTraining = int.Parse(param1[8]);
		tempData.immunityTraining = int.Parse(param1[9]);
		tempData.speedTraining = int.Parse(param1[10]);
		tempData.accuracyTraining = int.Parse(param1[11]);
		tempData.evasionTraining = int.Parse(param1[12]);
		tempData.skillTraining = int.Parse(param1[13]);
		tempData.skillSet[0] = int.Parse(param1[14]);
		tempData.skillSet[1] = int.Parse(param1[15]);
		tempData.skillSet[2] = int.Parse(param1[16]);
		tempData.skillSet[3] = int.Parse(param1[17]);
		MultiPlayerOtherRandNumber = float.Parse(param1[18]);

		StartCoroutine(multiplayerSetupCharacter(tempData));
	}
	/// <summary>
	/// Decides the host by comparing the two random numbers, waits until both fighters exist, then
	/// repeats Start's slot-count and cost setup, sets start positions and runs the full preview.
	/// </summary>
	IEnumerator multiplayerAfterSetCharacter()
	{
		if (MultiPlayerSelfRandNumber > MultiPlayerOtherRandNumber)
		{
			isHostMultiplayer = true;
		}
		else
		{
			isHostMultiplayer = false;
		}
		while ((obj1 == null) || (obj2 == null))
		{
			yield return null;
		}
		
		longestSkillSlot = 4;
		
		for (int i = obj1Status.skillSet.Length - 1; i >= 0; i--)
		{
			if (obj1Status.skillSet[i] != -1)
			{
				longestSkillSlot = i + 1;
				break;
			}
		}
		for (int i = obj2Status.skillSet.Length - 1; i >= 0; i--)
		{
			if ((i > longestSkillSlot-1) && (obj2Status.skillSet[i] != -1))
			{
				longestSkillSlot = i + 1;
				break;
			}
		}
		
		for (int i = 0; i < longestSkillSlot; i++)
		{
			if (obj1Status.skillSet[i] < 0)
			{
				mpSkillUse[i] = 0;
				isSkillPhysic[i] = true;
			}
			else if (obj1Status.skillSet[i] < 4)
			{
				mpSkillUse[i] = 40;
				isSkillPhysic[i] = true;
			}
			else if (obj1Status.skillSet[i] < 8)
			{
				mpSkillUse[i] = 50;
				isSkillPhysic[i] = true;
			}
			else if (obj1Status.skillSet[i] < 12)
			{
				mpSkillUse[i] = 80;
				isSkillPhysic[i] = true;
			}
			else if (obj1Status.skillSet[i] < 16)
			{
				mpSkillUse[i] = 40;
				isSkillPhysic[i] = false;
			}
			else if (obj1Status.skillSet[i] < 20)
			{
				mpSkillUse[i] = 50;
				isSkillPhysic[i] = false;
			}
			else
			{
				mpSkillUse[i] = 80;
				isSkillPhysic[i] = false;
			}
		}
		
		skillSelectedSlot = 1;
		
		SetStartPosition();
		
		NGUITools.SetActiveSelf(defaultUIPanel, false);
		
		fadeWall.SetActive(true);
		fadeWall.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
		StartCoroutine(FadeStartScene());

		yield return StartCoroutine(PreviewBattle(false));
	}
	/// <summary>
	/// Holds the new opponent back while the fight-again panel is open or the previous battle is
	/// still marked ended, then spawns it on the right and continues setup.
	/// </summary>
	IEnumerator multiplayerSetupCharacter(MonsterData monData)
	{
		while((multiplayerFightAgainPanel.activeSelf) || (isEndBattle))
		{
			yield return null;
		}
		NGUITools.SetActiveSelf(waitForOtherTryAgainPanel, false);
		SetupMonster(monData, false);
		StartCoroutine(multiplayerAfterSetCharacter());
	}
	/// <summary>
	/// Snaps the wall to opaque black, fades it to transparent over 0.5 s, then hides it.
	/// </summary>
	IEnumerator FadeStartScene()
	{
		fadeWall.SetActive(true);
		fadeWall.GetComponent<UISprite>().color = new Color(0, 0, 0, 1);
		yield return null;
		
		TweenColor.Begin(fadeWall, 0.5f, new Color(0, 0, 0, 0));
		yield return new WaitForSeconds(0.5f);
		fadeWall.SetActive(false);
	}
	/// <summary>
	/// Fades the wall from transparent to opaque black over 0.5 s and leaves it shown, so the next
	/// scene load happens behind it.
	/// </summary>
	IEnumerator FadeEndScene()
	{
		fadeWall.SetActive(true);
		fadeWall.GetComponent<UISprite>().color = new Color(0, 0, 0, 0);
		yield return null;
		
		TweenColor.Begin(fadeWall, 0.5f, new Color(0, 0, 0, 1));
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Attack step for the right-side monster: picks the slot from the distance slider as UpdateUI
	/// does, maps its skill id to the same cost ranges, and fires only when the matching MP pool is
	/// strictly above the cost, so 40 MP is not enough for a 40-cost skill. An empty slot returns
	/// at once.
	/// </summary>
	public void SetAttackAI()
	{
		int slotSkill = (int)(distanceSlider.value * 4);
		int loopTemp = longestSkillSlot;
		
		if (slotSkill > loopTemp-1)
		{
			slotSkill = loopTemp-1;
		}

		bool isPhysic = false;
		int mpUse = 40;
		int skill = obj2Status.skillSet[slotSkill];
		if (skill < 0)
		{
			return;
		}
		else if (skill < 4)
		{
			mpUse = 40;
			isPhysic = true;
		}
		else if (skill < 8)
		{
			mpUse = 50;
			isPhysic = true;
		}
		else if (skill < 12)
		{
			mpUse = 80;
			isPhysic = true;
		}
		else if (skill < 16)
		{
			mpUse = 40;
			isPhysic = false;
		}
		else if (skill < 20)
		{
			mpUse = 50;
			isPhysic = false;
		}
		else
		{
			mpUse = 80;
			isPhysic = false;
		}
		if (isPhysic)
		{
			if (mpUse < obj2Status.mpPhysic)
			{
				// A hit is a non-negative damage result; critical and block are only rolled on a
				// hit, so a miss reaches SetAttack with isHit false and damage -1.
				int tempDamage = CalculateDamage(isPhysic, obj1Status);
				bool isCritical = false;
				bool isBlock = false;
				bool isHit = false;
				
				if (tempDamage >= 0)
				{
					isHit = true;
					bool[] tempArray = CalculateIsCriticalAndBlock(isPhysic, obj1Status);
					isCritical = tempArray[0];
					isBlock = tempArray[1];
				}
				
				if (obj2Status.skillSet[slotSkill] != -1)
				{
					SetAttack(false, slotSkill, isHit, tempDamage, isCritical, isBlock);
				}
			}
		}
		else
		{
			if (mpUse < obj2Status.mpMagic)
			{
				int tempDamage = CalculateDamage(isPhysic, obj1Status);
				bool isCritical = false;
				bool isBlock = false;
				bool isHit = false;
				
				if (tempDamage >= 0)
				{
					isHit = true;
					bool[] tempArray = CalculateIsCriticalAndBlock(isPhysic, obj1Status);
					isCritical = tempArray[0];
					isBlock = tempArray[1];
				}
				
				if (obj2Status.skillSet[slotSkill] != -1)
				{
					SetAttack(false, slotSkill, isHit, tempDamage, isCritical, isBlock);
				}
			}
		}
	}

	/// <summary>
	/// Polls each frame in a fixed order: player knocked out, opponent knocked out, time up,
	/// give-up. A double knockout therefore counts as a loss. Swaps to a next monster exit through
	/// yield break, and the swap coroutine starts a new watcher; every other outcome runs the end
	/// sequence below.
	/// </summary>
	IEnumerator CheckWinResult()
	{
		yield return null;
		while (true)
		{
			if (obj1Status.hp <= 0)
			{

				if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.TeamSurvival) || (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle))
				{
					// The player swaps while monsters remain: with a team of three, indices 0 and
					// 1 pass the check and index 2 does not.
					if (PlayerLocalData.Instance.playerMonIndex < PlayerLocalData.Instance.playerMonTeamIndex.Count-1)
					{
						StartCoroutine(SetupNextMonsterPlayer());
						yield break;
					}
				}
				isObj1Win = false;
				// Results are not reported in multiplayer or friend-farm battles; EventSurvival
				// reports the queue index reached, and the other modes report a loss with 0.
				if ((PlayerLocalData.Instance.battleMode != (int)BattleMode.Multiplayer) && (!PlayerLocalData.Instance.battleFromFriendFarm))
				{
					if (PlayerLocalData.Instance.battleMode == (int)BattleMode.EventSurvival)
					{
						PlayerLocalData.Instance.sendBattleResultSurvival(enemyCurrentQueueIndex);
					}
					else
					{
						PlayerLocalData.Instance.sendBattleResult(isObj1Win, 0);	
					}
				}
				break;
			}
			else if (obj2Status.hp <= 0)
            {
				// EventSurvival always moves on to the next enemy; TeamSurvival and MissionBattle
				// move on while the queue has entries left.
				if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.EventSurvival) 
					|| ((((PlayerLocalData.Instance.battleMode == (int)BattleMode.TeamSurvival) || (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle)) && (enemyCurrentQueueIndex < PlayerLocalData.Instance.enemyCurrentQueueData.Count-1))))
				{
					StartCoroutine(SetupNextMonsterSurvival());
					yield break;
				}
				isObj1Win = true;
				if ((PlayerLocalData.Instance.battleMode != (int)BattleMode.Multiplayer) && (!PlayerLocalData.Instance.battleFromFriendFarm))
				{
					if (PlayerLocalData.Instance.battleMode == (int)BattleMode.TeamSurvival)
					{
						// The team score counts 1000 for each earlier team member plus the current
						// hp, divided by 3 with integer division: the third monster with 400 hp
						// gives (400 + 2000) / 3 = 800.
						int tempMonHp = obj1Status.hp;
						for (int i = PlayerLocalData.Instance.playerMonIndex-1; i>=0; i--)
						{
							tempMonHp = tempMonHp + 1000;
						}
						print((int) tempMonHp / 3);
						PlayerLocalData.Instance.sendBattleResult(isObj1Win, (int) tempMonHp / 3);
					}
					else
					{
						PlayerLocalData.Instance.sendBattleResult(isObj1Win, obj1Status.hp);
					}
				}
				// Achievement 3 needs timeCountdown still above 89, so the win must come within
				// about 10 seconds of the clock starting.
				if ((!PlayerLocalData.Instance.data.achievementData.Contains(3)) && (timeCountdown > 89))
				{
					PlayerLocalData.Instance.data.achievementData.Add(3);
					StartCoroutine(PopupAchievement("Assassin", "20 Golds", 3));
					PlayerLocalData.Instance.getAchievement(3);
					PlayerLocalData.Instance.data.UpdateGold(20);
				}
				// Achievement 26 needs a win using only the rocket skill and is skipped when theme
				// 35 is already owned; it adds that theme to the inventory.
				if ((!PlayerLocalData.Instance.data.achievementData.Contains(26)) && (isUseOnlyRocket) && (!PlayerLocalData.Instance.data.themeInvent.Contains(35)))
				{
					PlayerLocalData.Instance.data.achievementData.Add(26);
					StartCoroutine(PopupAchievement("A Giant Leap For Mankind", "Moon Surface", 26));
					PlayerLocalData.Instance.getAchievement(26);
					PlayerLocalData.Instance.data.themeInvent.Add(35);
				}
				break;
			}
			else if ((int)timeCountdown <= 0)
			{
				// The time-up panel is shown straight away; a result is reported only when the
				// player has more hp, otherwise nothing is sent from here.
				NGUITools.SetActiveSelf(endBattleResultTimeup, true);
				if (obj1Status.hp > obj2Status.hp)
				{
					if ((PlayerLocalData.Instance.battleMode != (int)BattleMode.Multiplayer) && (!PlayerLocalData.Instance.battleFromFriendFarm))
					{
						PlayerLocalData.Instance.sendBattleResult(true, (int)obj1Status.hp);
					}
				}
                break;
            }
            else if (isGiveUp)
            {
                isObj1Win = false;
                if ((PlayerLocalData.Instance.battleMode != (int)BattleMode.Multiplayer) && (!PlayerLocalData.Instance.battleFromFriendFarm))
                {
                    PlayerLocalData.Instance.sendBattleResult(isObj1Win, (int)obj1Status.hp);
                }
                break;
            }
            yield return null;
		}
		
		// Setting isEndBattle stops CheckDistance and the movement loop and makes
		// multiplayerSetupCharacter wait.
		isEndBattle = true;

		if (PlayerLocalData.Instance.battleMode != (int)BattleMode.Multiplayer)
		{
			// Outside multiplayer the AI is removed and obj2 is stopped so nothing moves during
			// the end camera.
			Destroy(obj2.GetComponent<MonsterAI>());
			SetMoving(false, false, false);
		}
		
		fadeWall.SetActive(true);
		// BattleCamera is disabled so the code below can drive the main camera itself. The camera
		// frames the loser: obj1 on a loss, obj2 on a win, 2 units toward the centre at y 0.5 and
		// z -4.
		Camera.main.GetComponent<BattleCamera>().enabled = false;
		yield return null;
		Transform targetObj = obj1.transform;
		Vector3 tempVec3 = obj1CameraAim.position;
		tempVec3.x = tempVec3.x + 2;
		tempVec3.y = 0.5f;
		tempVec3.z = -4;
		if (isObj1Win)
		{
			targetObj = obj2.transform;
			tempVec3 = obj2CameraAim.position;
			tempVec3.x = tempVec3.x - 2;
			tempVec3.y = 0.5f;
			tempVec3.z = -4;
		}
		Camera.main.transform.LookAt(targetObj);
		
		// The camera only travels to that spot when the last attack was magic; otherwise it stays
		// put and just turns toward the target for about one second.
		if (isAtkMagic)
		{
			iTween.MoveTo(Camera.main.gameObject, tempVec3, 0.5f);
		}
		float tempTime = 0;
		while (true)
		{
			if (tempTime > 1)
			{
				break;
			}
			Camera.main.transform.LookAt(targetObj);
			tempTime += Time.deltaTime;
			yield return null;
		}

		TweenColor.Begin(fadeWall, 0.2f, new Color(0, 0, 0, 1));
		yield return new WaitForSeconds(0.5f);

		NGUITools.SetActiveSelf(miniLoadingUI, true);
		if (PlayerLocalData.Instance.battleMode != (int)BattleMode.Multiplayer)
		{
			// Outside multiplayer, waits for PlayerLocalData to report that the result call
			// finished, with the small loading indicator shown.
			while (!PlayerLocalData.Instance.isFinishRPC)
			{
				yield return null;
			}
		}

		NGUITools.SetActiveSelf(miniLoadingUI, false);
		// obj2 is destroyed on every outcome. Unity finishes Destroy at the end of the frame, so
		// obj2Status can still be read below in this same frame.
		Destroy(obj2);
		TweenColor.Begin(fadeWall, 0.2f, new Color(0, 0, 0, 0));
		
		defaultUIPanel.SetActive(false);
		
		SetMoving(true, false, false);
		
		// On time up, hp decides the panel: more hp wins, less loses, and a tie shows the time-up
		// panel.
		if ((int)timeCountdown <= 0)
		{
			if (obj1Status.hp > obj2Status.hp)
			{
				NGUITools.SetActiveSelf(endBattleResultWin, true);
				
			}
			else if (obj1Status.hp < obj2Status.hp)
			{
				NGUITools.SetActiveSelf(endBattleResultLose, true);
			}
			else
			{
				NGUITools.SetActiveSelf(endBattleResultTimeup, true);
			}
		}
		else
		{
			if (isObj1Win)
			{
				NGUITools.SetActiveSelf(endBattleResultWin, true);
			}
			else
			{
				NGUITools.SetActiveSelf(endBattleResultLose, true);
			}
		}

		// On a win the result panel pops from 0.1 scale and the camera dollies from 5 to 3 units
		// in front of obj1's CamAim; on a loss it is placed 1 up and 3 back and looks at obj1.
		if (isObj1Win)
		{
			Vector3 tempEndWinScale = endBattleResultWin.transform.localScale;
			endBattleResultWin.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			TweenScale.Begin(endBattleResultWin, 0.5f, tempEndWinScale);
			
			targetObj = obj1.transform;
			tempVec3 = obj1CameraAim.position;
			tempVec3.z = tempVec3.z - 5;
			Camera.main.transform.position = tempVec3;
			Camera.main.transform.LookAt(targetObj);
			tempVec3.z = tempVec3.z + 2;
			iTween.MoveTo(Camera.main.gameObject, tempVec3, 0.5f);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			tempVec3 = obj1CameraAim.position;
			tempVec3.y++;
			tempVec3.z = tempVec3.z - 3;
			Camera.main.transform.position = tempVec3;
			Camera.main.transform.LookAt(targetObj);
		}

		// The orbit step is taken from this one frame's deltaTime and reused every frame, so the
		// orbit speed follows the frame rate: at 0.033 s it is about 0.2 degrees per frame.
		float angleToMove = 6 * Time.deltaTime;
		StartCoroutine(EndBattleManager());
		
		fadeWall.SetActive(false);

		// Achievement 1 needs a friend-farm win; achievement 2 needs a win with 1000 hp or more
		// left.
		if ((!PlayerLocalData.Instance.data.achievementData.Contains(1)) && (PlayerLocalData.Instance.battleFromFriendFarm) && (isObj1Win))
		{
			StartCoroutine(PopupAchievement("Knock and Knock", "10 Golds", 1));
			PlayerLocalData.Instance.data.achievementData.Add(1);
			PlayerLocalData.Instance.getAchievement(1);
			PlayerLocalData.Instance.data.UpdateGold(10);
		}
		if ((!PlayerLocalData.Instance.data.achievementData.Contains(2)) && (isObj1Win) && (obj1Status.hp >= 1000))
		{
			StartCoroutine(PopupAchievement("Perfect Winner", "20 Golds", 2));
			PlayerLocalData.Instance.data.achievementData.Add(2);
			PlayerLocalData.Instance.getAchievement(2);
			PlayerLocalData.Instance.data.UpdateGold(20);
		}

		// The camera orbits obj1's CamAim until a restart is requested, or, in multiplayer, until
		// isEndBattle is cleared for a rematch.
		while (true)
		{
			if (_isRestart)
			{
				// Restart battle, we should destroy the coroutine. Don't rleay on "isStartBattle" to do that on restart battle since multiplayer also use that.
				break;
			}

			if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer) && (!isEndBattle))
			{
				break;
			}
			Camera.main.transform.RotateAround(obj1CameraAim.position, Vector3.down, angleToMove);
			yield return null;
		}
	}

	/// <summary>
	/// Replaces the defeated opponent: it removes the old AI, advances the queue, spawns the next
	/// monster above the old one, binds it after one second, hides the old body 100 units down,
	/// drops the new one into place, attaches fresh AI and starts a new CheckWinResult.
	/// </summary>
	IEnumerator SetupNextMonsterSurvival()
	{
		isAllowBattleInput = false;
		Destroy(obj2.GetComponent<MonsterAI>());
		yield return null;

		GameObject oldObj2 = obj2;
		enemyCurrentQueueIndex++;

		// When the queue has run out, battle input stays off and the loading UI shows until more
		// entries arrive.
		if (enemyCurrentQueueIndex >= PlayerLocalData.Instance.enemyCurrentQueueData.Count)
		{
			isAllowBattleInput = false;
			while (enemyCurrentQueueIndex >= PlayerLocalData.Instance.enemyCurrentQueueData.Count)
			{
				NGUITools.SetActiveSelf(loadingUI, true);
				yield return null;
			}
			NGUITools.SetActiveSelf(loadingUI, false);
			isAllowBattleInput = true;
		}

		GameObject tempMonObj = SetupMonsterWithoutAssignProperty(PlayerLocalData.Instance.enemyCurrentQueueData[enemyCurrentQueueIndex], false);

		// Every fifth opponent (indices 5, 10, 15 and so on) asks PlayerLocalData to load further
		// queue entries for the current player monster.
		if (enemyCurrentQueueIndex % 5 == 0)
		{
			PlayerLocalData.Instance.LoadNextMonsterQueueData(PlayerLocalData.Instance.playerMonIndex);
		}

		Vector3 tempVec3 = oldObj2.transform.position;
		tempVec3.y = tempVec3.y + 5;
		tempMonObj.transform.position = tempVec3;
		yield return new WaitForSeconds(1f);
		AssignPropertyToMonster(tempMonObj, false);

		NGUITools.SetActiveSelf(enemySwapMonsterObj, true);
		enemySwapMonsterNameLabel.text = obj2Status.monsterName;
		if (obj2Status.level > 9)
		{
			enemySwapMonsterLevelLabel.text = obj2Status.level.ToString();
		}
		else
		{
			enemySwapMonsterLevelLabel.text = "0" + obj2Status.level;
		}
		enemySwapMonsterIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)obj2Status.genus).id;
		enemySwapMonsterIconSprite.MakePixelPerfect();
		
		tempVec3 = oldObj2.transform.position;
		tempVec3.y += 5;
		tempMonObj.transform.position = tempVec3;

		Vector3 tempMoveOldObj2 = oldObj2.transform.position;
		tempMoveOldObj2.y -= 100;
		oldObj2.transform.position = tempMoveOldObj2;

		StartCoroutine(tempMonObj.GetComponent<MonsterBattleControl>().SetCustomAnimate(ClipName.AvoidTraining));

		float movedownSpd = 10f;
		// At 10 units per second the 5-unit drop takes about half a second; the last frame can
		// overshoot, so the position is snapped to the old height afterwards.
		while (tempMonObj.transform.position.y > tempVec3.y - 5)
		{
			tempMonObj.transform.Translate(movedownSpd * Vector3.down * Time.deltaTime);
			yield return null;
		}

		tempVec3.y -= 5;
		tempMonObj.transform.position = tempVec3;
		
		MonsterAI monAI = obj2.AddComponent<MonsterAI>();

		// Mission opponents take their AI level from the queue; all others in this path get Rare,
		// with no festival check.
		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle)
		{
			monAI.difficultyRarity = (Rarity)PlayerLocalData.Instance.enemyCurrentQueueAILevel[enemyCurrentQueueIndex];
		}
		else
		{
			monAI.difficultyRarity = Rarity.Rare;
		}

		Time.timeScale = 1;
		// A new watcher is needed because the previous CheckWinResult left through yield break
		// when it started this swap.
		StartCoroutine(CheckWinResult());
		Destroy(oldObj2);
		isAllowBattleInput = true;
		yield return new WaitForSeconds(3f);
		NGUITools.SetActiveSelf(enemySwapMonsterObj, false);
	}

	/// <summary>
	/// Player-side counterpart of SetupNextMonsterSurvival: advances playerMonIndex before spawning
	/// the next team member, drops it in the same way, and adds no AI.
	/// </summary>
	IEnumerator SetupNextMonsterPlayer()
	{
		isAllowBattleInput = false;
		GameObject oldObj1 = obj1;
		PlayerLocalData.Instance.playerMonIndex++;

		GameObject tempMonObj = SetupMonsterWithoutAssignProperty(PlayerLocalData.Instance.data.monster[PlayerLocalData.Instance.playerMonTeamIndex[PlayerLocalData.Instance.playerMonIndex]], true);

		Vector3 tempVec3 = oldObj1.transform.position;
		tempVec3.y = tempVec3.y + 5;
		tempMonObj.transform.position = tempVec3;
		yield return new WaitForSeconds(1f);
		AssignPropertyToMonster(tempMonObj, true);
		
		NGUITools.SetActiveSelf(playerSwapMonsterObj, true);
		playerSwapMonsterNameLabel.text = obj1Status.monsterName;
		if (obj1Status.level > 9)
		{
			playerSwapMonsterLevelLabel.text = obj1Status.level.ToString();
		}
		else
		{
			playerSwapMonsterLevelLabel.text = "0" + obj1Status.level;
		}
		playerSwapMonsterIconSprite.spriteName = MonsterParameterLocalData.Instance.GetLocalData(true, (int)obj1Status.genus).id;
		playerSwapMonsterIconSprite.MakePixelPerfect();
		
		tempVec3 = oldObj1.transform.position;
		tempVec3.y += 5;
		tempMonObj.transform.position = tempVec3;

		Vector3 tempMoveOldObj1 = oldObj1.transform.position;
		tempMoveOldObj1.y -= 100;
		oldObj1.transform.position = tempMoveOldObj1;

		StartCoroutine(tempMonObj.GetComponent<MonsterBattleControl>().SetCustomAnimate(ClipName.AvoidTraining));

		float movedownSpd = 10f;
		while (tempMonObj.transform.position.y > tempVec3.y - 5)
		{
			tempMonObj.transform.Translate(movedownSpd * Vector3.down * Time.deltaTime);
			yield return null;
		}

		tempVec3.y -= 5;
		tempMonObj.transform.position = tempVec3;
		
		Time.timeScale = 1;
		StartCoroutine(CheckWinResult());
		Destroy(oldObj1);
		isAllowBattleInput = true;
		yield return new WaitForSeconds(3f);
		NGUITools.SetActiveSelf(playerSwapMonsterObj, false);
	}

	/// <summary>
	/// Blocks input, clears the multiplayer ready flags, then waits for any touch and opens the
	/// follow-up for the mode: scene load, egg reward, item reward, next-round prompt or the
	/// fight-again panel. The mode checks are separate if statements, but each compares battleMode
	/// to a different value, so one branch runs.
	/// </summary>
	IEnumerator EndBattleManager()
	{
		isAllowBattleInput = false;

		if (PlayerLocalData.Instance)
		{
			if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer)
			{
				isMultiplayerPlayerReady = false;
				isMultiplayerEnemyReady = false;
			}
			while(true)
			{
				if (CustomTouchHandle.IsTouchScreen)
				{
					// Tutorial, EventSurvival and TeamSurvival go back to the friend's farm first,
					// then to an egg, then to a reward whose target id does not contain "null",
					// and otherwise load the farm.
					if ((PlayerLocalData.Instance.battleMode == (int)BattleMode.Tutorial) //tutorial
						|| (PlayerLocalData.Instance.battleMode == (int)BattleMode.EventSurvival) //EventSurvival
						|| (PlayerLocalData.Instance.battleMode == (int)BattleMode.TeamSurvival)) //TeamSurvival
					{
						if (PlayerLocalData.Instance.battleFromFriendFarm)
						{
							NGUITools.SetActiveSelf(loadingUI, true);
							Application.LoadLevelAsync("FarmFriend");
						}
						else if (PlayerLocalData.Instance.EventEggRarity != -1)
						{
							NGUITools.SetActive(battleRewardEventEggPanel, true);
							battleRewardEventEggLabel.text = "Lucky! You've found a Festival Egg.";
							SetEventEggMaterial();	
						}
						else if (!PlayerLocalData.Instance.battleReward.targetID.Contains("null"))
                        {
							NGUITools.SetActive(battleRewardPanel, true);
							setShowReward();
						}
						else
						{
							NGUITools.SetActiveSelf(loadingUI, true);
							Application.LoadLevelAsync("Farm");
						}
			        }
					if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Normal) //Normal
					{
						if (isObj1Win)
						{
							if (PlayerLocalData.Instance.EventEggRarity != -1)
							{
								NGUITools.SetActive(battleRewardEventEggPanel, true);
								battleRewardEventEggLabel.text = "Lucky! You've found a Festival Egg.";
								SetEventEggMaterial();
							}
							else
							{
								NGUITools.SetActive(fightNextSurvivalPanel, true);
								if (PlayerLocalData.Instance.battleRound > 1)
								{
									// battleRound counts the monsters defeated so far, with
									// "monster" or "monsters" chosen by whether it exceeds 1.
									fightNextSurvivalLabel.text = "You defeated " + PlayerLocalData.Instance.battleRound + " monsters.\nDo you want to fight with next opponent?";
								}
								else
								{
									fightNextSurvivalLabel.text = "You defeated " + PlayerLocalData.Instance.battleRound + " monster.\nDo you want to fight with next opponent?";
								}
			
								
							}
						}
						else
						{
                            if (PlayerLocalData.Instance.EventEggRarity != -1)
                            {
                                NGUITools.SetActive(battleRewardEventEggPanel, true);
								battleRewardEventEggLabel.text = "Lucky! You've found a Festival Egg.";
								SetEventEggMaterial();
                            }
                            else if (!PlayerLocalData.Instance.battleReward.targetID.Contains("null"))
                            {
                                NGUITools.SetActive(battleRewardPanel, true);
                                setShowReward();
                            }
							else
							{
								NGUITools.SetActiveSelf(loadingUI, true);
								Application.LoadLevelAsync("Farm");
							}
						}
					}
					if (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle) //Mission
					{
						if (PlayerLocalData.Instance.EventEggRarity != -1)
						{
							NGUITools.SetActive(battleRewardEventEggPanel, true);
							battleRewardEventEggLabel.text = "You've found an Egg.";
							SetEventEggMaterial();
						}
						else if (PlayerLocalData.Instance.battleRewardMission.Count > 0)
						{
							NGUITools.SetActive(battleRewardPanel, true);
							setShowReward();
						}
						else
						{
							NGUITools.SetActiveSelf(loadingUI, true);
							Application.LoadLevelAsync("Farm");
						}
					}
					if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer) //Multiplayer
					{
						NGUITools.SetActiveSelf(multiplayerFightAgainPanel, true);
					}


					break;
				}
				yield return null;
			}
		}
	}

    /// <summary>
    /// Builds the reward text. Mission rewards are listed one after another; other modes describe
    /// the single battleReward, optionally after a defeated-count line. Ids containing "gold" are
    /// named Silver and those containing "cash" Gold, and both play the coin sound.
    /// </summary>
    public void setShowReward()
    {
        if (PlayerLocalData.Instance.battleMode == (int)BattleMode.MissionBattle)
        {
            string tempRewardSentence = "You got ";
            foreach (StackStorage battleRewardMission in PlayerLocalData.Instance.battleRewardMission)
            {
                string tempName = string.Empty;
                if (battleRewardMission.targetID.Contains("gold"))
                {
                    tempName = "Silver";
                    gotMoneyPlaySound();
                }
                else if (battleRewardMission.targetID.Contains("cash"))
                {
                    tempName = "Gold";
                    gotMoneyPlaySound();
                }
                else if (battleRewardMission.targetID.Contains("token"))
                {
                    tempName = "Gasha Token";
                }
                else if (!battleRewardMission.targetID.Contains("LSizeAllFood"))
                {
                    tempName = battleRewardMission.GetItemData().showName;
                }
                // Amounts use thousands separators and each entry is followed by a space: a gold
                // reward of 500 and a token reward of 2 give "You got 500 Silver 2 Gasha Token
                // reward.".
                tempRewardSentence += string.Format("{0:n0}", battleRewardMission.amount) + " " + tempName + " ";

                if (battleRewardMission.targetID.Contains("LSizeAllFood"))
                {
                    // A food reward replaces everything written so far, and entries after it are
                    // appended to the replacement sentence.
                    tempRewardSentence = " You got a great amount of food! ";
                }
            }
            rewardDetailLabel.text = tempRewardSentence + "reward.";
        }
        else
        {
            string tempName = string.Empty;
            if (PlayerLocalData.Instance.battleReward.targetID.Contains("gold"))
            {
                tempName = "Silver";
                gotMoneyPlaySound();
            }
            else if (PlayerLocalData.Instance.battleReward.targetID.Contains("cash"))
            {
                tempName = "Gold";
                gotMoneyPlaySound();
            }
            else if (PlayerLocalData.Instance.battleReward.targetID.Contains("8BitResident"))
            {
                tempName = "8-bit Resident theme";
            }
            else
            {
                tempName = PlayerLocalData.Instance.battleReward.GetItemData().showName;
            }

            string tempRewardSentence = string.Empty;
            // In Normal mode a win counts battleRound defeats and a loss battleRound - 1, with the
            // plural chosen by whether battleRound exceeds 1.
            if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Normal)
            {
                if (PlayerLocalData.Instance.battleRound > 1)
                {
                    if (isObj1Win)
                    {
                        tempRewardSentence = "You defeated " + (PlayerLocalData.Instance.battleRound) + " monsters.\n";
                    }
                    else
                    {
                        tempRewardSentence = "You defeated " + (PlayerLocalData.Instance.battleRound - 1) + " monsters.\n";
                    }
                }
                else
                {
                    if (isObj1Win)
                    {
                        tempRewardSentence = "You defeated " + (PlayerLocalData.Instance.battleRound) + " monster.\n";
                    }
                    else
                    {
                        tempRewardSentence = "You defeated " + (PlayerLocalData.Instance.battleRound - 1) + " monster.\n";
                    }
                }
            }
            if (PlayerLocalData.Instance.battleMode == (int)BattleMode.EventSurvival)
            {
                if (enemyCurrentQueueIndex > 1)
                {
                    tempRewardSentence = "You defeated " + enemyCurrentQueueIndex + " monsters.\n";
                }
                else
                {
                    tempRewardSentence = "You defeated " + enemyCurrentQueueIndex + " monster.\n";
                }
            }

            // The theme reward is named without an amount.
            if (tempName == "8-bit Resident theme")
            {
                rewardDetailLabel.text = tempRewardSentence + "You got " + tempName + " reward.";
            }
            else
            {
                rewardDetailLabel.text = tempRewardSentence + "You got " + string.Format("{0:n0}", PlayerLocalData.Instance.battleReward.amount) + " " + tempName + " reward.";
            }
        }
    }

    /// <summary>
    /// Gives every renderer under EventEggMaterial the egg material picked by EventEggRarity, so
    /// that value must be a valid index into eggMat; callers check it is not -1. The white tint is
    /// only set when the shader has a _Color property.
    /// </summary>
    private void SetEventEggMaterial()
    {
		foreach (Renderer ren in EventEggMaterial.transform.GetComponentsInChildren<Renderer>())
		{
			ren.material = eggMat[PlayerLocalData.Instance.EventEggRarity];
			
			Color temp;

			temp = new Color(1, 1, 1, 1);
			temp = HelperClass.AdjustColorBrightness(temp);
			if (ren.material.HasProperty("_Color")) ren.material.SetColor("_Color", temp);
		}
	}

	public void closeFightNextRoundPanelAndShowReward()
	{
		StartCoroutine(CloseFightNextRoundPanelAndShowReward());
	}
	/// <summary>
	/// Closes the next-round prompt, waits 0.2 s, then opens the reward panel with its text filled
	/// and hides the fade wall.
	/// </summary>
	IEnumerator CloseFightNextRoundPanelAndShowReward()
	{
		NGUITools.SetActive(fightNextSurvivalPanel, false);
		yield return new WaitForSeconds(0.2f);
		NGUITools.SetActive(battleRewardPanel, true);
		setShowReward();
        fadeWall.SetActive(false);
    }

	/// <summary>
	/// Camera tour before the fight, ending only when isStartBattle becomes true. It shows the
	/// player's side first (unless skipped), then the enemy's, and lets horizontal swipes switch
	/// between them. Finally it restores the camera's starting pose behind the fade wall and fades
	/// in.
	/// </summary>
	IEnumerator PreviewBattle(bool isStartSkipPlayer)
	{
		Transform mainCam = Camera.main.transform;
		Vector3 startPos = mainCam.position;
		Quaternion startRot = mainCam.rotation;

		// Empty helper object under the camera's parent, used only to hold tween target positions;
		// it is destroyed at the end.
		GameObject tempObj = new GameObject();
		tempObj.transform.parent = mainCam.parent;

		Vector3 temp;

		float time;
		if (!isStartSkipPlayer)
		{
			// The player view puts the camera 3 units to the right of obj1's CamAim at z -1,
			// turned to yaw -90 to look back at it.
			temp = obj1CameraAim.position;
			temp.x = temp.x + 3;
			temp.z = -1;
			mainCam.position = temp;
			mainCam.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));

			time = 0;
			while (true)
			{
				if (isStartBattle)
				{
					break;
				}
				else if ((time >= 3) || (CustomTouchHandle.IsTouchScreen && CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began))
				{
					TweenPosition.Begin(previewStatusParent.gameObject, 0.2f, new Vector3(-800, 0, 0));
					TweenRotation.Begin(mainCam.gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 90, 0)));

					temp = obj2CameraAim.position;
					temp.x = temp.x - 3;
					temp.z = 2.5f;
					tempObj.transform.position = temp;
					TweenPosition.Begin(mainCam.gameObject, 0.2f, tempObj.transform.position);

					break;
				}
				time += Time.deltaTime;
				yield return null;
			}
			// Gives the 0.2 s tweens time to finish before going on, unless the battle starts
			// first.
			time = 0;
			while (true)
			{
				if ((isStartBattle) || (time >= 0.2f))
				{
					break;
				}
				time += Time.deltaTime;
				yield return null;
			}
		}
		else
		{
			// Skipped preview: the camera jumps straight to the enemy view and the status panel is
			// placed off screen.
			temp = obj2CameraAim.position;
			temp.x = temp.x - 3;
			temp.z = -1;
			mainCam.position = temp;
			mainCam.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));

			previewStatusParent.localPosition = new Vector3(-800, 0, 0);
		}

		// The festival banner shows only for an opponent whose genus id or species id is listed in
		// the current event.
		if (PlayerLocalData.Instance.data.isNowFestivalEvent)
		{
			if ((PlayerLocalData.Instance.data.festivalEventData.eventGenus.Contains(MonsterParameterLocalData.Instance.GetLocalData(true,(int)obj2Status.genus).id)) 
			|| (PlayerLocalData.Instance.data.festivalEventData.eventSpecies.Contains(MonsterParameterLocalData.Instance.GetLocalData(false,(int)obj2Status.species).id)))
			{
				NGUITools.SetActiveSelf(festivalMonsterAppear, true);
			}
			else
			{
				NGUITools.SetActiveSelf(festivalMonsterAppear, false);
			}
		}
		else
		{
			NGUITools.SetActiveSelf(festivalMonsterAppear, false);
		}
		
		NGUITools.SetActiveSelf(startBattleButton, true);
		
		while (true)
		{
			if (isStartBattle)
			{
				break;
			}
			while (true)
			{
				if (isStartBattle)
				{
					break;
				}
				if (CustomTouchHandle.IsTouchScreen)
				{
					// A rightward swipe of at least 20 pixels in one frame shows the player's side
					// and moves the start button to x 255; the next loop waits for a leftward
					// swipe of 20 or more to return to the enemy with the button at x -255.
					if (CustomTouchHandle.GetTouch(0).deltaPosition.x >= 20)
					{
						TweenPosition.Begin(previewStatusParent.gameObject, 0.2f, new Vector3(0, 0, 0));
						TweenRotation.Begin(mainCam.gameObject, 0.2f, Quaternion.Euler(new Vector3(0, -90, 0)));
						
						temp = obj1CameraAim.position;
						temp.x = temp.x + 3;
						temp.z = 2.5f;
						tempObj.transform.position = temp;
						TweenPosition.Begin(mainCam.gameObject, 0.2f, tempObj.transform.position);
						
						TweenPosition.Begin(startBattleButton, 0.2f, new Vector3(255, -260, 0));
						NGUITools.SetActiveSelf(festivalMonsterAppear, false);

						break;
					}
				}
				yield return null;
			}
			time = 0;
			while (true)
			{
				if ((isStartBattle) || (time >= 0.2f))
				{
					break;
				}
				time += Time.deltaTime;
				yield return null;
			}
			while (true)
			{
				if (isStartBattle)
				{
					break;
				}
				if (CustomTouchHandle.IsTouchScreen)
				{
					if (CustomTouchHandle.GetTouch(0).deltaPosition.x <= -20)
					{
						TweenPosition.Begin(previewStatusParent.gameObject, 0.2f, new Vector3(-800, 0, 0));
						TweenRotation.Begin(mainCam.gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 90, 0)));
						
						temp = obj2CameraAim.position;
						temp.x = temp.x - 3;
						temp.z = 2.5f;
						tempObj.transform.position = temp;
						TweenPosition.Begin(mainCam.gameObject, 0.2f, tempObj.transform.position);
						
						TweenPosition.Begin(startBattleButton, 0.2f, new Vector3(-255, -260, 0));
						if (PlayerLocalData.Instance.data.isNowFestivalEvent)
						{
							if ((PlayerLocalData.Instance.data.festivalEventData.eventGenus.Contains(MonsterParameterLocalData.Instance.GetLocalData(true,(int)obj2Status.genus).id)) 
							|| (PlayerLocalData.Instance.data.festivalEventData.eventSpecies.Contains(MonsterParameterLocalData.Instance.GetLocalData(false,(int)obj2Status.species).id)))
							{
								NGUITools.SetActiveSelf(festivalMonsterAppear, true);
							}
							else
							{
								NGUITools.SetActiveSelf(festivalMonsterAppear, false);
							}
						}
						else
						{
							NGUITools.SetActiveSelf(festivalMonsterAppear, false);
						}
						break;
					}
				}
				yield return null;
			}
			
			time = 0;
			while (true)
			{
				if ((isStartBattle) || (time >= 0.2f))
				{
					break;
				}
				time += Time.deltaTime;
				yield return null;
			}
		}


		fadeWall.SetActive(true);
		fadeWall.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
		
		// The rotation tween component left by the swings is removed so it cannot turn the camera
		// after the start pose is restored.
		TweenRotation rot = mainCam.GetComponent<TweenRotation>();
		if (rot != null)
		{
			Destroy(rot);
		}
		
		mainCam.position = startPos;
		mainCam.rotation = startRot;
		Destroy(tempObj);


		NGUITools.SetActiveSelf(monsterStatusPanel, false);
		
		StartCoroutine(FadeStartScene());
		
		StartCoroutine(ManageChangeBGM(false));
	}

	/// <summary>
	/// With true, starts bgmAudio1 and crossfades from the farm track by 0.1 per frame up to the
	/// saved "BGMVolumn" preference, for example 5 frames to reach 0.5, then stops the farm track.
	/// With false, waits for bgmAudio1 to finish and plays bgmAudio2 once.
	/// </summary>
	IEnumerator ManageChangeBGM(bool isFromBluetoothSelect)
	{
		if (isFromBluetoothSelect)
		{
			bgmAudio1.Play();
			float BGMVolumnSetting = PlayerPrefs.GetFloat("BGMVolumn");
			
			while (bgmAudio1.volume < BGMVolumnSetting)
			{
				bgmAudioFarm.volume -= 0.1f;
				if (bgmAudioFarm.volume < 0)
				{
					bgmAudioFarm.volume = 0;
				}
				bgmAudio1.volume += 0.1f;
				if (bgmAudio1.volume > BGMVolumnSetting)
				{
					bgmAudio1.volume = BGMVolumnSetting;
				}
				yield return null;
			}
			bgmAudioFarm.Stop();
		}
		else
		{
			while (true)
			{
				if (!bgmAudio1.isPlaying)
				{
					bgmAudio2.Play();
					break;
				}
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Waits until no other achievement popup is showing, then shows this one for 2 s with the
	/// sprite "achievement" plus the number, such as "achievement9". The coin sound plays only when
	/// the reward text contains "golds", matched case-sensitively.
	/// </summary>
	public IEnumerator PopupAchievement(string achievementName, string rewards, int achievementNumber)
	{
		while (achievementPanel.activeSelf)
		{
			yield return null;
		}

		NGUITools.SetActiveSelf(achievementPanel, true);
		achievementTitle.text = achievementName;
		achievementReward.text = rewards;
		achievementSprite.spriteName = "achievement" + achievementNumber;
		if (rewards.Contains("golds"))
		{
			gotMoneyPlaySound();
		}
        yield return new WaitForSeconds(2f);
		NGUITools.SetActiveSelf(achievementPanel, false);
	}

	public void OnPauseButtonClick()
	{
		// The current time scale is saved before freezing, and WaitForSeconds-based coroutines
		// stall while it is 0.
		AnimatePausePanel.Instance.nowTimeScale = Time.timeScale;
		Time.timeScale = 0;
		NGUITools.SetActiveSelf(pausePanelUI, true);
	}
	public void OnGiveUpButtonClick()
	{
		// CheckWinResult picks up isGiveUp on its next frame; the saved time scale is restored so
		// the end sequence can run.
		isGiveUp = true;
		NGUITools.SetActiveSelf(pausePanelUI, false);
		Time.timeScale = AnimatePausePanel.Instance.nowTimeScale;
	}

	/// <summary>
	/// Always plays the silver sound, and adds the gold sound when isCash is true.
	/// </summary>
	public void payMoneyPlaySound(bool isCash)
	{
		sfxAudio.PlayOneShot(loseSilver);
		if (isCash)
		{
			sfxAudio.PlayOneShot(loseGold);
		}
	}
	public void gotMoneyPlaySound()
	{
		sfxAudio.PlayOneShot(gotSilverAndGold);
	}

    /// <summary>
    /// Camera rig instance created in Awake and replaced by reStartMatchRoutine.
    /// </summary>
    private GameObject _cameraObject;

    /// <summary>
    /// Clears the random values, destroys both fighters, frees unused assets and rebuilds the
    /// camera rig; it does not spawn new monsters itself.
    /// </summary>
    public void reStartMatch()
	{
		randValueMultiplayerSelf = 0;
		randValueMultiplayerOther = 0;

		Destroy(obj1);
		Destroy(obj2);

		// Clean memory when restart battle
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		StartCoroutine(reStartMatchRoutine());
	}
	
	public IEnumerator reStartMatchRoutine()
	{
		// The flag ends the camera orbit in CheckWinResult, and the one-frame yield gives that
		// loop time to see it before the rig is replaced.
		_isRestart = true;
		yield return null;

        // The background is detached and reset before the old rig is destroyed, since destroying a
        // GameObject also destroys its children; it is then parented to the new rig.
        childCameraBg.transform.parent = null;
        childCameraBg.transform.position = _childCameraBgStartPos;

        Destroy(_cameraObject);
        _cameraObject = ((GameObject)Instantiate(cameraPrefab));
        childCameraBg.transform.parent = _cameraObject.transform;
        centerObjectControl = _cameraObject.GetComponent<CenterObjectControl>();
        refObject = _cameraObject.transform.GetChild(0).GetComponent<RefObject>();
        yield return null;
    }
}
