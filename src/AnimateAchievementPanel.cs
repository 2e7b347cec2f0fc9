/*
 * Builds two NGUI grids of buttons: one per entry in the player's medal list, styled by its score
 * tier, and one per achievement record 0 to 26, showing lock state and reward. Start builds both
 * grids once, hides the medal page, recenters the achievement grid and then deactivates the whole
 * panel. Each later activation runs OnEnable, which rebuilds a grid through a coroutine only while
 * isGotNewAchievement or isGotNewMedal is true. When a grid finishes centering on a button, its
 * callback stores that button and calls showInfoBalloon, which fills the shared balloon label for
 * whichever page is active.
 */
using UnityEngine;
using System.Collections;

public class AnimateAchievementPanel : MonoBehaviour {

    /// <summary>
    /// Number of achievement records Start reads from AchievementLocalData, by index 0 to 26.
    /// ReGenerateButton repeats this count as a literal 27, so changing the number of achievements
    /// means changing both places.
    /// </summary>
    private const int AchievementDataAmount = 27;
    
    /// <summary>
    /// Each grid parent carries the UIGrid and UICenterOnChild components used here. Its own parent
    /// is the page object that gets shown or hidden, and showInfoBalloon checks that page's
    /// activeSelf to decide which page to describe.
    /// </summary>
    public Transform achievementGridParent;
    public Transform medalGridParent;
    
    public GameObject achievementButton;
    public GameObject medalButton;

    /// <summary>
    /// Cloned once per medal or achievement. The root of each clone must carry a
    /// ThemeButtonReference, because every wired field is reached through it.
    /// </summary>
    public GameObject achievementButtonPrefab;
    public GameObject medalButtonPrefab;

    /// <summary>
    /// Instantiated only for Silver, Gold and Diamond medals, as a child of the medal's button.
    /// </summary>
    public GameObject particleSilver;
    public GameObject particleGold;
    public GameObject particleDiamond;

    /// <summary>
    /// Activated by showInfoBalloon after showInfoBalloonLabel has been filled. This class never
    /// hides it again.
    /// </summary>
    public GameObject showInfoBalloonPanel;
    public UILabel showInfoBalloonLabel;

    /// <summary>
    /// Read in OnEnable. A true value rebuilds that grid, and the rebuild coroutine clears the flag
    /// when it finishes.
    /// </summary>
    public bool isGotNewAchievement;
    public bool isGotNewMedal;

    //For review center on child achievement button
    public UICenterOnChild centerOnChildachievement { get; set; }
    /// <summary>
    /// Both centering components are fetched in Start, and their onFinished callbacks are wired
    /// there too.
    /// </summary>
    public UICenterOnChild centerOnChildMedal { get; set; }
    /// <summary>
    /// Holds the ThemeButtonReference of the button most recently centered on either grid, set by
    /// FinishCenterAchievement or FinishCenterMedal.
    /// </summary>
    public ThemeButtonReference achievementButtonReference { get; set; }

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    public static AnimateAchievementPanel Instance;

    public string[] nameString;
    public string[] showTextString;

    /// <summary>
    /// Awake runs before any Start, so other scripts' Start methods can already reach Instance.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

