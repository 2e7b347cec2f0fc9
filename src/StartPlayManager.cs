/*
 * Runs the first-monster selection screen: groups of monster models sit along local x, and
 * horizontal swipes shift every group by one spacing so that a different group lands at x = 0 with
 * its genus shown. Start sets the BGM volume and tints every model renderer, then starts a
 * coroutine that polls touch input each frame and handles wrapping, tweening, relighting and the
 * genus label. The confirm and cancel buttons toggle the ask dialog and the name input. A valid
 * name is sent with selectedGenus and selectedSpecies to PlayerLocalData.firstMonsterChoose behind
 * a blocking wall screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartPlayManager : MonoBehaviour
{
    public GameObject mainUI;
    public GameObject askUseMonsterUI;
    public UILabel askUseMonsterLabel;
    /// <summary>
    /// Each group's direct children are either objects whose names contain "room light" or monster
    /// objects carrying SelectCharacterClick. The swipe code expects the groups to sit at exact
    /// multiples of distanceBetweenGroup on x, with the one at 0 in view.
    /// </summary>
    public List<GameObject> monsterGroupTransforms;
    public GameObject spotlightObject;
    public UILabel genusLabel;
    public UIInput nameInput;
    public GameObject errorUI;
    public UILabel errorLabel;
    public GameObject wallScreen;
    public float distanceBetweenGroup;
    public float translateDuration;
    /// <summary>
    /// Compared against the x of a single frame's touch delta, not the total drag, so a swipe
    /// triggers only if the finger moves this far within one frame.
    /// </summary>
    public float distanceMoveToTriggerTranslate;

    public AudioSource bgmAudioSource;
    public AudioSource sfxAudioSource;

    /// <summary>
    /// Assigned in Awake; if more than one manager exists, the last one to wake is the one kept.
    /// </summary>
    public static StartPlayManager Instance;

    /// <summary>
    /// Cleared on every swipe and on cancel; selectedGenus and selectedSpecies are the values
    /// handed over on submit.
    /// </summary>
    public bool isSelectedCharater { get; set; }
    public MonsterGenus selectedGenus { get; set; }
    public MonsterSpecies selectedSpecies { get; set; }

    void Awake()
    {
        Instance = this;
        // Mimi is the default genus until a selection changes it; it also prefills the name input
        // in OnConfirmChooseClick.
        selectedGenus = MonsterGenus.Mimi;
    }

    // Use this for initialization
    void Start()
    {
        isSelectedCharater = false;
        bgmAudioSource.volume = OptionSetting.Instance.BGMVolumn;

        //Set light color
        foreach (GameObject tempGroup in monsterGroupTransforms)
        {
            // Every direct child of every group is tinted, including room-light children.
            for (int i = 0; i < tempGroup.transform.childCount; i++)
            {
                Renderer[] childRenderers = tempGroup.transform.GetChild(i).GetComponentsInChildren<Renderer>();
                foreach (var childRenderer in childRenderers)
                {
                    // Renderers named with "shadow_prefab" are skipped so shadows keep their own
                    // material colors.
                    if (childRenderer.name.Contains("shadow_prefab"))
                        continue;
                    if (childRenderer.material.HasProperty("_Color"))
                    {
                        // The main color is white passed through
                        // HelperClass.AdjustColorBrightness, so every model gets the same
                        // brightness adjustment.
                        Color tempColor = new Color(1f, 1f, 1f, 1f);
                        tempColor = HelperClass.AdjustColorBrightness(tempColor);
                        childRenderer.material.SetColor("_Color", tempColor);
                    }
                    if (childRenderer.material.HasProperty("_OutlineColor"))
                    {
                        // The outline color is the species outlineColor from the
                        // SelectCharacterClick on the direct child being tinted,
                        // brightness-adjusted the same way.
                        Color tempColor = MonsterParameterLocalData.Instance.
                            GetLocalData(false, (int)tempGroup.transform.GetChild(i).GetComponent<SelectCharacterClick>().species).outlineColor;
                        tempColor = HelperClass.AdjustColorBrightness(tempColor);
                        childRenderer.material.SetColor("_OutlineColor", tempColor);
                    }
                }
            }
        }
        StartCoroutine(CheckSwitchGroupPosition());
    }

    /// <summary>
    /// The first yield defers music playback by one frame, and the loop then polls the first touch
    /// every frame for the rest of the coroutine's life.
    /// </summary>
    IEnumerator CheckSwitchGroupPosition()
    {
        yield return null;
        bgmAudioSource.Play();

        //Immediately check if you can change fille
        while (true)
        {
            if (CustomTouchHandle.IsTouchScreen)
            {
                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Vector2 deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
                    // A leftward finger move shifts every group one spacing to the left.
                    if (deltaPos.x < -distanceMoveToTriggerTranslate)
                    {
                        //Set is ask selected character
                        isSelectedCharater = false;
                        NGUITools.SetActiveSelf(askUseMonsterUI, false);

                        //move left
                        foreach (var monsterGroupTransform in monsterGroupTransforms)
                        {
                            Vector3 tempVec3 = monsterGroupTransform.transform.localPosition;
                            // A group already left of center jumps to the far right end, (Count -
                            // 1) × spacing, before stepping left. With 4 groups and spacing 10 at
                            // -10, 0, 10 and 20, the one at -10 jumps to 30 and tweens to 20,
                            // while the others go to -10, 0 and 10.
                            if (tempVec3.x < 0)
                            {
                                tempVec3.x = (monsterGroupTransforms.Count - 1) * distanceBetweenGroup;
                                monsterGroupTransform.transform.localPosition = tempVec3;
                            }
                            tempVec3.x -= distanceBetweenGroup;

                            // This is an exact float comparison, so the label updates only when
                            // positions are exact multiples of the spacing. It changes as the
                            // tween starts, not when it ends.
                            if (tempVec3.x == 0)
                            {
                                // The label comes from the first child that is not a room light;
                                // if every child is a room light, index 0 is used.
                                int subChildIndex = 0;
                                for (int i = 0; i < monsterGroupTransform.transform.childCount; i++)
                                {
                                    if (!monsterGroupTransform.transform.GetChild(i).name.Contains("room light"))
                                    {
                                        subChildIndex = i;
                                        break;
                                    }
                                }
                                genusLabel.text = monsterGroupTransform.transform.GetChild(subChildIndex).GetComponent<SelectCharacterClick>().genus.ToString();
                            }

                            // TweenPosition.Begin animates localPosition to the target over
                            // translateDuration, starting from the position set just above (this
                            // includes the wrapped position).
                            TweenPosition.Begin(monsterGroupTransform, translateDuration, tempVec3);

                            //Set color light light when translate
                            for (int i = 0; i < monsterGroupTransform.transform.childCount; i++)
                            {
                                if (monsterGroupTransform.transform.GetChild(i).name.Contains("room light"))
                                {
                                    NGUITools.SetActiveSelf(monsterGroupTransform.transform.GetChild(i).gameObject, true);
                                }
                                else
                                {
                                    Renderer[] childRenderers = monsterGroupTransform.transform.GetChild(i).GetComponentsInChildren<Renderer>();
                                    foreach (var childRenderer in childRenderers)
                                    {
                                        if (childRenderer.name.Contains("shadow_prefab"))
                                            continue;
                                        if (childRenderer.material.HasProperty("_Color"))
                                        {
                                            Color tempColor = new Color(1f, 1f, 1f, 1f);
                                            tempColor = HelperClass.AdjustColorBrightness(tempColor);
                                            childRenderer.material.SetColor("_Color", tempColor);
                                        }
                                        if (childRenderer.material.HasProperty("_OutlineColor"))
                                        {
                                            Color tempColor = MonsterParameterLocalData.Instance.
                                                GetLocalData(false, (int)monsterGroupTransform.transform.GetChild(i).
                                                GetComponent<SelectCharacterClick>().species).outlineColor;
                                            tempColor = HelperClass.AdjustColorBrightness(tempColor);
                                            childRenderer.material.SetColor("_OutlineColor", tempColor);
                                        }
                                    }
                                }
                            }
                        }
                        NGUITools.SetActiveSelf(spotlightObject, false); //Turn off spot effect
                        // Touch input is ignored until the tween time has passed, so one long drag
                        // cannot shift the groups again in the middle of a tween.
                        yield return new WaitForSeconds(translateDuration);
                    }
                    if (deltaPos.x > distanceMoveToTriggerTranslate)
                    {
                        //Set is ask selected character
                        isSelectedCharater = false;
                        NGUITools.SetActiveSelf(askUseMonsterUI, false);

                        //move right
                        foreach (var monsterGroupTransform in monsterGroupTransforms)
                        {
                            Vector3 tempVec3 = monsterGroupTransform.transform.localPosition;
                            // A group at (Count - 2) × spacing or beyond jumps to -2 × spacing and
                            // then lands at -spacing. With 4 groups and spacing 10, the one at 20
                            // jumps to -20 and tweens to -10, while the others go from -10, 0 and
                            // 10 to 0, 10 and 20.
                            if (tempVec3.x > distanceBetweenGroup * (monsterGroupTransforms.Count - 3))
                            {
                                tempVec3.x = -distanceBetweenGroup * 2;
                                monsterGroupTransform.transform.localPosition = tempVec3;
                            }
                            tempVec3.x += distanceBetweenGroup;

                            if (tempVec3.x == 0)
                            {
                                int subChildIndex = 0;
                                for (int i = 0; i < monsterGroupTransform.transform.childCount; i++)
                                {
                                    if (!monsterGroupTransform.transform.GetChild(i).name.Contains("room light"))
                                    {
                                        subChildIndex = i;
                                        break;
                                    }
                                }
                                genusLabel.text = monsterGroupTransform.transform.GetChild(subChildIndex).GetComponent<SelectCharacterClick>().genus.ToString();
                            }

                            TweenPosition.Begin(monsterGroupTransform, translateDuration, tempVec3);

                            //Set color light light when translate
                            for (int i = 0; i < monsterGroupTransform.transform.childCount; i++)
                            {
                                if (monsterGroupTransform.transform.GetChild(i).name.Contains("room light"))
                                {
                                    NGUITools.SetActiveSelf(monsterGroupTransform.transform.GetChild(i).gameObject, true);
                                }
                                else
                                {
                                    Renderer[] childRenderers = monsterGroupTransform.transform.GetChild(i).GetComponentsInChildren<Renderer>();
                                    foreach (var childRenderer in childRenderers)
                                    {
                                        if (childRenderer.name.Contains("shadow_prefab"))
                                            continue;
                                        if (childRenderer.material.HasProperty("_Color"))
                                        {
                                            Color tempColor = new Color(1f, 1f, 1f, 1f);
                                            tempColor = HelperClass.AdjustColorBrightness(tempColor);
                                            childRenderer.material.SetColor("_Color", tempColor);
                                        }
                                        if (childRenderer.material.HasProperty("_OutlineColor"))
                                        {
                                            Color tempColor = MonsterParameterLocalData.Instance.
                                                GetLocalData(false, (int)monsterGroupTransform.transform.GetChild(i).
                                                GetComponent<SelectCharacterClick>().species).outlineColor;
                                            tempColor = HelperClass.AdjustColorBrightness(tempColor);
                                            childRenderer.material.SetColor("_OutlineColor", tempColor);
                                        }
                                    }
                                }
                            }
                        }
                        NGUITools.SetActiveSelf(spotlightObject, false); //Turn off spot effect
                        yield return new WaitForSeconds(translateDuration);
                    }
                }
            }
            // This frame yield also runs after a swipe's wait, so the loop always resumes on a
            // fresh frame.
            yield return null;
        }
    }
    /// <summary>
    /// Hides the ask dialog, opens the panel that holds the name input, prefills it with the
    /// selected genus name and gives it focus.
    /// </summary>
    public void OnConfirmChooseClick()
    {
        //Close ask use mosnster UI
        NGUITools.SetActiveSelf(askUseMonsterUI, false);

        // The input's parent object is the panel that is shown here and hidden again on a valid
        // submit.
        NGUITools.SetActiveSelf(nameInput.transform.parent.gameObject, true);
        nameInput.value = selectedGenus.ToString();
        nameInput.isSelected = true;
    }
    /// <summary>
    /// Clears the pending selection and restores every group to the unselected look: room lights
    /// on, default tints, spotlight off.
    /// </summary>
    public void OnCancelChooseClick()
    {
        //Cancel ask selected character
        isSelectedCharater = false;
        NGUITools.SetActiveSelf(askUseMonsterUI, false);

        foreach (var monsterGroupTransform in monsterGroupTransforms)
        {
            for (int i = 0; i < monsterGroupTransform.transform.childCount; i++)
            {
                if (monsterGroupTransform.transform.GetChild(i).name.Contains("room light"))
                {
                    NGUITools.SetActiveSelf(monsterGroupTransform.transform.GetChild(i).gameObject, true);
                }
                else
                {
                    Renderer[] childRenderers = monsterGroupTransform.transform.GetChild(i).GetComponentsInChildren<Renderer>();
                    foreach (var childRenderer in childRenderers)
                    {
                        if (childRenderer.name.Contains("shadow_prefab"))
                            continue;
                        if (childRenderer.material.HasProperty("_Color"))
                        {
                            Color tempColor = new Color(1f, 1f, 1f, 1f);
                            tempColor = HelperClass.AdjustColorBrightness(tempColor);
                            childRenderer.material.SetColor("_Color", tempColor);
                        }
                        if (childRenderer.material.HasProperty("_OutlineColor"))
                        {
                            Color tempColor = MonsterParameterLocalData.Instance.
                                GetLocalData(false, (int)monsterGroupTransform.transform.GetChild(i).
                                GetComponent<SelectCharacterClick>().species).outlineColor;
                            tempColor = HelperClass.AdjustColorBrightness(tempColor);
                            childRenderer.material.SetColor("_OutlineColor", tempColor);
                        }
                    }
                }
            }
        }
        NGUITools.SetActiveSelf(spotlightObject, false); //Turn off spot effect
    }

    /// <summary>
    /// Only names shorter than 2 characters are rejected here; the check counts UTF-16 characters
    /// of the raw input value.
    /// </summary>
    public void OnInputSubmit()
    {
        if (nameInput.value.Length < 2)
        {
            errorLabel.text = "Name must be between 2 to 20 characters.";
            NGUITools.SetActiveSelf(errorUI, true);
        }
        else
        {
            NGUITools.SetActiveSelf(nameInput.transform.parent.gameObject, false);
            // The wall screen is shown before the request so the screen cannot be used while
            // firstMonsterChoose works; nothing in this class hides it again.
            NGUITools.SetActiveSelf(wallScreen, true);
            PlayerLocalData.Instance.firstMonsterChoose(selectedGenus, selectedSpecies, nameInput.value);
        }
    }

    /// <summary>
    /// Only the error popup closes; the name panel stays open so the player can edit and resubmit.
    /// </summary>
    public void OnErrorClick()
    {
        NGUITools.SetActiveSelf(errorUI, false);
    }
}
