/*
 * Runs the monster training flow on the farm screen: the confirm dialogs for part-time jobs and
 * paid courses, the timed training scene with a spawned monster model, the success or fail popup,
 * and the stat count-up with its rewards. A caller starts TrainingAnimation with the monster data
 * that results from training. That method swaps the new data into playerData, keeps the old copy,
 * shows the scene panel and starts manageTrainingMonsterAnimation alongside it. Five seconds later
 * it shows the result and waits until isClickOnSuccess turns true. After that, PopupStatResult or
 * finishTrainingClick takes over, and both use isStartStatAnimation to let one click skip the
 * count-up and a second click close everything. CalculateStatusMonster turns the training points,
 * genus, species and age into the numbers shown, and CheckEnergyPotionAppear keeps the PT0016 item
 * icon in step with inventory and stamina.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Every coroutine here is started with this component's StartCoroutine, so deactivating its
/// GameObject stops a training sequence part way through, including the wait for isClickOnSuccess.
/// </summary>
public class AnimateTrainingPanel : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake with no check, so if two panels wake, the later one replaces the earlier.
    /// </summary>
    public static AnimateTrainingPanel Instance;

    public UISprite buttonChangeColor;

    public GameObject duringTrainBGPanel;  //condition trianing panel backgound

    public GameObject resultTrainSuccessPanel;  //complete train success
    public GameObject resultTrainFailPanel;     //complete train fail
    public Transform uiRootTrainingResult;      //uiroot-train result animation
    public Transform uiRootTraining;            //uiroot-training
    /// <summary>
    /// finishTrainingClick deactivates every child of this transform that is active, so each scene
    /// panel placed under it is hidden when training closes.
    /// </summary>
    public Transform trainingParent;

    //success animation
    public GameObject constructionSuccess;
    /// <summary>
    /// The success/fail objects come in pairs chosen by trainingId 1 to 8: construction through
    /// mechanic for part-time jobs, strength through skill for the extra courses. TrainingAnimation
    /// activates one of them, and setMonTrainingParent mounts the monster under its "dummy" child.
    /// </summary>
    public GameObject constructionFail;
    public GameObject cookingSuccess;
    public GameObject cookingFail;
    public GameObject farmSuccess;
    public GameObject farmFail;
    public GameObject washingSuccess;
    public GameObject washingFail;
    public GameObject pizzaSuccess;
    public GameObject pizzaFail;
    public GameObject mailSuccess;
    public GameObject mailFail;
    public GameObject topiarySuccess;
    public GameObject topiaryFail;
    public GameObject mechanicSuccess;
    public GameObject mechanicFail;
    public GameObject strengthSuccess;
    public GameObject strengthFail;
    public GameObject magicSuccess;
    public GameObject magicFail;
    public GameObject defenseSuccess;
    public GameObject defenseFail;
    public GameObject immunitySuccess;
    public GameObject immunityFail;
    public GameObject speedSuccess;
    public GameObject speedFail;
    public GameObject accuracySuccess;
    public GameObject accuracyFail;
    public GameObject evasionSuccess;
    public GameObject evasionFail;
    public GameObject skillSuccess;
    public GameObject skillFail;

    //part time
    public GameObject confirmPartTimePanel;
    public UILabel confirmPartTimeMsgLabel;
    public UILabel staminaValueLabel;
    public UILabel trainingAmountLabel;
    /// <summary>
    /// trainingStaminaSlider shows stamina divided by 1000. trainingAmountSlider moves in steps of
    /// 0.1, one step per job unit, as OnSliderChange turns it back into trainingAmount.
    /// </summary>
    public UISlider trainingStaminaSlider;
    public UISlider trainingAmountSlider;
    /// <summary>
    /// Shows the success ratio from showConfirmPanel, truncated to an integer.
    /// </summary>
    public UILabel successRatioPartTimeLabel;

    //consume item - energy potion
    public GameObject energyPotionIcon;
    /// <summary>
    /// Written by CheckEnergyPotionAppear and by UpdateInventSlot with the PT0016 stack's amount.
    /// </summary>
    public UILabel energyPotionAmountLabel;

    //extra
    public GameObject confirmExtraPanel;
    public UILabel confirmExtraMsgLabel;
    public UILabel successRatioExtraLabel;

    //effect
    public GameObject effectFaint;
    public GameObject effectAnnoyed;
    public GameObject effectSleep;

    /// <summary>
    /// Both are fetched again on every OnEnable from the grid parents, and their onFinished
    /// callbacks are replaced at the same time.
    /// </summary>
    public UICenterOnChild centerOnChildPartTime { get; set; }
    public UICenterOnChild centerOnChildExtra { get; set; }
    public Transform partTimeGridParent;
    public Transform extraGridParent;
    public GameObject partTimeButton;
    public GameObject extraButton;
    /// <summary>
    /// Holds whichever training button was centered last in either list, set by
    /// FinishCenterPartTime or FinishCenterExtra.
    /// </summary>
    public TrainingButtonReference trainingButtonReference { get; set; }

    //Monster Main stamina
    public UILabel staminaTrainingLabel;
    public UISlider staminaTrainingSlider;
    /// <summary>
    /// Cached in Awake. TrainingAnimation and UseItemAnimation write monster entries through it,
    /// while PopupStatResult and CheckEnergyPotionAppear read PlayerLocalData.Instance.data
    /// directly.
    /// </summary>
    private PlayerData playerData;

    //monster status
    public GameObject statusParent;
    public UILabel strengthHeadLabel;
    public UILabel magicHeadLabel;
    public UILabel defenseHeadLabel;
    public UILabel immunityHeadLabel;
    public UILabel speedHeadLabel;
    public UILabel accuracyHeadLabel;
    public UILabel evasionHeadLabel;
    public UILabel skillHeadLabel;
    public UILabel strengthLabel;
    public UILabel magicLabel;
    public UILabel defenseLabel;
    public UILabel immunityLabel;
    public UILabel speedLabel;
    public UILabel accuracyLabel;
    public UILabel evasionLabel;
    public UILabel skillLabel;

    /// <summary>
    /// Moved onto the label of the trained stat in PopupStatResult, where it counts down while that
    /// stat counts up, then fades out.
    /// </summary>
    public UILabel additionValueLabel;
    public GameObject levelUpPanel;

    //reward popup
    public GameObject rewardPanel;
    public UILabel rewardValue;
    public GameObject skillRewardPanel;
    public UILabel skillRewardHeadLabel;
    public UISprite skillRewardSprite;
    public UILabel skillRewardNameLabel;

    /// <summary>
    /// Reset to 1 by showConfirmPanel and changed by OnSliderChange. PopupStatResult multiplies it
    /// by 200 for the part-time reward.
    /// </summary>
    public int trainingAmount { get; set; }
    /// <summary>
    /// True while PopupStatResult runs. finishTrainingClick clears it to end the count-up early,
    /// and while it is false the same click closes the training UI instead.
    /// </summary>
    public bool isStartStatAnimation { get; set; }
    /// <summary>
    /// TrainingAnimation resets this to false and then polls it every frame. This class never sets
    /// it true, so the result popup stays up until something outside this class does.
    /// </summary>
    public bool isClickOnSuccess { get; set; }

    // Use this for initialization
    void Awake() {
        // Awake runs before the first OnEnable, so playerData and Instance are both set before
        // OnEnable calls CheckEnergyPotionAppear.
        Instance = this;
        playerData = PlayerLocalData.Instance.data;
    }

    void OnEnable() {
        // Each enable fetches the centering components again, so the tab state below is rebuilt
        // every time the panel opens.
        centerOnChildPartTime = partTimeGridParent.GetComponent<UICenterOnChild>();
        centerOnChildExtra = extraGridParent.GetComponent<UICenterOnChild>();

        // Plain delegate assignment replaces any earlier onFinished handler rather than adding
        // another.
        centerOnChildPartTime.onFinished = this.FinishCenterPartTime;
        centerOnChildExtra.onFinished = this.FinishCenterExtra;

        // Both list parents are made active so each UIGrid can lay out its children. The extra
        // list is then hidden again, so the panel always opens on the part-time tab.
        NGUITools.SetActiveSelf(partTimeGridParent.parent.gameObject, true);
        NGUITools.SetActiveSelf(extraGridParent.parent.gameObject, true);
        partTimeGridParent.GetComponent<UIGrid>().Reposition();
        extraGridParent.GetComponent<UIGrid>().Reposition();
        NGUITools.SetActiveSelf(extraGridParent.parent.gameObject, false);

        // Styles the part-time tab as the selected one: a background with alpha 160/255 and fully
        // opaque label text.
        foreach(UIWidget wt in partTimeButton.GetComponentsInChildren<UIWidget>())
        {
            if (wt.name.Contains("Background"))
            {
                wt.color = new Color(109f / 255f, 125f / 255f, 143f / 255f, 160f / 255f);
            }

            if (wt.name.Contains("Label"))
            {
                wt.color = new Color(1f, 1f, 1f, 1f);
            }
        }

        // Styles the extra tab as unselected: a dimmer background at alpha 89/255 and a label at
        // 92/255 alpha. Matching runs by substring, so any child whose name contains "Background"
        // or "Label" is recoloured.
        foreach(UIWidget wt in extraButton.GetComponentsInChildren<UIWidget>())
        {
            if (wt.name.Contains("Background"))
            {
                wt.color = new Color(109f / 255f, 125f / 255f, 143f / 255f, 89f / 255f);
            }

            if (wt.name.Contains("Label"))
            {
                wt.color = new Color(1f, 1f, 1f, 92f / 255f);
            }
        }

        // Runs after the layout above so the part-time list centers on a child at its repositioned
        // place.
        partTimeGridParent.GetComponent<UICenterOnChild>().Recenter();

        this.CheckEnergyPotionAppear();
    }

    void Update() {
        // Refreshed every frame, so stamina changes made elsewhere show up without any call into
        // this class. The slider treats 1000 as full: stamina 650 gives 0.65.
        staminaTrainingLabel.text = "Stamina " + FarmManager.Instance.targetMonster.stamina;
        staminaTrainingSlider.value = (float)FarmManager.Instance.targetMonster.stamina / 1000f;
    }

    #region training animation

    /// <summary>
    /// skillLearnIndex carries the outcome. Values at or below -10 mean an error, from -9 to -2
    /// mean the training failed, -1 means success with no new skill, and 0 or above is a learned
    /// MonsterSkill. currentSilver is the balance applied once the scene has played.
    /// </summary>
    public IEnumerator TrainingAnimation(int skillLearnIndex, int targetMonsterIndex, MonsterData monsterData, bool isPartTime, int trainingId, int currentSilver)
    {
        if (skillLearnIndex > -10)
        {
            // Cleared before the result panel appears, so a click left over from an earlier run
            // cannot end the wait below.
            this.isClickOnSuccess = false;

            // The old entry is kept for checkIsLevelUp and for the old-to-new stat animation. The
            // new data goes into the player's monster array before anything else reads it.
            MonsterData oldMonData = this.playerData.monster[targetMonsterIndex];
            this.playerData.monster[targetMonsterIndex] = monsterData;
            FarmManager.Instance.reCalculateMonsterStatus(targetMonsterIndex);

            // Recomputes the player's highest monster level now that one monster's training totals
            // have changed.
            PlayerLocalData.Instance.data.maxMonsterlevel.Score = PlayerLocalData.Instance.data.calculateMaxMonsterLevel();

            // Called with true here and with false in finishTrainingClick, which brackets the
            // training UI.
            StartCoroutine(FarmManager.Instance.changeAudioSource2Volumn(true));

            NGUITools.SetActiveSelf(duringTrainBGPanel, true);
            // Turns on the first child of the training UI root; finishTrainingClick turns it off
            // again.
            NGUITools.SetActiveSelf(uiRootTraining.GetChild(0).gameObject, true);

            // isPartTime chooses which set of eight panels trainingId indexes. An id outside 1 to
            // 8 matches no case, so no scene panel is shown.
            if (isPartTime)
            {
                switch (trainingId)
                {
                    case 1:
                        // Every case uses the same split: anything above -2 (so -1 or a skill
                        // index) counts as success, and -2 to -9 counts as failure.
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(constructionSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(constructionFail, true);
                        }
                        break;
                    case 2:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(cookingSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(cookingFail, true);
                        }
                        break;
                    case 3:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(farmSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(farmFail, true);
                        }
                        break;
                    case 4:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(washingSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(washingFail, true);
                        }
                        break;
                    case 5:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(pizzaSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(pizzaFail, true);
                        }
                        break;
                    case 6:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(mailSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(mailFail, true);
                        }
                        break;
                    case 7:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(topiarySuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(topiaryFail, true);
                        }
                        break;
                    case 8:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(mechanicSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(mechanicFail, true);
                        }
                        break;

                }
            }
            else
            {
                switch (trainingId)
                {
                    case 1:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(strengthSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(strengthFail, true);
                        }
                        break;
                    case 2:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(magicSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(magicFail, true);
                        }
                        break;
                    case 3:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(defenseSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(defenseFail, true);
                        }
                        break;
                    case 4:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(immunitySuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(immunityFail, true);
                        }
                        break;
                    case 5:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(speedSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(speedFail, true);
                        }
                        break;
                    case 6:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(accuracySuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(accuracyFail, true);
                        }
                        break;
                    case 7:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(evasionSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(evasionFail, true);
                        }
                        break;
                    case 8:
                        if (skillLearnIndex > -2)
                        {
                            NGUITools.SetActiveSelf(skillSuccess, true);
                        }
                        else
                        {
                            NGUITools.SetActiveSelf(skillFail, true);
                        }
                        break;

                }
            }

            // Started and not waited on. The monster's clips play during the fixed five-second
            // wait below, whatever their length.
            StartCoroutine(manageTrainingMonsterAnimation(isPartTime, trainingId, skillLearnIndex, monsterData.genus));

            yield return new WaitForSeconds(5f);
            NGUITools.SetActiveSelf(uiRootTrainingResult.GetChild(0).gameObject, true);
            // The new silver balance is applied only once the scene has played, so the counter
            // does not change while the animation runs.
            PlayerLocalData.Instance.data.silver = currentSilver;

            // The success panel and sound use the same above -2 test as the scene choice.
            if (skillLearnIndex > -2)
            {
                NGUITools.SetActiveSelf(resultTrainSuccessPanel, true);
                FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.succeedSFX);
            }
            else
            {
                NGUITools.SetActiveSelf(resultTrainFailPanel, true);
                FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.failSFX);
            }

            // Turns off allScreenWall once the result panel is showing, so the player can tap it.
            FarmReference.Instance.allScreenWall.SetActive(false);

			// Polls once per frame until isClickOnSuccess turns true.
			while(!this.isClickOnSuccess)
			{
				yield return null;
			}

            if (skillLearnIndex > -2)
            {
                // checkIsLevelUp runs here, after the new data was stored, so it compares the old
                // totals with the new ones.
                StartCoroutine(this.PopupStatResult(isPartTime, trainingId, skillLearnIndex, this.checkIsLevelUp(oldMonData, targetMonsterIndex), oldMonData, targetMonsterIndex));
            }
            else
            {
                // A failed training has no stat popup, so the click that ends the wait goes
                // straight to closing. isStartStatAnimation is false here, so finishTrainingClick
                // hides everything.
                this.finishTrainingClick();
            }
        }
        else
        {
            // Only the error path reaches this: nothing was changed and no panel was opened, so
            // only the warning shows and the wall is lifted.
            FarmManager.Instance.showWarningUI("Error Occur...");
            FarmReference.Instance.allScreenWall.SetActive(false);
        }

        // Runs on both paths, since stamina and inventory may have changed and the potion icon
        // depends on both.
        this.CheckEnergyPotionAppear();
    }

    /// <summary>
    /// Level is the integer square root of the summed training points of all eight stats, with a
    /// floor of 1. Example: an old total of 15 gives level 3 and a new total of 16 gives level 4,
    /// so the result is true. Totals of 0 and 1 both give level 1, so that step is not a level up.
    /// </summary>
    private bool checkIsLevelUp(MonsterData oldMonData, int targetMonIndex)
    {
        float totalTrain = oldMonData.strengthTraining + oldMonData.magicTraining + oldMonData.defenseTraining +
            oldMonData.immunityTraining + oldMonData.speedTraining + oldMonData.accuracyTraining +
            oldMonData.evasionTraining + oldMonData.skillTraining;

        // The cast truncates: a total of 24 gives sqrt 4.9, which is level 4.
        int level = (int)Mathf.Sqrt(totalTrain);
        if (level < 1)
        {
            level = 1;
        }

        float newTotalTrain = this.playerData.monster[targetMonIndex].strengthTraining + this.playerData.monster[targetMonIndex].magicTraining +
            this.playerData.monster[targetMonIndex].defenseTraining + this.playerData.monster[targetMonIndex].immunityTraining +
            this.playerData.monster[targetMonIndex].speedTraining + this.playerData.monster[targetMonIndex].accuracyTraining +
            this.playerData.monster[targetMonIndex].evasionTraining + this.playerData.monster[targetMonIndex].skillTraining;

        int newLevel = (int)Mathf.Sqrt(newTotalTrain);
        if (newLevel < 1)
        {
            newLevel = 1;
        }

        return newLevel != level;
    }

    /// <summary>
    /// Two modes, chosen by isStartStatAnimation. While PopupStatResult is animating, a call only
    /// clears the flag, which ends that method's loops and jumps to final values. Otherwise it
    /// tears down the whole training UI.
    /// </summary>
    public void finishTrainingClick()
    {
        if (this.isStartStatAnimation)
        {
            this.isStartStatAnimation = false;
        }
        else
        {
            // Checks each child and deactivates only those currently active, whichever scene panel
            // that was.
            for (int i = 0; i < this.trainingParent.childCount; i++)
            {
                if (this.trainingParent.GetChild(i).gameObject.activeSelf)
                {
                    NGUITools.SetActiveSelf(this.trainingParent.GetChild(i).gameObject, false);
                }
            }

            // Hides every overlay PopupStatResult may have shown, whether or not it did.
            NGUITools.SetActiveSelf(this.levelUpPanel, false);
            NGUITools.SetActiveSelf(this.statusParent, false);
            NGUITools.SetActiveSelf(this.rewardPanel, false);
            NGUITools.SetActiveSelf(this.skillRewardPanel, false);
            NGUITools.SetActiveSelf(resultTrainSuccessPanel, false);
            NGUITools.SetActiveSelf(resultTrainFailPanel, false);

            NGUITools.SetActiveSelf(duringTrainBGPanel, false);
            NGUITools.SetActiveSelf(uiRootTrainingResult.GetChild(0).gameObject, false);
            NGUITools.SetActiveSelf(uiRootTraining.GetChild(0).gameObject, false);

            // Pairs with the call in TrainingAnimation that passed true.
            StartCoroutine(FarmManager.Instance.changeAudioSource2Volumn(false));
        }
    }

    /// <summary>
    /// Spawns a fresh model for the monster's genus, mounts it in the chosen scene panel and
    /// scripts its clips with timed waits. Three patterns repeat. A timed loop calls CrossFade
    /// every frame for a set time so the clip keeps being asked for. A "!= None" loop waits until
    /// the last clip finishes. A "== FaintStart" loop waits for the faint start to end before the
    /// looping faint.
    /// </summary>
    private IEnumerator manageTrainingMonsterAnimation(bool isPartTime, int trainId, int skillTrainIndex, MonsterGenus monGenus)
    {
        // Spawning waits one frame, until after TrainingAnimation has activated the scene panel in
        // the same frame.
        yield return null;
        // Index 3 of the genus's prefab list is the model used for training. A new instance is
        // made on every run, and setMonTrainingParent destroys the previous one under the same
        // dummy.
        GameObject monTraining = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monGenus.ToString()).prefab[3]);
        CustomAnimation cAnimation = monTraining.GetComponent<CustomAnimation>();

        if (isPartTime)
        {
            switch (trainId)
            {
                case 1:
                    if (skillTrainIndex > -2)
                    {
                        // Construction plays the same clips on success and failure; only the panel
                        // differs.
                        this.setMonTrainingParent(monTraining, this.constructionSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(1.5f);
                        cAnimation.CrossFade(ClipName.RunForward);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.constructionFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(1.5f);
                        cAnimation.CrossFade(ClipName.RunForward);
                    }
                    break;
                case 2:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.cookingSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.5f);
                        // Repeats the cast request for two seconds of frame time, then lets the
                        // last cycle finish before returning to the stance.
                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Magic);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.cookingFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.5f);
                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Magic);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.5f);
                        
                        // The annoyed effect appears half a second after the monster is back in
                        // stance, and only on failure.
                        this.SetEffectMonster(this.effectAnnoyed, monTraining, this.cookingFail.transform);
                    }
                    break;
                case 3:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.farmSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        // Played at double speed. Speed goes back to 1 once the struggle finishes,
                        // so later clips on this model run normally.
                        cAnimation.SetAnimationSpeed(2f);
                        cAnimation.CrossFade(ClipName.Struggle);
                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Struggle);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.farmFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        cAnimation.SetAnimationSpeed(2f);
                        cAnimation.CrossFade(ClipName.Struggle);
                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Struggle);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        // On failure the model stays at normal speed for a second before the
                        // annoyed effect appears, and no stance clip follows.
                        yield return new WaitForSeconds(1f);
                        this.SetEffectMonster(this.effectAnnoyed, monTraining, this.farmFail.transform);
                    }
                    break;
                case 4:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.washingSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.5f);
                        // Washing adds half a second more of struggling than farm work does.
                        cAnimation.CrossFade(ClipName.Struggle);
                        float tempTime = 0f;
                        while (tempTime < 2.5f)
                        {
                            cAnimation.CrossFade(ClipName.Struggle);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.washingFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.Struggle);
                        float tempTime = 0f;
                        while (tempTime < 2.5f)
                        {
                            cAnimation.CrossFade(ClipName.Struggle);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        this.SetEffectMonster(this.effectAnnoyed, monTraining, this.washingFail.transform);
                        cAnimation.CrossFade(ClipName.HurtTraining);
                        while (cAnimation.currentPlayingAnimationName == ClipName.Hurt)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    break;
                case 5:
                    if (skillTrainIndex > -2)
                    {
                        // Pizza success runs for 2.5 seconds before stopping. The fail path stops
                        // after 1.5 seconds and faints instead.
                        this.setMonTrainingParent(monTraining, this.pizzaSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(1f);
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(2.5f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.pizzaFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(1f);
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(1.5f);
                        // The faint start plays through, and only then does the looping faint pose
                        // begin.
                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Faint);
                    }
                    break;
                case 6:
                    if (skillTrainIndex > -2)
                    {
                        // Mail alternates running and standing (0.8, 0.3, 0.7 and 0.2 seconds)
                        // before a magic clip plays to its end.
                        this.setMonTrainingParent(monTraining, this.mailSuccess);
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(0.8f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.3f);
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(0.7f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.2f);
                        cAnimation.CrossFade(ClipName.Magic);

                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.mailFail);
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(0.8f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.3f);
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(0.7f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.2f);
                        cAnimation.CrossFade(ClipName.Magic);

                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Faint);
                    }
                    break;
                case 7:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.topiarySuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.7f);
                        // Topiary plays the magic clip at 1.5 times speed for two seconds and then
                        // resets the speed before the stance.
                        cAnimation.SetAnimationSpeed(1.5f);
                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Magic);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.topiaryFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.7f);
                        cAnimation.SetAnimationSpeed(1.5f);
                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Magic);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        this.SetEffectMonster(this.effectAnnoyed, monTraining, this.topiaryFail.transform);
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    break;
                case 8:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.mechanicSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(1f);
                        float tempTime = 0f;
                        // Mechanic work struggles for one second only; on failure it goes on to a
                        // faint with the faint effect.
                        while (tempTime < 1f)
                        {
                            cAnimation.CrossFade(ClipName.Struggle);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.mechanicFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(1f);
                        float tempTime = 0f;
                        while (tempTime < 1f)
                        {
                            cAnimation.CrossFade(ClipName.Struggle);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Faint);
                        yield return new WaitForSeconds(0.5f);
                        this.SetEffectMonster(this.effectFaint, monTraining, this.mechanicFail.transform);
                    }
                    break;
            }
        }
        else
        {
            switch (trainId)
            {
                case 1:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.strengthSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        // Strength chains struggle, roundhouse and internal break, each played to
                        // its end, at 1.2 and then 1.5 times speed, and ends at speed 1.
                        cAnimation.SetAnimationSpeed(1.2f);
                        cAnimation.CrossFade(ClipName.Struggle);
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }

                        cAnimation.CrossFade(ClipName.Roundhouse);
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1.5f);
                        cAnimation.CrossFade(ClipName.InternalBreak);
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.strengthFail);
                        // The fail path skips the opening stance and waits 0.2 seconds instead,
                        // then plays the same chain and a faint at double speed.
                        yield return new WaitForSeconds(0.2f);
                        cAnimation.SetAnimationSpeed(1.2f);
                        cAnimation.CrossFade(ClipName.Struggle);
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Roundhouse);
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1.5f);
                        cAnimation.CrossFade(ClipName.InternalBreak);
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(2f);
                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.Faint);

                        yield return new WaitForSeconds(0.5f);
                        this.SetEffectMonster(this.effectFaint, monTraining, this.strengthFail.transform);

                    }
                    break;
                case 2:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.magicSuccess);
                        // For magic training the model only idles, on success and failure alike.
                        cAnimation.CrossFade(ClipName.Idle);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.magicFail);
                        cAnimation.CrossFade(ClipName.Idle);
                    }
                    break;
                case 3:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.defenseSuccess);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        // Defense plays hurt reactions at 1.2 times speed: two seconds on success,
                        // one and a half on failure before the faint.
                        yield return new WaitForSeconds(0.35f);
                        cAnimation.SetAnimationSpeed(1.2f);

                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Hurt);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.defenseFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.35f);
                        cAnimation.SetAnimationSpeed(1.2f);

                        float tempTime = 0f;
                        while (tempTime < 1.5f)
                        {
                            cAnimation.CrossFade(ClipName.Hurt);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Faint);

                        yield return new WaitForSeconds(0.5f);
                        this.SetEffectMonster(this.effectFaint, monTraining, this.defenseFail.transform);
                    }
                    break;
                case 4:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.immunitySuccess);
                        // Immunity success only starts a run clip and leaves it running.
                        cAnimation.CrossFade(ClipName.RunForward);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.immunityFail);
                        cAnimation.CrossFade(ClipName.RunForward);
                        // On failure the monster runs for three seconds and then faints.
                        yield return new WaitForSeconds(3f);
                        cAnimation.CrossFade(ClipName.FaintStartTraining);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Faint);
                    }
                    break;
                case 5:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.speedSuccess);
                        // Speed ramps the run clip from 1 to 1.5 to 2 times speed, a second apart.
                        // Success leaves the model at double speed until the model is replaced.
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(1f);
                        cAnimation.SetAnimationSpeed(1.5f);

                        yield return new WaitForSeconds(1f);
                        cAnimation.SetAnimationSpeed(2f);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.speedFail);
                        cAnimation.CrossFade(ClipName.RunForward);
                        yield return new WaitForSeconds(1f);
                        cAnimation.SetAnimationSpeed(1.5f);

                        yield return new WaitForSeconds(1f);
                        cAnimation.SetAnimationSpeed(2f);

                        // On failure the fastest run lasts 1.5 seconds, then speed resets before
                        // the faint.
                        yield return new WaitForSeconds(1.5f);
                        cAnimation.SetAnimationSpeed(1f);

                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Faint);
                        yield return new WaitForSeconds(0.5f);
                        this.SetEffectMonster(this.effectFaint, monTraining, this.speedFail.transform);
                    }
                    break;
                case 6:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.accuracySuccess);
                        // Accuracy repeats the magic clip for 2.5 seconds on success. On failure
                        // it runs 3.2 seconds and goes straight to a double-speed faint without
                        // waiting for the clip to finish.
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.2f);
                        float tempTime = 0f;
                        while (tempTime < 2.5f)
                        {
                            cAnimation.CrossFade(ClipName.Magic);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.accuracyFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.2f);
                        float tempTime = 0f;
                        while (tempTime < 3.2f)
                        {
                            cAnimation.CrossFade(ClipName.Magic);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }

                        cAnimation.SetAnimationSpeed(2f);
                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.Faint);

                        yield return new WaitForSeconds(0.5f);
                        this.SetEffectMonster(this.effectFaint, monTraining, this.accuracyFail.transform);
                    }
                    break;
                case 7:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.evasionSuccess);
                        // Evasion repeats the avoid clip: 2.5 seconds on success and 2 seconds
                        // before the faint on failure.
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.5f);
                        float tempTime = 0f;
                        while (tempTime < 2.5f)
                        {
                            cAnimation.CrossFade(ClipName.Avoid);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.BattleStance);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.evasionFail);
                        cAnimation.CrossFade(ClipName.BattleStance);
                        yield return new WaitForSeconds(0.5f);
                        float tempTime = 0f;
                        while (tempTime < 2f)
                        {
                            cAnimation.CrossFade(ClipName.Avoid);
                            tempTime += Time.deltaTime;
                            yield return null;
                        }
                        while (cAnimation.currentPlayingAnimationName != ClipName.None)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(2f);
                        cAnimation.CrossFade(ClipName.FaintStart);
                        while (cAnimation.currentPlayingAnimationName == ClipName.FaintStart)
                        {
                            yield return null;
                        }
                        cAnimation.SetAnimationSpeed(1f);
                        cAnimation.CrossFade(ClipName.Faint);

                        yield return new WaitForSeconds(0.5f);
                        this.SetEffectMonster(this.effectFaint, monTraining, this.evasionFail.transform);
                    }
                    break;
                case 8:
                    if (skillTrainIndex > -2)
                    {
                        this.setMonTrainingParent(monTraining, this.skillSuccess);
                        // Skill training alternates idle and slow walk every half second, ending
                        // on the walk clip. Both outcomes play the same clips, mounted on the rope
                        // rig that setMonTrainingParent looks for.
                        cAnimation.CrossFade(ClipName.Idle);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.WalkSlow);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.Idle);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.WalkSlow);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.Idle);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.WalkSlow);
                    }
                    else
                    {
                        this.setMonTrainingParent(monTraining, this.skillFail);
                        cAnimation.CrossFade(ClipName.Idle);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.WalkSlow);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.Idle);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.WalkSlow);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.Idle);
                        yield return new WaitForSeconds(0.5f);
                        cAnimation.CrossFade(ClipName.WalkSlow);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Places one copy of effectPrefab under panelParent at the spot of the first transform whose
    /// name contains "emotion_emit", case-insensitive. The search includes the monster's root. If
    /// no transform matches, no effect is created.
    /// </summary>
    private void SetEffectMonster(GameObject effectPrefab, GameObject monsterPrefab, Transform panelParent)
    {
        foreach (Transform child in monsterPrefab.GetComponentsInChildren<Transform>())
        {
            if (child.name.ToLower().Contains("emotion_emit"))
            {
                GameObject tempObj = (GameObject)Instantiate(effectPrefab);
                // Parenting to the panel first sets the scale relative to the panel. Parenting to
                // the emit point and zeroing the local position puts the effect on that point.
                // Parenting back to the panel keeps that world position, because the parent setter
                // keeps world position.
                tempObj.transform.parent = panelParent;
                tempObj.transform.localScale = Vector3.one;
                tempObj.transform.parent = child;
                tempObj.transform.localPosition = Vector3.zero;
                tempObj.transform.parent = panelParent;
                tempObj.transform.localEulerAngles = Vector3.zero;

                Vector3 tempPos = tempObj.transform.localPosition;
                // Lifted 50 units in panel space so the effect sits above the emit point.
                tempPos.y += 50;
                tempObj.transform.localPosition = tempPos;
                break;
            }
        }
    }

    /// <summary>
    /// Mounts monObj under the panel's first child whose name contains "dummy", destroying whatever
    /// was there. For the two skill panels, that dummy is looked up inside the first child named
    /// like "rope_main_prefab". If nothing matches, the monster keeps the root parent it was
    /// instantiated with, and the placement below applies there.
    /// </summary>
    private void setMonTrainingParent(GameObject monObj, GameObject trainParent)
    {
        if (trainParent == this.skillFail || trainParent == this.skillSuccess)
        {
            for (int i = 0; i < trainParent.transform.childCount; i++)
            {
                if (trainParent.transform.GetChild(i).name.Contains("rope_main_prefab"))
                {
                    Transform ropeParent = trainParent.transform.GetChild(i);
                    for (int k = 0; k < ropeParent.childCount; k++)
                    {
                        if (ropeParent.GetChild(k).name.Contains("dummy"))
                        {
                            Transform monParent = ropeParent.GetChild(k);
                            for (int j = 0; j < monParent.childCount; j++)
                            {
                                // Destroy takes effect at the end of the frame, so childCount
                                // stays the same during this loop and every old child is visited.
                                // The new monster is parented after the loop, so it is not among
                                // them.
                                Destroy(monParent.GetChild(j).gameObject);
                            }
                            monObj.transform.parent = monParent;
                            break;
                        }
                    }
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < trainParent.transform.childCount; i++)
            {
                if (trainParent.transform.GetChild(i).name.Contains("dummy"))
                {
                    Transform monParent = trainParent.transform.GetChild(i);
                    for (int j = 0; j < monParent.childCount; j++)
                    {
                        Destroy(monParent.GetChild(j).gameObject);
                    }
                    monObj.transform.parent = monParent;
                    break;
                }
            }
        }

        // Every model is placed at the dummy's origin, scaled by 75 and turned 90 degrees about Y,
        // before the offset below is applied.
        monObj.transform.localPosition = Vector3.zero;
        monObj.transform.localScale = new Vector3(75f, 75f, 75f);
        monObj.transform.localEulerAngles = new Vector3(0, 90, 0);

        // Child 0 is the fallback, so the model needs at least one child. If several children
        // contain "BodyAttack", the last one wins.
        Transform specialChild = monObj.transform.GetChild(0);
        for (int i = 0; i < monObj.transform.childCount; i++)
        {
            if (monObj.transform.GetChild(i).name.Contains("BodyAttack"))
            {
                specialChild = monObj.transform.GetChild(i);
            }
        }

        // Moves the model by that child's local offset with x and z swapped to follow the
        // 90-degree turn. A child at (0.2, 0.5, 0.4) moves the model by (-0.4, +0.5, +0.2) in
        // dummy space. The offset is not multiplied by the 75 scale.
        Vector3 monPos = monObj.transform.localPosition;
        monPos.x -= specialChild.localPosition.z;
        monPos.y += specialChild.localPosition.y;
        monPos.z += specialChild.localPosition.x;
        monObj.transform.localPosition = monPos;
    }
    #endregion

    /// <summary>
    /// Runs when the part-time list finishes centering. It records the centered button and lifts
    /// the input wall. FinishCenterExtra does the same for the extra list.
    /// </summary>
    private void FinishCenterPartTime()
    {
        this.trainingButtonReference = this.centerOnChildPartTime.centeredObject.GetComponent<TrainingButtonReference>();
        FarmReference.Instance.allScreenWall.SetActive(false);
    }
    private void FinishCenterExtra()
    {
        this.trainingButtonReference = this.centerOnChildExtra.centeredObject.GetComponent<TrainingButtonReference>();
        FarmReference.Instance.allScreenWall.SetActive(false);
    }

    /// <summary>
    /// Opens the confirm dialog for the chosen list and fills in the success ratio. Both lists use
    /// the same shape: a base from rarity, plus a share of the distance to 100 when the monster's
    /// isTrainPartTimeActive is set. S, M, L and XL give a quarter, half, three quarters or all of
    /// that distance. trainingId is not read.
    /// </summary>
    public void showConfirmPanel(bool isPartTime, int trainingId)
    {
        // Starts at one unit so it matches the slider value of 0.1 and the "100" stamina label set
        // below, which is one unit times 100.
        this.trainingAmount = 1;

        if (isPartTime)
        {
            NGUITools.SetActiveSelf(this.confirmPartTimePanel, true);
            NGUITools.SetActiveSelf(this.trainingAmountSlider.gameObject, true);
            NGUITools.SetActiveSelf(this.trainingStaminaSlider.gameObject, true);
            NGUITools.SetActiveSelf(this.trainingAmountLabel.gameObject, true);

            this.confirmPartTimeMsgLabel.text = "Do you want " + FarmManager.Instance.targetMonster.monsterName + " to take this job?";
            this.staminaValueLabel.text = "100";
            this.trainingAmountSlider.value = 0.1f;
            // The stamina slider uses the same scale as Update: stamina divided by 1000.
            this.trainingStaminaSlider.value = (float)FarmManager.Instance.targetMonster.stamina / 1000f;
            this.trainingAmountLabel.text = "x 1";

            float ratioTemp;

            if (this.playerData.monster[FarmManager.Instance.targetCameraMonster].isTrainPartTimeActive)
            {
                // The part-time base rises from 90 at rarity 2 to 100 at rarity 14. Example:
                // rarity 8 gives 90 + 6/12 × 10 = 95, so maxBoost is 5 and size M adds 2.5, for
                // 97.5.
                float minimumBoost = 90f + ((this.playerData.monster[FarmManager.Instance.targetCameraMonster].rarity - 2f) / 12f) * 10f;
                float maxBoost = 100f - minimumBoost;
                float totalEffectSize = 0f;
                // A trainEffectSize not among the four cases leaves totalEffectSize at 0, so only
                // the base counts.
                switch (this.playerData.monster[FarmManager.Instance.targetCameraMonster].trainEffectSize)
                {
                    case ItemSize.S:
                        totalEffectSize = maxBoost / 4f;
                        break;
                    case ItemSize.M:
                        totalEffectSize = (maxBoost * 2) / 4f;
                        break;
                    case ItemSize.L:
                        totalEffectSize = (maxBoost * 3) / 4f;
                        break;
                    case ItemSize.XL:
                        totalEffectSize = maxBoost;
                        break;
                }

                ratioTemp = minimumBoost + totalEffectSize;
            }
            else
            {
                float minimumBoost = 90f + ((this.playerData.monster[FarmManager.Instance.targetCameraMonster].rarity - 2f) / 12f) * 10f;
                ratioTemp = minimumBoost;
            }

            // The cast truncates, so 97.5 shows as "97".
            this.successRatioPartTimeLabel.text = ((int)ratioTemp).ToString();
		}
		else
		{
            NGUITools.SetActiveSelf(this.confirmExtraPanel, true);
            // Only this message mentions the 5,000 S cost; this method does not deduct silver.
            this.confirmExtraMsgLabel.text = "This training course cost 5,000 S. \nDo you want " + FarmManager.Instance.targetMonster.monsterName + " to train in this course?";

            float ratioTemp;

            if (this.playerData.monster[FarmManager.Instance.targetCameraMonster].isTrainPartTimeActive)
            {
                // The extra-course base runs from 60 at rarity 2 to 100 at rarity 14. Example:
                // rarity 8 gives 60 + 6/12 × 40 = 80, so maxBoost is 20 and size L adds 15, for
                // 95.
                float minimumBoost = 60f + ((this.playerData.monster[FarmManager.Instance.targetCameraMonster].rarity - 2f) / 12f) * 40f;
                float maxBoost = 100f - minimumBoost;
                float totalEffectSize = 0f;
                switch (this.playerData.monster[FarmManager.Instance.targetCameraMonster].trainEffectSize)
                {
                    case ItemSize.S:
                        totalEffectSize = maxBoost / 4f;
                        break;
                    case ItemSize.M:
                        totalEffectSize = (maxBoost * 2) / 4f;
                        break;
                    case ItemSize.L:
                        totalEffectSize = (maxBoost * 3) / 4f;
                        break;
                    case ItemSize.XL:
                        totalEffectSize = maxBoost;
                        break;
                }

                ratioTemp = minimumBoost + totalEffectSize;
            }
            else
            {
                float minimumBoost = 60f + ((this.playerData.monster[FarmManager.Instance.targetCameraMonster].rarity - 2f) / 12f) * 40f;
                ratioTemp = minimumBoost;
            }

            this.successRatioExtraLabel.text = ((int)ratioTemp).ToString();
        }
    }

    /// <summary>
    /// Limits the slider to between one unit and as many whole hundreds of stamina as the monster
    /// has, then derives the count. Example: stamina 750 gives an upper bound of (int)7.5 / 10 =
    /// 0.7. A slider value of 0.35 gives ceil(3.5) = 4 units, the label "400" and "x 4".
    /// </summary>
    public void OnSliderChange()
    {
        this.trainingAmountSlider.value = Mathf.Clamp(this.trainingAmountSlider.value, 0.1f, (int)(((float)FarmManager.Instance.targetMonster.stamina / 100f)) / 10f);
        // Rounding up turns every slider position inside a step into the next whole unit.
        this.trainingAmount = Mathf.CeilToInt(this.trainingAmountSlider.value * 10f);
        this.staminaValueLabel.text = (trainingAmount * 100).ToString();
        this.trainingAmountLabel.text = "x " + this.trainingAmount;
    }

    /// <summary>
    /// Animates the trained stat from its old value to its new one, then shows the level-up, money
    /// or skill reward. Its waits all stop when isStartStatAnimation is cleared, so one
    /// finishTrainingClick skips to the end state, and the next click, after the flag is false,
    /// closes the UI.
    /// </summary>
    public IEnumerator PopupStatResult(bool isPartTime, int trainId, int skillLearnIndex, bool isLevelUp, MonsterData oldMonData, int monIndex)
    {
        // Set before any wait so that a click from now on skips the animation instead of closing
        // the panels.
        this.isStartStatAnimation = true;

        // The result panels are hidden here and shown again only on a later run of
        // TrainingAnimation.
        NGUITools.SetActiveSelf(resultTrainSuccessPanel, false);
        NGUITools.SetActiveSelf(resultTrainFailPanel, false);

        if (skillLearnIndex > -2)
        {
            NGUITools.SetActiveSelf(this.statusParent, true);

            // Values come from the new entry stored by TrainingAnimation. All eight labels are
            // first reset to white with their final values.
            MonsterData monData = PlayerLocalData.Instance.data.monster[monIndex];
            int strength = this.CalculateStatusMonster(monData, (int)StatusIndex.Strength);
            this.strengthLabel.text = strength.ToString();
            this.strengthLabel.color = new Color(1f, 1f, 1f, 1f);
			int magic = this.CalculateStatusMonster(monData, (int)StatusIndex.Magic);
			this.magicLabel.text = magic.ToString();
			this.magicLabel.color = new Color(1f, 1f, 1f, 1f);
			int defense = this.CalculateStatusMonster(monData, (int)StatusIndex.Defense);
			this.defenseLabel.text = defense.ToString();
			this.defenseLabel.color = new Color(1f, 1f, 1f, 1f);
			int immunity = this.CalculateStatusMonster(monData, (int)StatusIndex.Immunity);
			this.immunityLabel.text = immunity.ToString();
			this.immunityLabel.color = new Color(1f, 1f, 1f, 1f);
			int speed = this.CalculateStatusMonster(monData, (int)StatusIndex.Speed);
			this.speedLabel.text = speed.ToString();
			this.speedLabel.color = new Color(1f, 1f, 1f, 1f);
			int accuracy = this.CalculateStatusMonster(monData, (int)StatusIndex.Accuracy);
			this.accuracyLabel.text = accuracy.ToString();
			this.accuracyLabel.color = new Color(1f, 1f, 1f, 1f);
			int evasion = this.CalculateStatusMonster(monData, (int)StatusIndex.Evasion);
			this.evasionLabel.text = evasion.ToString();
			this.evasionLabel.color = new Color(1f, 1f, 1f, 1f);
			int skill = this.CalculateStatusMonster(monData, (int)StatusIndex.Skill);
            this.skillLabel.text = skill.ToString();
            this.skillLabel.color = new Color(1f, 1f, 1f, 1f);

            int additionValue = 0;
            int oldValue = 0;
            // Only the trained stat (trainId 1 to 8, in StatusIndex order) is set back to its old
            // value and turned green. The difference becomes the counter shown beside it, and that
            // counter is moved to the stat's label. An id outside 1 to 8 leaves the counter at +0.
            switch (trainId)
            {
                case 1:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Strength);
                    this.strengthLabel.text = oldValue.ToString();
                    this.strengthLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = strength - oldValue;
                    additionValueLabel.transform.position = strengthLabel.transform.position;
                    break;
                case 2:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Magic);
                    this.magicLabel.text = oldValue.ToString();
                    this.magicLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = magic - oldValue;
                    additionValueLabel.transform.position = magicLabel.transform.position;
                    break;
                case 3:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Defense);
                    this.defenseLabel.text = oldValue.ToString();
                    this.defenseLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = defense - oldValue;
                    additionValueLabel.transform.position = defenseLabel.transform.position;
                    break;
                case 4:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Immunity);
                    this.immunityLabel.text = oldValue.ToString();
                    this.immunityLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = immunity - oldValue;
                    additionValueLabel.transform.position = immunityLabel.transform.position;
                    break;
                case 5:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Speed);
                    this.speedLabel.text = oldValue.ToString();
                    this.speedLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = speed - oldValue;
                    additionValueLabel.transform.position = speedLabel.transform.position;
                    break;
                case 6:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Accuracy);
                    this.accuracyLabel.text = oldValue.ToString();
                    this.accuracyLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = accuracy - oldValue;
                    additionValueLabel.transform.position = accuracyLabel.transform.position;
                    break;
                case 7:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Evasion);
                    this.evasionLabel.text = oldValue.ToString();
                    this.evasionLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = evasion - oldValue;
                    additionValueLabel.transform.position = evasionLabel.transform.position;
                    break;
                case 8:
                    oldValue = CalculateStatusMonster(oldMonData, (int)StatusIndex.Skill);
                    this.skillLabel.text = oldValue.ToString();
                    this.skillLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
                    additionValue = skill - oldValue;
                    additionValueLabel.transform.position = skillLabel.transform.position;
                    break;
            }

            additionValueLabel.text = "+" + additionValue;
            this.additionValueLabel.color = new Color(0f/255f, 204f/255f, 0.14f, 1f);
            // Holds the starting state for up to one second of frame time, or less if the flag is
            // cleared.
            float tempTime = 0f;
            while (this.isStartStatAnimation)
            {
                if (tempTime > 1f)
                {
                    break;
                }
                tempTime+=Time.deltaTime;
                yield return null;
            }

            // Moves one point per frame: a gain of 5 shows "+4" and old+1, then "+3" and old+2,
            // and so on until the counter reaches 0. A gain of 0 or less skips the loop.
            while (this.isStartStatAnimation)
            {
                if (additionValue <= 0)
                {
                    break;
                }

                additionValueLabel.text = "+" + (--additionValue);
                switch (trainId)
                {
                    case 1:
                        this.strengthLabel.text = (++oldValue).ToString();
                        break;
                    case 2:
                        this.magicLabel.text = (++oldValue).ToString();
                        break;
                    case 3:
                        this.defenseLabel.text = (++oldValue).ToString();
                        break;
                    case 4:
                        this.immunityLabel.text = (++oldValue).ToString();
        			    break;
                    case 5:
                        this.speedLabel.text = (++oldValue).ToString();
                        break;
                    case 6:
                        this.accuracyLabel.text = (++oldValue).ToString();
                        break;
                    case 7:
                        this.evasionLabel.text = (++oldValue).ToString();
                        break;
                    case 8:
                        this.skillLabel.text = (++oldValue).ToString();
                        break;
                }
                
                yield return null;
            }

            // Writes the final value in any case, so a skipped or finished count always ends on
            // the new stat.
            switch (trainId)
            {
                case 1:
                    this.strengthLabel.text = strength.ToString();
                    break;
                case 2:
                    this.magicLabel.text = magic.ToString();
                    break;
                case 3:
                    this.defenseLabel.text = defense.ToString();
                    break;
                case 4:
                    this.immunityLabel.text = immunity.ToString();
                    break;
                case 5:
                    this.speedLabel.text = speed.ToString();
                    break;
                case 6:
                    this.accuracyLabel.text = accuracy.ToString();
                    break;
                case 7:
                    this.evasionLabel.text = evasion.ToString();
                    break;
                case 8:
                    this.skillLabel.text = skill.ToString();
                    break;
            }

            // Fades the counter's alpha to 0 over half a second, and waits up to that long unless
            // the flag is cleared.
            TweenColor tweenColor = TweenColor.Begin(this.additionValueLabel.gameObject, 0.5f, new Color(0f/255f, 204f/255f, 0.14f, 0f));

			tempTime = 0f;
			while (this.isStartStatAnimation)
			{
				if (tempTime > 0.5f)
				{
					break;
				}
				tempTime+=Time.deltaTime;
				yield return null;
			}

            // Setting from to the transparent color makes any replay of this tween start invisible
            // instead of going back to opaque.
            tweenColor.from = new Color(0f/255f, 204f/255f, 0.14f, 0f);
            
            // The level-up panel and sound depend on the level comparison made in
            // TrainingAnimation.
            if (isLevelUp)
            {
                NGUITools.SetActiveSelf(this.levelUpPanel, true);
                FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.levelupSFX);
            }


            if (isPartTime)
            {
                NGUITools.SetActiveSelf(this.rewardPanel, true);
                // Part-time pays 200 per unit: 3 units show "600". This only sets the label; this
                // method does not add the money.
                this.rewardValue.text = (trainingAmount * 200).ToString();
                FarmManager.Instance.gotMoneyPlaySound();
            }
            else
            {
                // Only a value of 0 or above names a skill. The enum name of that value is used
                // both as the displayed text and as the sprite name.
                if (skillLearnIndex > -1)
                {
                    NGUITools.SetActiveSelf(this.skillRewardPanel, true);
                    this.skillRewardHeadLabel.text = FarmManager.Instance.targetMonster.monsterName + " has learned";
                    this.skillRewardNameLabel.text = ((MonsterSkill)skillLearnIndex).ToString();
                    this.skillRewardSprite.spriteName = ((MonsterSkill)skillLearnIndex).ToString();
                }

                // Adds 11 to achievementData, grants 200 gold and shows the popup once. This
                // happens only when 11 is not already recorded, a skill was learned and
                // checkIsMonsterLearnAllSkill returns true for this monster.
                if (!PlayerLocalData.Instance.data.achievementData.Contains(11) && skillLearnIndex>=0 && PlayerLocalData.Instance.checkIsMonsterLearnAllSkill(monIndex))
                {
                    PlayerLocalData.Instance.data.achievementData.Add(11);
                    PlayerLocalData.Instance.data.UpdateGold(200);
                    StartCoroutine(FarmManager.Instance.PopupAchievement(11));
                    AnimateAchievementPanel.Instance.isGotNewAchievement = true;
                }
            }
    

            yield return null;

            // Waits one frame, then removes the tween component from the counter label.
            DestroyObject(tweenColor);
        }

        // Cleared on every exit, including the fail branch where no animation ran, so the next
        // finishTrainingClick closes the UI.
        this.isStartStatAnimation = false;
    }


    /// <summary>
    /// Declared in the same order as the trainId cases (trainId n matches value n - 1) and as the
    /// cases in CalculateStatusMonster.
    /// </summary>
    private enum StatusIndex { Strength, Magic, Defense, Immunity, Speed, Accuracy, Evasion, Skill }

    /// <summary>
    /// statusIndex follows the StatusIndex casts used by the callers, from 0 for strength through
    /// 7 for skill. Any other index leaves every factor at zero and returns 0.
    /// </summary>
    public int CalculateStatusMonster(MonsterData monData, int statusIndex)
    {
        // Each stat multiplies the genus table value (first argument true) by the species table
        // value (false) for the same field.
        MonsterParameterLocalData monParLocalData = MonsterParameterLocalData.Instance;

        float status = 0;
        float speciesStatus = 0;
        int trainingPoints = 0;

        switch (statusIndex)
        {
            case 0:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).strenght;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).strenght;
                trainingPoints = monData.strengthTraining;
                break;
            case 1:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).magic;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).magic;
                trainingPoints = monData.magicTraining;
                break;
            case 2:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).defense;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).defense;
                trainingPoints = monData.defenseTraining;
                break;
            case 3:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).immunity;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).immunity;
                trainingPoints = monData.immunityTraining;
                break;
            case 4:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).speed;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).speed;
                trainingPoints = monData.speedTraining;
                break;
            case 5:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).accuracy;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).accuracy;
                trainingPoints = monData.accuracyTraining;
                break;
            case 6:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).evasion;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).evasion;
                trainingPoints = monData.evasionTraining;
                break;
            case 7:
                status = monParLocalData.GetLocalData(true, (int)monData.genus).skill;
                speciesStatus = monParLocalData.GetLocalData(false, (int)monData.species).skill;
                trainingPoints = monData.skillTraining;
                break;
        }

        // The genus and species factors multiply, so a 0 in either table gives a stat of 0.
        float genusAndSpeciesStatus = status * speciesStatus;
        int currentAge = 0;
        float multiply = 0;

        // An override on the monster wins over any date calculation. If there is no override and
        // no PlayerLocalData instance, the age stays 0.
        if (monData.isOverRideAge)
        {
            currentAge = monData.ageOverRide;
        }
        else if (PlayerLocalData.Instance)
        {
            // The age in whole days is current UTC time, corrected by the stored server offset in
            // seconds, minus the birth date.
            int daysDiff = Mathf.FloorToInt((DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - monData.birthDate).Days);

            // Up to 1 day is age 0, 2 to 4 days is age 1, and 5 or more is age 2.
            if (daysDiff <= 1)
            {
                currentAge = 0;
            }
            else if (daysDiff <= 4)
            {
                currentAge = 1;
            }
            else
            {
                currentAge = 2;
            }
        }

        // The age factor is 2.0, 2.5 or 3.0. Any age value other than 0 or 1, such as an override
        // of 3, uses 3.0.
        if (currentAge == 0)
        {
            multiply = 2.0f;
        }
        else if (currentAge == 1)
        {
            multiply = 2.5f;
        }
        else
        {
            multiply = 3.0f;
        }

        // Example: genus 1.2 × species 0.9 = 1.08, with 10 training points and age 1, gives 1.08 ×
        // 30 × 2.5 = 81. With no training points a stat still has the base of 20.
        float totalStatus = genusAndSpeciesStatus * (20 + trainingPoints) * multiply;

        // Rounds half up: 11.5 gives 12 and 11.49 gives 11.
        if (totalStatus - (int)totalStatus < 0.5f)
        {
            return (int)totalStatus;
        }
        else
        {
            return (int)totalStatus + 1;
        }
    }

    public void OnClickUseEnergyPotion()
    {
        // Uses one PT0016 item on the monster the camera targets. The visible results come back
        // through UpdateInventSlot and UseItemAnimation.
        PlayerLocalData.Instance.UseItem("PT0016", FarmManager.Instance.targetCameraMonster);
    }

    /// <summary>
    /// Turns on the item UI so AnimateItemPanel's coroutine can run there, waits one frame and then
    /// for that coroutine to finish, refreshes the PT0016 count, and hides the item UI again.
    /// </summary>
    public IEnumerator UpdateInventSlot(bool isFood, ItemData itemData, int amount)
    {
        NGUITools.SetActiveSelf(FarmReference.Instance.itemUI.gameObject, true);
        yield return null;
        yield return StartCoroutine(AnimateItemPanel.Instance.updateInventSlot(isFood, itemData, amount));
        // Reads the stack again after the update, so the label shows the count left after use.
        this.energyPotionAmountLabel.text = PlayerLocalData.Instance.data.inventoryData.item.Find(x => x.targetID == "PT0016").amount.ToString();
        NGUITools.SetActiveSelf(FarmReference.Instance.itemUI.gameObject, false);
    }

    /// <summary>
    /// Stores the updated monster data and recalculates its status, like TrainingAnimation does.
    /// The potion icon is then checked again, because stamina may now be 1000.
    /// </summary>
    public void UseItemAnimation(MonsterData monsterData, int targetMonsterIndex)
    {
        this.playerData.monster[targetMonsterIndex] = monsterData;
        FarmManager.Instance.reCalculateMonsterStatus(targetMonsterIndex);

        this.CheckEnergyPotionAppear();
    }

    /// <summary>
    /// The icon shows only when an inventory entry for PT0016 exists and the target monster's
    /// stamina is below the 1000 that fills the stamina bar.
    /// </summary>
    public void CheckEnergyPotionAppear()
    {
        int monUsedIndex = -1;
        monUsedIndex = PlayerLocalData.Instance.data.inventoryData.item.FindIndex(x => x.targetID == "PT0016");
        // FindIndex returns -1 when there is no PT0016 entry, which hides the icon whatever the
        // stamina.
        if (monUsedIndex > -1 && FarmManager.Instance.targetMonster.stamina < 1000)
        {
            NGUITools.SetActiveSelf(this.energyPotionIcon, true);
            this.energyPotionAmountLabel.text = PlayerLocalData.Instance.data.inventoryData.item[monUsedIndex].amount.ToString();
        }
        else
        {
            NGUITools.SetActiveSelf(this.energyPotionIcon, false);
        }
    }
}