	/// <summary>
	/// The steps must stay in this order: wire the callbacks, fill and reposition each grid, hide
	/// the medal page, recenter, then deactivate. Deactivating last means the panel is fully built
	/// before it is hidden.
	/// </summary>
	void Start () 
    {
        PlayerData pd = PlayerLocalData.Instance.data;
        
        centerOnChildachievement = achievementGridParent.GetComponent<UICenterOnChild>();
        // Every time a grid stops centering, control passes to the matching callback and from
        // there to showInfoBalloon.
        centerOnChildachievement.onFinished = FinishCenterAchievement;
        centerOnChildMedal = medalGridParent.GetComponent<UICenterOnChild>();
        centerOnChildMedal.onFinished = FinishCenterMedal;

        //1. Instantiate a medal button and set parent to medalGrid.
        for (int i = 0; i < pd.medals.Count; i++)
        {
            GameObject medalButton = (GameObject)Instantiate(medalButtonPrefab);
            ScoreEntry medalDetail = pd.medals[i];
            medalButton.name = "button" + medalDetail.Name;
            // The parent is set before scale and position are reset, so those values are local to
            // the grid. UIGrid.Reposition later lays out all the buttons.
            medalButton.transform.parent = medalGridParent;
            medalButton.transform.localScale = Vector3.one;
            medalButton.transform.localPosition = Vector3.zero;

            ThemeButtonReference medalButtonRef = medalButton.GetComponent<ThemeButtonReference>();
            // The medal's Name serves both as themeID and as the icon sprite name, so the atlas
            // needs a sprite with that exact name. showInfoBalloon later passes themeID to
            // GetIntCompareData.
            medalButtonRef.themeID = medalDetail.Name;
            medalButtonRef.themeIconSprite.spriteName = medalDetail.Name;
            medalButtonRef.themeIconSprite.MakePixelPerfect();

            // The switch below maps medalDetail.Score to a tier: 0 is Stone, 1 Bronze, 2 Silver, 3
            // Gold and 4 Diamond. Any other score, whether negative or above 4, gets the same
            // styling as Stone.
            string medalTypeString = "Stone";
            Color medalColor = Color.white;
            Color bannerColor = Color.white;
            GameObject tempParticle;
            //Show medal type sprite in reward coloum.
            switch (medalDetail.Score)
            {
                // Color takes components from 0 to 1, so byte-style values are divided by 255. For
                // example, 100f / 255f is about 0.39, which gives Stone icons a translucent black
                // tint.
                case 0:
                    medalTypeString = "Stone";
                    //Set the  alpha to 100
                    medalColor = new Color(0, 0, 0, 100f / 255f);
                    //Set the banner color
                    bannerColor = new Color(1, 1, 1, 1f);
                    break;
                case 1:
                    medalTypeString = "Bronze";
                    //Set the medal button alpha to 130
                    medalColor = new Color(196f / 255f, 135f / 255f, 83f / 255f, 130f / 255f);
                    //Set the banner color
                    bannerColor = new Color(255f / 255f, 203f / 255f, 147f / 255f, 1f);
                    break;
                case 2:
                    medalTypeString = "Silver";
                    //Set the medal button alpha to 130
                    medalColor = new Color(116f / 255f, 149f / 255f, 175f / 255f, 130f / 255f);
                    //Set the banner color
                    bannerColor = new Color(191f / 255f, 235f / 255f, 1, 1f);
                    // The particle is parented to the button, so destroying the button in
                    // ReGenerateMedalButton destroys the particle with it. Setting localPosition
                    // to zero centers the particle on the button.
                    tempParticle = (GameObject)Instantiate(particleSilver);
                    tempParticle.transform.parent = medalButton.transform;
                    tempParticle.transform.localPosition = Vector3.zero;
                    break;
                case 3:
                    medalTypeString = "Gold";
                    //Set the medal button alpha to 200
                    medalColor = new Color(234f / 255f, 191f / 255f, 40f / 255f, 200f / 255f);
                    //Set the banner color
                    bannerColor = new Color(1f, 242f / 255f, 126f / 255f, 1);
                    tempParticle = (GameObject)Instantiate(particleGold);
                    tempParticle.transform.parent = medalButton.transform;
                    tempParticle.transform.localPosition = Vector3.zero;
                    break;
                case 4:
                    medalTypeString = "Diamond";
                    //Set the medal button alpha to 130
                    medalColor = new Color(148f / 255f, 186f / 255f, 196f / 255f, 130f / 255f);
                    //Set the banner color
                    bannerColor = new Color(94f / 255f, 200f / 255f, 226f / 255f, 1);
                    tempParticle = (GameObject)Instantiate(particleDiamond);
                    tempParticle.transform.parent = medalButton.transform;
                    tempParticle.transform.localPosition = Vector3.zero;
                    break;
                default:
                    medalTypeString = "Stone";
                    //Set the  alpha to 100
                    medalColor = new Color(0, 0, 0, 100f / 255f);
                    //Set the banner color
                    bannerColor = new Color(1, 1, 1, 1f);
                    break;
            }
            medalButtonRef.themeIconSprite.color = medalColor;
            // The tier word becomes the badge sprite name, so Gold gives "Gold_medal".
            // showInfoBalloon picks its hint by searching this sprite name for the tier words, so
            // the two must stay in step.
            medalButtonRef.themeUnlockMoneySprite.spriteName = medalTypeString + "_medal";
            // The int from GetIntCompareData is cast to MonsterGenus, and ToString prints the enum
            // member's name. If no member has that value, ToString prints the number instead.
            medalButtonRef.themeUnlockLabel.text = ((MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, medalDetail.Name)).ToString();
            medalButtonRef.achievementRewardlabel.text = medalTypeString + " Medal";
            medalButtonRef.themeUnlockMoneySprite.MakePixelPerfect();
            // The banner's tint goes onto themeRewardObj, which must therefore have a UISprite
            // component.
            medalButtonRef.themeRewardObj.GetComponent<UISprite>().color = bannerColor;
        }
        // Repositioning once, after all children exist, lays out the whole grid in a single pass.
        medalGridParent.GetComponent<UIGrid>().Reposition();

        //2. Instantiate a achievement button and set parent to achievementGrid.
        for (int i = 0; i < AchievementDataAmount; i++)
        {
            //Instantiate a achievement button
            GameObject achievementButton = (GameObject)Instantiate(achievementButtonPrefab);
            // Records are fetched by index, so AchievementLocalData must hold at least
            // AchievementDataAmount entries.
            AchievementData achievementData = AchievementLocalData.Instance.GetLocalData(i);
            achievementButton.name = "button" + achievementData.achievementID;
            achievementButton.transform.parent = achievementGridParent;
            achievementButton.transform.localScale = Vector3.one;
            achievementButton.transform.localPosition = Vector3.zero;
            
            ThemeButtonReference achievementButtonRef = achievementButton.GetComponent<ThemeButtonReference>();
            //Hide the lock of those achievement that player had gotten.
            if (PlayerLocalData.Instance.data.achievementData.Contains(achievementData.achievementID))
            {
                NGUITools.SetActiveSelf(achievementButtonRef.lockParent, false);
            }
            else if (achievementData.goldReward != 0)
            {
                achievementButtonRef.achievementRewardlabel.text = achievementData.goldReward.ToString();
                NGUITools.SetActiveSelf(achievementButtonRef.goldRewardObj, true);
                NGUITools.SetActiveSelf(achievementButtonRef.themeRewardObj, false);
            }
            else
            {
                achievementButtonRef.achievementRewardlabel.text = string.Empty;
                NGUITools.SetActiveSelf(achievementButtonRef.goldRewardObj, false);
                NGUITools.SetActiveSelf(achievementButtonRef.themeRewardObj, true);
            }
           
            // themeID takes achievementDataName, not achievementID. showInfoBalloon looks the
            // description up by this name and tests it for "R".
            achievementButtonRef.themeID = achievementData.achievementDataName;
            achievementButtonRef.themeIconSprite.spriteName = achievementData.iconSpriteName;
            achievementButtonRef.themeUnlockLabel.text = achievementData.showName;
            achievementButtonRef.themeIconSprite.MakePixelPerfect();

        }
        achievementGridParent.GetComponent<UIGrid>().Reposition();

        // Hiding the medal page makes the achievement page the one shown first.
        NGUITools.SetActiveSelf(medalGridParent.parent.gameObject, false);
        //Lock the page.
        centerOnChildachievement.Recenter();
        // The grid was just built from current data, so a pending rebuild request is dropped here.
        isGotNewAchievement = false;
        // The panel stays hidden until something activates it, and that activation runs OnEnable.
        NGUITools.SetActiveSelf(gameObject, false);
    }

