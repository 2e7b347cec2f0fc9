/*
 * Holds references to the farm scene's UI panels, labels, sliders, sprites, background objects,
 * audio sources and clips, all as public fields assigned in the Unity inspector. Awake stores the
 * component in a static field, so any script that runs after that Awake can read these references
 * through FarmReference.Instance instead of searching the scene. The class has no logic beyond
 * that assignment, and every field except the area list starts null until the inspector or other
 * code fills it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FarmReference : MonoBehaviour {
	
	/// <summary>
	/// Static handle to the component. It is null until Awake runs, and if more than one
	/// FarmReference is in the loaded scenes, only the one whose Awake ran last is kept here.
	/// </summary>
	public static FarmReference Instance;

	/// <summary>
	/// Panels are stored as plain GameObjects. A slot left empty in the inspector stays null and
	/// throws on first member access.
	/// </summary>
	public GameObject topUI;
	public GameObject bottomUI;
	public GameObject fadeWallSprite;
	public GameObject allScreenWall;
	public GameObject loadScenePanel;
	public GameObject previousButtonUI;
	public GameObject nextButtonUI;
	public GameObject threeButtonMenuUI;
	public GameObject feelingUI;
	public GameObject mainMenuUI;
	public GameObject itemUI;
	public GameObject monsterUI;
	public GameObject shopUI;
	public GameObject getCoinUI;
	public GameObject trainingUI;
	public GameObject themeUI;
	public GameObject eggTrayUI;
	public GameObject eggGenUI;
	public GameObject breedingUI;
	public GameObject bookUI;
	public GameObject friendUI;
	public GameObject worldwideUI;
	public GameObject achievementUI;
	public GameObject gashaUI;
	public GameObject creditUI;
	public GameObject moreGameUI;
	public GameObject freezerUI;
	public GameObject mailUI;
	public GameObject warningUI;
	public UILabel warningLabel;
	public UILabel warningButtonLabel;
	public GameObject askConnectWithFacebookUI;
	public GameObject newSkillUI;
	public UILabel newSkillUIHeadLabel;
	public UILabel newSkillUISkillLabel;
	public UISprite newSkillUISprite;
	public GameObject optionUI;
	public GameObject supportUI;
	public GameObject backtoNormalFocusUI;
	public GameObject showHideUIButton;

	public UILabel playerNameLabel;		//gamescene
	public UILabel moneyLabel;			//gamescene
	public UILabel coinLabel;			//gamescene
	public GameObject infoButton;		//gamescene
	public GameObject menuButton;		//gamescene

	/// <summary>
	/// The trailing notes group fields by the screen they fill. From here on, most fields feed the
	/// monster detail view.
	/// </summary>
	public UILabel monsterNameLabel;	//monster info
	public UILabel genusLabel;			//monster info
	public UILabel levelLabel;			//monster info
	public UISprite raritySprite;		//monster info
	public GameObject sexSpriteMale;	//monster info
	public GameObject sexSpriteFemale;	//monster info
	public GameObject heartGroup;		//monster info

	/// <summary>
	/// Each of these four needs pairs a text label with a slider.
	/// </summary>
	public UILabel happinessLabel;		//monster info
	public UISlider happinessSlider;	//monster info
	public UILabel staminaLabel;		//monster info
	public UISlider staminaSlider;		//monster info
	public UILabel satietyLabel;		//monster info
	public UISlider satietySlider;		//monster info
	public UILabel healthLabel;			//monster info
	public UISlider healthSlider;		//monster info
	public UILabel statusLabel;			//monster info

	public UILabel birthdateLabel;		//monster info
	public UILabel ageHeadLabel;		//monster info
	public UILabel ageLabel;			//monster info
	public UILabel likedFoodLabel;		//monster info
	public UILabel dislikedFoodLabel;	//monster info

	public UILabel strengthLabel;		//monster info
	public UILabel defenseLabel;		//monster info
	public UILabel magicLabel;			//monster info
	public UILabel immunityLabel;		//monster info

	public UILabel speedLabel;			//monster info
	public UILabel accuracyLabel;		//monster info
	public UILabel evasionLabel;		//monster info

	public UILabel skillLabel;			//monster info
	public Transform skillGroup;		//monster info
	public GameObject skillBalloon;		//monster info
	public GameObject skillBalloonSetButton;//monster info
	public UILabel effectTimeLabel;		//monster info


	public GameObject battleUI;			//monster small info
	
	public GameObject addValueLabel;	//feeding monster info

	public GameObject emotionHeart;
	public GameObject emotionMusic;
	public GameObject emotionSleep;
	public GameObject emotionStar;
	public GameObject emotionUpset;
	public GameObject emotionTapCount10;
	public GameObject eatingFood;
	public GameObject eatingPotion;

	public GameObject achievementPopupPanel;
	public GameObject achievementPopupSpriteParent;
	public GameObject medalPopupSpriteParent;
	
	public UILabel headPopupTitle;
	public UILabel achievementPopupTitle;
	public UILabel achievementPopupReward;
	
	public UISprite achievementPopupSprite;
	public UISprite medalPopupTypeSprite;
	public UISprite medalPopupGenusSprite;
	
	public GameObject floorBG;
	public GameObject dirtBG;
	public GameObject floorBGOuter;
	public Transform BGFarmParent;
	
	/// <summary>
	/// Starts as an empty list, so code that loops over it sees zero areas rather than null. Unity
	/// replaces it with the inspector's serialized list when the component loads.
	/// </summary>
	public List<GameObject> cantPutMonsterArea = new List<GameObject>();
	
	/// <summary>
	/// Music has two sources of its own, while all of the sound effect clips below share the single
	/// sfx source.
	/// </summary>
	public AudioSource bgmAudioSource1;
	public AudioSource bgmAudioSource2;
	public AudioSource sfxAudioSource;
	public AudioClip tapMonsterClip01;
	public AudioClip tapMonsterClip02;
	public AudioClip tapMonsterClip03;
	public AudioClip annoyClip;
	public AudioClip loseSilver;
	public AudioClip loseGold;
	public AudioClip gotSilverAndGold;
	public AudioClip failSFX;
	public AudioClip succeedSFX;
	public AudioClip levelupSFX;
	
	public GameObject touchEffect;
	
	public DrawPolygon drawPolygonStat;
	
	public GameObject newMailIconObj;
	public GameObject threeButtonBattleEventObj;
	public GameObject gashaButtonEventObj;
	public GameObject getCoinButtonEventObj;
	public GameObject dailyGiftUI;
	
	public GameObject dailyBonusUI;
	public UILabel dailyBonusDetailLabel;
	public UILabel dailyBonusAmoungLabel;
	
	public GameObject bubleFanPageBonus;
	
	public GameObject shareInterface;
	public Transform shareInterfaceMonsterParent;
	public UILabel shareInterfaceGenusSpecies;
	public UILabel shareInterfaceName;
	
	public GameObject noticeUI;
	public UILabel noticeLabel;
	
	/// <summary>
	/// Awake runs before any Start in the scene, so every other component's Start can read
	/// Instance. Code in another object's Awake may still see null, because Awake order between
	/// objects is not fixed.
	/// </summary>
	void Awake() {
		Instance = this;
	}
	
}