    /// <summary>
    /// Runs on every activation of the panel. Both rebuilds can start on the same activation, and
    /// each touches only its own grid.
    /// </summary>
    void OnEnable()
    {
        if (isGotNewAchievement)
        {
            StartCoroutine(ReGenerateButton());
        }
        if (isGotNewMedal)
        {
            StartCoroutine(ReGenerateMedalButton());
        }
    }

    /// <summary>
    /// Rebuilds the achievement grid so that earned states reflect the current player data. A
    /// hidden page is shown for the duration of the rebuild, and its hidden state is restored at
    /// the end.
    /// </summary>
    IEnumerator ReGenerateButton()
    {

        bool isAchievementAlreadyActive = achievementGridParent.parent.gameObject.activeSelf;

        if (!isAchievementAlreadyActive)
        {
            NGUITools.SetActiveSelf(achievementGridParent.parent.gameObject, true);
        }
        
         // Children are walked from last to first. Destroy only takes effect at the end of the
         // frame, so childCount does not shrink during the loop.
         for (int i = achievementGridParent.childCount - 1; i >= 0; i--)
         {
             Destroy(achievementGridParent.GetChild(i).gameObject);
         }

         // Waiting one frame lets the destroyed buttons actually disappear, so that Reposition
         // only lays out the new ones.
         yield return null;

        //1. Get total achievement detail and instantiate total button.
        for (int i = 0; i < 27; i++)
        {
            //Instantiate a achievement button
            GameObject achievementButton = (GameObject)Instantiate(achievementButtonPrefab);
            // This is the same per-record setup as Start, now reading the player's current list of
            // earned achievements.
            AchievementData achievementData = AchievementLocalData.Instance.GetLocalData(i);
            achievementButton.name = "button" + achievementData.achievementID;
            achievementButton.transform.parent = achievementGridParent;
            achievementButton.transform.localScale = Vector3.one;
            achievementButton.transform.localPosition = Vector3.zero;

            ThemeButtonReference achievementButtonRef = achievementButton.GetComponent<ThemeButtonReference>();
            //Hide the lock of those achievement that player had gotten.
            if (PlayerLocalData.Instance.data.achievementData.Contains(achievementData.achievementID))
            {
                NGUITools.SetActiveSelf(achievementButtonRef.lockParent, false);
            }
            else if (achievementData.goldReward != 0)
            {
                achievementButtonRef.achievementRewardlabel.text = achievementData.goldReward.ToString();
                Debug.Log(achievementData.goldReward);
                NGUITools.SetActiveSelf(achievementButtonRef.goldRewardObj, true);
                NGUITools.SetActiveSelf(achievementButtonRef.themeRewardObj, false);

            }
            else
            {
                achievementButtonRef.achievementRewardlabel.text = string.Empty;
                NGUITools.SetActiveSelf(achievementButtonRef.goldRewardObj, false);
                NGUITools.SetActiveSelf(achievementButtonRef.themeRewardObj, true);
            }

            achievementButtonRef.themeID = achievementData.achievementDataName;
            achievementButtonRef.themeIconSprite.spriteName = achievementData.iconSpriteName;
            achievementButtonRef.themeUnlockLabel.text = achievementData.showName;
            achievementButtonRef.themeIconSprite.MakePixelPerfect();
        }
        achievementGridParent.GetComponent<UIGrid>().Reposition();
        //Lock the page.
        centerOnChildachievement.Recenter();
        // The flag is cleared only after the new grid is repositioned and recentered.
        isGotNewAchievement = false;
        // The page is hidden again only if it was hidden before the rebuild began.
        if (!isAchievementAlreadyActive)
        {
            NGUITools.SetActiveSelf(achievementGridParent.parent.gameObject, false);
        }
    }

    /// <summary>
    /// Rebuilds the medal grid in the same way, so tier changes since the last build get new
    /// colors, badges and particles. The old particles go away together with their destroyed
    /// buttons.
    /// </summary>
    IEnumerator ReGenerateMedalButton()
    {

        bool isAlreadyActive = medalGridParent.parent.gameObject.activeSelf;

        if (!isAlreadyActive)
        {
            NGUITools.SetActiveSelf(medalGridParent.parent.gameObject, true);
        }
        
         for (int i = medalGridParent.childCount - 1; i >= 0; i--)
         {
             Destroy(medalGridParent.GetChild(i).gameObject);
         }

        yield return null;

        // The medal list is read after the one-frame wait, so it reflects the data at that moment.
        PlayerData pd = PlayerLocalData.Instance.data;
        //1. Instantiate a medal button and set parent to medalGrid.
        for (int i = 0; i < pd.medals.Count; i++)
        {
            GameObject achievementButton = (GameObject)Instantiate(medalButtonPrefab);
            ScoreEntry medalDetail = pd.medals[i];
            achievementButton.name = "button" + medalDetail.Name;
            achievementButton.transform.parent = medalGridParent;
            achievementButton.transform.localScale = Vector3.one;
            achievementButton.transform.localPosition = Vector3.zero;

            ThemeButtonReference achievementButtonRef = achievementButton.GetComponent<ThemeButtonReference>();
            achievementButtonRef.themeID = medalDetail.Name;
            achievementButtonRef.themeIconSprite.spriteName = medalDetail.Name;
            achievementButtonRef.themeIconSprite.MakePixelPerfect();

            // Same score-to-tier mapping as in Start, including the Stone fallback for any score
            // outside 0 to 4.
            string medalTypeString = "Stone";
            Color medalColor = Color.white;
            Color bannerColor = Color.white;
            GameObject tempParticle;
            //Show medal type sprite in reward coloum.
            switch (medalDetail.Score)
            {
                case 0:
                    medalTypeString = "Stone";
                    //Set the  alpha to 100
                    medalColor = new Color(0, 0, 0, 100f / 255f);
                    //Set the banner color
                    bannerColor = new Color(1, 1, 1, 1f);
                    break;
                case 1:
                    medalTypeString = "Bronze";
                    //Set the medal button alpha to 130
                    medalColor = new Color(196f / 255f, 135f / 255f, 83f / 255f, 130f / 255f);
                    //Set the banner color
                    bannerColor = new Color(255f / 255f, 203f / 255f, 147f / 255f, 1f);
                    break;
                case 2:
                    medalTypeString = "Silver";
                    //Set the medal button alpha to 130
                    medalColor = new Color(116f / 255f, 149f / 255f, 175f / 255f, 130f / 255f);
                    //Set the banner color
                    bannerColor = new Color(191f / 255f, 235f / 255f, 1, 1f);
                    tempParticle = (GameObject)Instantiate(particleSilver);
                    tempParticle.transform.parent = achievementButton.transform;
                    tempParticle.transform.localPosition = Vector3.zero;
                    break;
                case 3:
                    medalTypeString = "Gold";
                    //Set the medal button alpha to 200
                    medalColor = new Color(234f / 255f, 191f / 255f, 40f / 255f, 200f / 255f);
                    //Set the banner color
                    bannerColor = new Color(1f, 242f / 255f, 126f / 255f, 1);
                    tempParticle = (GameObject)Instantiate(particleGold);
                    tempParticle.transform.parent = achievementButton.transform;
                    tempParticle.transform.localPosition = Vector3.zero;
                    break;
                case 4:
                    medalTypeString = "Diamond";
                    //Set the medal button alpha to 130
                    medalColor = new Color(148f / 255f, 186f / 255f, 196f / 255f, 130f / 255f);
                    //Set the banner color
                    bannerColor = new Color(94f / 255f, 200f / 255f, 226f / 255f, 1);
                    tempParticle = (GameObject)Instantiate(particleDiamond);
                    tempParticle.transform.parent = achievementButton.transform;
                    tempParticle.transform.localPosition = Vector3.zero;
                    break;
                default:
                    medalTypeString = "Stone";
                    //Set the  alpha to 100
                    medalColor = new Color(0, 0, 0, 100f / 255f);
                    //Set the banner color
                    bannerColor = new Color(1, 1, 1, 1f);
                    break;
            }
            achievementButtonRef.themeIconSprite.color = medalColor;
            achievementButtonRef.themeUnlockMoneySprite.spriteName = medalTypeString + "_medal";
            achievementButtonRef.themeUnlockLabel.text = ((MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, medalDetail.Name)).ToString();
            achievementButtonRef.achievementRewardlabel.text = medalTypeString + " Medal";
            achievementButtonRef.themeUnlockMoneySprite.MakePixelPerfect();
            achievementButtonRef.themeRewardObj.GetComponent<UISprite>().color = bannerColor;

        }
        medalGridParent.GetComponent<UIGrid>().Reposition();
        //Lock the page.
        centerOnChildMedal.Recenter();
        // Cleared once the new medal grid has been laid out and recentered.
        isGotNewMedal = false;
        if (!isAlreadyActive)
        {
            NGUITools.SetActiveSelf(medalGridParent.parent.gameObject, false);
        }
    }

    /// <summary>
    /// Called when the achievement grid stops centering. If a button ended up centered, it is
    /// stored and the balloon is shown. allScreenWall is deactivated in every case, even when
    /// nothing is centered.
    /// </summary>
    void FinishCenterAchievement()
    {
        if (centerOnChildachievement.centeredObject != null)
        {
            achievementButtonReference = centerOnChildachievement.centeredObject.GetComponent<ThemeButtonReference>();
            showInfoBalloon();
        }
        FarmReference.Instance.allScreenWall.SetActive(false);
    }

    /// <summary>
    /// Same steps as FinishCenterAchievement, but for the medal grid.
    /// </summary>
    void FinishCenterMedal()
    {
        if (centerOnChildMedal.centeredObject != null)
        {
            achievementButtonReference = centerOnChildMedal.centeredObject.GetComponent<ThemeButtonReference>();
            showInfoBalloon();
        }
        FarmReference.Instance.allScreenWall.SetActive(false);
    }

    /// <summary>
    /// Reads each grid's centeredObject directly rather than achievementButtonReference. Both
    /// blocks run if both pages are active, and in that case the achievement text, written last, is
    /// what the label keeps.
    /// </summary>
    public void showInfoBalloon()
    {
        if (centerOnChildMedal.transform.parent.gameObject.activeSelf && centerOnChildMedal.centeredObject != null)
        {
            ThemeButtonReference currentButtonCentered = centerOnChildMedal.centeredObject.GetComponent<ThemeButtonReference>();
            MonsterGenus monsterGenus = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, currentButtonCentered.themeID);
            // These checks are separate ifs on the badge sprite name, which Start and
            // ReGenerateMedalButton build as tier plus "_medal", so only one tier word matches. If
            // none matches, the label keeps its previous text, but the balloon is still shown.
            if (currentButtonCentered.themeUnlockMoneySprite.spriteName.Contains("Stone"))
            {
                showInfoBalloonLabel.text = "Try collecting " + monsterGenus + " up to 10 species for more gold rewards.";
            }
            if (currentButtonCentered.themeUnlockMoneySprite.spriteName.Contains("Bronze"))
            {
                showInfoBalloonLabel.text = "Try collecting " + monsterGenus + " up to 50 species for more gold rewards.";
            }
            if (currentButtonCentered.themeUnlockMoneySprite.spriteName.Contains("Silver"))
            {
                showInfoBalloonLabel.text = "Try collecting " + monsterGenus + " up to 100 species for more gold rewards.";
            }
            if (currentButtonCentered.themeUnlockMoneySprite.spriteName.Contains("Gold"))
            {
                showInfoBalloonLabel.text = "Try collecting " + monsterGenus + " up to 180 species for more gold rewards.";
            }
            if (currentButtonCentered.themeUnlockMoneySprite.spriteName.Contains("Diamond"))
            {
                showInfoBalloonLabel.text = "Congratulation! you've collected most species of " + monsterGenus + "!";
            }
            NGUITools.SetActiveSelf(showInfoBalloonPanel, true);
        }
        if (centerOnChildachievement.transform.parent.gameObject.activeSelf && centerOnChildachievement.centeredObject != null)
        {
            ThemeButtonReference currentButtonCentered = centerOnChildachievement.centeredObject.GetComponent<ThemeButtonReference>();
            // The description is hidden only when the lock is still showing and themeID contains a
            // capital "R" (Contains is case-sensitive). Earned buttons have their lock hidden, so
            // they always show their description.
            if (currentButtonCentered.lockParent.activeSelf && currentButtonCentered.themeID.Contains("R"))
            {
                showInfoBalloonLabel.text = "Can you guess how to unlock this?";
            }
            else
            {
                // The description is looked up by name, which is the achievementDataName stored in
                // themeID.
                showInfoBalloonLabel.text = AchievementLocalData.Instance.GetLocalData(currentButtonCentered.themeID).description;
            }
            NGUITools.SetActiveSelf(showInfoBalloonPanel, true);
        }
    }
}
