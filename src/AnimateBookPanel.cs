/*
 * Shows the player's monster collection as a row of books, one per collected genus, and lets the
 * player open a book, flip through its sixteen pages of twelve species slots, and tap a species to
 * inspect it. Awake caches the player data and the species list and derives the totals; each
 * OnEnable rebuilds the books and starts an endless coroutine that reads touches every frame.
 * Opening a book sets currentBook and isOpenBook and shows page 1; swipes call ShowMonsterPrefab,
 * which fills the twelve slots after a delay. A tap on a slot model calls
 * afterClickMonsterAnimation, which builds a larger model that the touch loop then rotates or
 * animates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimateBookPanel : MonoBehaviour
{
    /// <summary>
    /// Degrees of rotation per pixel of horizontal drag on the inspected model, so a 50 pixel drag
    /// turns it 10 degrees.
    /// </summary>
    private const float ROTATE_WEIGHT = 0.2f;

    public UICenterOnChild centerOnChild;

    [Header("Page 0")]
    public GameObject overallCollectionLabelParent;
    public UILabel overallCollectionBookCount;
    public UILabel overallCollectionPercent;

    [Header("Page 1 ~ 16")]
    public GameObject monsterGenusSpeciesLabelParent;
    public UILabel monsterGenusLabel;
    public UISprite monsterRarityLabel;

    public GameObject bookPageParent;
    public UILabel bookGenusPercent;
    /// <summary>
    /// One marker per page, indexed by page number minus one, where the current-page sprite is
    /// placed.
    /// </summary>
    public Transform[] pageLabelTransform = new Transform[16];
    /// <summary>
    /// The twelve slot parents of the open page; the slot index times one plus the page offset
    /// gives the species index.
    /// </summary>
    public Transform[] monsterShowPositionParent = new Transform[12];
    /// <summary>
    /// Parallel to the slot parents: the particle sprite shown under each slot, cleared whenever
    /// its slot is emptied.
    /// </summary>
    public UISprite[] monsterParticlePosition = new UISprite[12];
    public Transform pageCurrentSlotSprite;

    public GameObject bookCamera;
    public GameObject uitrainingLayerObj;

    public GameObject bookPrefab;
    public GameObject unknownMonsterPrefab;

    #region Monster On Click Panel
    public GameObject afterClickMonsterPanel;
    public Transform afterClickMonsterParent;
    #endregion

    #region EmbedData
    public List<string> monsterSpeciesList = new List<string>();
    /// <summary>
    /// Both totals are replaced in Awake from the parameter data, so these starting values only
    /// hold until then.
    /// </summary>
    private int ALL_MONSTER_NUMBER = 4800;
    private int ALL_SPECIES_NUMBER = 120;
    #endregion

    public bool isOpenBook;
    public bool isCloseBook;
    /// <summary>
    /// Page shown in the open book, from 1 to 16; ShowMonsterPrefab compares against it to drop
    /// outdated page loads.
    /// </summary>
    public int currentPageIndex;
    /// <summary>
    /// Collection entry of the open book, found by matching the centered book's genusID; the page
    /// and detail code read its genusID and speciesID.
    /// </summary>
    public MyBook currentBook;

    private PlayerData playerData;
    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened panel.
    /// </summary>
    public static AnimateBookPanel Instance;

    private Ray ray;

    private void Awake()
    {
        // Player data and species list are cached here, so OnEnable and the page code assume both
        // local-data singletons are ready before this Awake runs.
        Instance = this;
        playerData = PlayerLocalData.Instance.data;
        monsterSpeciesList = MonsterParameterLocalData.Instance.GetSpeciesDataList();
        ALL_SPECIES_NUMBER = monsterSpeciesList.Count;
        // Every genus can hold every species, so the total is a product: for example 40 genera and
        // 120 species give 4800.
        ALL_MONSTER_NUMBER = MonsterParameterLocalData.Instance.GetGenusDataList().Count * monsterSpeciesList.Count;
    }

    private void OnEnable()
    {
        // The rebuild runs as a coroutine because it must wait one frame after destroying the old
        // books.
        StartCoroutine(EnableBook());
    }

    /// <summary>
    /// Clears the shelf, creates one book per collected genus, and shows the overall count and
    /// percentage before turning on the camera and the touch loop.
    /// </summary>
    System.Collections.IEnumerator EnableBook()
    {
        isOpenBook = false;
        NGUITools.SetActiveSelf(monsterGenusSpeciesLabelParent, false);
        NGUITools.SetActiveSelf(bookPageParent, false);
        // Destroy is deferred to the end of the frame, so the yield below lets the old books
        // disappear before new ones are added; otherwise the child count used for the book label
        // would include them.
        for (int i = centerOnChild.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(centerOnChild.transform.GetChild(i).gameObject);
        }
        yield return null;

        int overallTempCount = 0;
        // Each book object is named after its genusID, and the species counts of all books are
        // summed for the overall percentage.
        foreach (var book in playerData.books)
        {
            GameObject bookObj = Instantiate(bookPrefab) as GameObject;
            bookObj.transform.parent = centerOnChild.transform;
            bookObj.transform.localScale = Vector3.one;
            bookObj.name = book.genusID;
            BookReference bookReference = bookObj.GetComponent<BookReference>();
            bookReference.genusID = book.genusID;
            // The genus id is turned into an integer by the parameter data and cast to the enum to
            // get the name shown on the cover.
            bookReference.genusNameLabelCorner.text = ((MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, book.genusID)).ToString();
            bookReference.genusNameLabelFront.text = bookReference.genusNameLabelCorner.text;
            bookReference.genusSprite.spriteName = book.genusID;
            bookReference.genusSprite.MakePixelPerfect();
            overallTempCount += book.speciesID.Count;
        }
        centerOnChild.GetComponent<UIGrid>().Reposition();
        // One book gives "1 Book"; zero or several books get the plural form.
        if (centerOnChild.transform.childCount > 1)
        {
            overallCollectionBookCount.text = centerOnChild.transform.childCount + " Books";
        }
        else
        {
            overallCollectionBookCount.text = centerOnChild.transform.childCount + " Book";
        }

        // Rounds up to two decimals: with 37 species collected out of 4800, 37 * 10000 / 4800 is
        // about 77.08, the ceiling is 78, and the label reads 0.78.
        overallCollectionPercent.text = Mathf.Ceil(overallTempCount * 10000f / ALL_MONSTER_NUMBER) / 100f + " % Completed";
        NGUITools.SetActiveSelf(overallCollectionLabelParent, true);
        StartCoroutine(BookCameraOnOff(true));
        // This loop never ends by itself, so each enable adds another one unless the component's
        // coroutines are stopped when it is disabled.
        StartCoroutine(CheckTouchToChangeBookPage());
    }

    /// <summary>
    /// Turning on waits 0.3 seconds, the length of the open and close tweens, before enabling the
    /// book camera and moving the training layer to the origin; turning off does both at once and
    /// moves the layer up by 1000.
    /// </summary>
    public System.Collections.IEnumerator BookCameraOnOff(bool isOn)
    {
        if (isOn)
        {
            yield return new WaitForSeconds(.3f);
            bookCamera.SetActive(true);
            uitrainingLayerObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            bookCamera.SetActive(false);
            uitrainingLayerObj.transform.localPosition = new Vector3(0, 1000f, 0);
        }
    }

    /// <summary>
    /// Opening or closing uses whatever book the centering component currently has centered, and
    /// both branches tween that book's first child for 0.3 seconds.
    /// </summary>
    public System.Collections.IEnumerator animateClickOpenBook(bool isOpen)
    {
        if (isOpen)
        {
            isOpenBook = true;
            BookReference bookReference = centerOnChild.centeredObject.GetComponent<BookReference>();
            foreach (var book in playerData.books)
            {
                if (book.genusID == bookReference.genusID)
                {
                    // If no entry matches, currentBook keeps its previous value.
                    currentBook = book;
                    break;
                }
            }
            Vector3 tempVec3 = centerOnChild.centeredObject.transform.GetChild(0).localPosition;
            // Moves the book cover 30 up and 1080 toward the camera; the close branch subtracts
            // the same offset to return it.
            tempVec3 += new Vector3(0, 30f, -1080f);
            TweenPosition.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, .3f, tempVec3);
            TweenRotation.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, .3f, centerOnChild.centeredObject.transform.GetChild(0).eulerAngles, new Vector3(35f, 180f, -90f));
            // Scrolling stays off while the book is open, so the same book stays centered until
            // the close branch turns it back on.
            centerOnChild.transform.parent.GetComponent<UIScrollView>().enabled = false;
            Animation anim = bookReference.bookOpenAnimation;
            // Resetting speed to 1 and time to 0 plays the opening clip forward from the start,
            // undoing any earlier reversed play.
            anim["Open"].speed = 1;
            anim["Open"].time = 0;
            anim.Play("Open");
            yield return new WaitForSeconds(.3f);
            NGUITools.SetActiveSelf(overallCollectionLabelParent, false);
            NGUITools.SetActiveSelf(bookPageParent, true);
            pageCurrentSlotSprite.position = pageLabelTransform[0].position;
            // Rounds the genus completion up to two decimals: 7 of 120 species gives 7 * 10000 /
            // 120 = 583.3, ceiling 584, shown as 5.84.
            string percentNumber = (Mathf.Ceil(currentBook.speciesID.Count * 10000f / ALL_SPECIES_NUMBER) / 100f).ToString();
            bookGenusPercent.text = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, bookReference.genusID) + " "
                + currentBook.speciesID.Count + "/" + ALL_SPECIES_NUMBER + " species. (" + percentNumber + "%)";
            // The book always opens on page 1, so the current-page sprite was placed on the first
            // marker above.
            StartCoroutine(ShowMonsterPrefab(1));
        }
        else
        {
            isOpenBook = false;
            // Stays true only for the 0.3 seconds of the closing animation.
            isCloseBook = true;
            Vector3 tempVec3 = centerOnChild.centeredObject.transform.GetChild(0).localPosition;
            tempVec3 -= new Vector3(0, 30f, -1080f);
            TweenPosition.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, .3f, tempVec3);
            Vector3 from = centerOnChild.centeredObject.transform.GetChild(0).eulerAngles;
            // Shifting the start z by a full turn describes the same orientation while changing
            // the values the rotation tween starts from.
            from.z -= 360f;
            TweenRotation.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, .3f, from, new Vector3(90f, 180f, 0f));
            centerOnChild.transform.parent.GetComponent<UIScrollView>().enabled = true;
            Animation anim = centerOnChild.centeredObject.GetComponent<BookReference>().bookOpenAnimation;
            // A speed of -1 with time set to the clip length plays the opening clip backward from
            // its last frame, closing the book.
            anim["Open"].speed = -1f;
            anim["Open"].time = anim["Open"].length;
            anim.Play("Open");
            // All slot models and particle sprites are removed at once so nothing from the closed
            // book remains for the next one opened.
            for (int i = 0; i < monsterShowPositionParent.Length; i++)
            {
                for (int j = 0; j < monsterShowPositionParent[i].childCount; j++)
                {
                    Destroy(monsterShowPositionParent[i].GetChild(j).gameObject);
                }
                monsterParticlePosition[i].spriteName = string.Empty;
            }
            yield return new WaitForSeconds(.3f);
            NGUITools.SetActiveSelf(overallCollectionLabelParent, true);
            NGUITools.SetActiveSelf(bookPageParent, false);
            isCloseBook = false;
        }
    }

    /// <summary>
    /// Pages are numbered from 1, and page p shows species indices (p - 1) * 12 up to (p - 1) * 12
    /// + 11.
    /// </summary>
    public System.Collections.IEnumerator ShowMonsterPrefab(int pageIndex)
    {
        currentPageIndex = pageIndex;
        // The page marker and the cleared slots update at once; only the new models wait for the
        // delay below.
        pageCurrentSlotSprite.position = pageLabelTransform[pageIndex - 1].position;
        for (int i = 0; i < monsterShowPositionParent.Length; i++)
        {
            for (int j = 0; j < monsterShowPositionParent[i].childCount; j++)
            {
                Destroy(monsterShowPositionParent[i].GetChild(j).gameObject);
            }
            monsterParticlePosition[i].spriteName = string.Empty;
        }
        // The one second wait lets the page-turn animation play before models appear.
        yield return new WaitForSeconds(1f);
        // If the player turned again or closed the book during the wait, currentPageIndex or
        // isOpenBook no longer match, and this older call adds nothing.
        if (isOpenBook == true && currentPageIndex == pageIndex)
        {
            for (int i = 0; i < 12; i++)
            {
                // Slots past the end of the species list get the unknown prefab; with 120 species,
                // page 11 starts at index 120, so pages 11 to 16 show only unknown monsters.
                if ((pageIndex - 1) * 12 + i >= monsterSpeciesList.Count)
                {
                    GameObject tempObj = Instantiate(unknownMonsterPrefab) as GameObject;
                    tempObj.transform.parent = monsterShowPositionParent[i];
                    tempObj.transform.localScale = Vector3.one;
                    tempObj.transform.localEulerAngles = Vector3.zero;
                    tempObj.transform.localPosition = Vector3.zero;
                    monsterParticlePosition[i].spriteName = string.Empty;
                }
                else if (currentBook.speciesID.Contains(monsterSpeciesList[(pageIndex - 1) * 12 + i]))
                {
                    // Genus data decides which prefab is used and its scale and facing; species
                    // data supplies textures, outline color and particle name.
                    MonsterGenus genusTemp = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, currentBook.genusID);
                    MonsterAttribute monAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, currentBook.genusID);

                    // Element 2 of the genus prefab array is the model used for display.
                    GameObject tempObj = Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(genusTemp.ToString()).prefab[2]) as GameObject;
                    int monsterSpeciesInt = MonsterParameterLocalData.Instance.GetIntCompareData(false, monsterSpeciesList[(pageIndex - 1) * 12 + i]);
                    MonsterSpecies monsterSpeciesEnum = (MonsterSpecies)monsterSpeciesInt;
                    MonsterAttribute monsterSpeciesAttribute = MonsterParameterLocalData.Instance.GetLocalData(false, monsterSpeciesInt);
                    foreach (var childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>())
                    {
                        if (childRenderer.name.Contains("shadow_prefab") == true)
                        {
                            // Shadow children are left with their ShadowUpdate component removed;
                            // every other renderer gets species textures and colors.
                            Destroy(childRenderer.transform.parent.GetComponent<ShadowUpdate>());
                        }
                        else
                        {
                            childRenderer.material.SetTexture("_ToonShade", monsterSpeciesAttribute.outlineTexture);
                            childRenderer.material.SetTexture("_MainTex", monsterSpeciesAttribute.skinTexture);
                            Color baseColorFloat;
                            if (childRenderer.material.HasProperty("_Color"))
                            {
                                baseColorFloat = childRenderer.material.GetColor("_Color"); ;
                                baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);
                                // The listed species get half the brightness-adjusted alpha of the
                                // material color.
                                if (monsterSpeciesEnum == MonsterSpecies.Gelata || monsterSpeciesEnum == MonsterSpecies.Fervidus
                                    || monsterSpeciesEnum == MonsterSpecies.Fumus || monsterSpeciesEnum == MonsterSpecies.Spiritus
                                    || monsterSpeciesEnum == MonsterSpecies.Electrica || monsterSpeciesEnum == MonsterSpecies.Ion
                                    || monsterSpeciesEnum == MonsterSpecies.Neon || monsterSpeciesEnum == MonsterSpecies.Plasma)
                                {
                                    baseColorFloat.a = baseColorFloat.a / 2f;
                                }
                                if (monsterSpeciesEnum == MonsterSpecies.Literati)
                                {
                                    // Literati uses a fixed alpha of 0.3 rather than a halved
                                    // value.
                                    baseColorFloat.a = 0.3f;
                                }
                                childRenderer.material.SetColor("_Color", baseColorFloat);
                            }
                            if (childRenderer.material.HasProperty("_OutlineColor"))
                            {
                                baseColorFloat = monsterSpeciesAttribute.outlineColor;
                                baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);
                                // Only these four species halve the outline alpha, a smaller set
                                // than the body color rule above.
                                if (monsterSpeciesEnum == MonsterSpecies.Electrica || monsterSpeciesEnum == MonsterSpecies.Ion
                                    || monsterSpeciesEnum == MonsterSpecies.Neon || monsterSpeciesEnum == MonsterSpecies.Plasma)
                                {
                                    baseColorFloat.a = baseColorFloat.a / 2f;
                                }
                                childRenderer.material.SetColor("_OutlineColor", baseColorFloat);
                                // Slot models use a thin outline of 0.0035; Literati doubles it to
                                // 0.007, and the detail view uses 0.015.
                                childRenderer.material.SetFloat("_Outline", .0035f);
                                if (monsterSpeciesEnum == MonsterSpecies.Literati && childRenderer.material.HasProperty("_Outline"))
                                {
                                    childRenderer.material.SetFloat("_Outline", childRenderer.material.GetFloat("_Outline") * 2f);
                                }
                            }
                        }
                    }

                    // Layer 9 is the layer the touch loop raycasts against to detect a tap on a
                    // slot model.
                    NGUITools.SetLayer(tempObj, 9);
                    // Removing the Monster and NavMeshAgent components leaves a model with no game
                    // behavior or navigation.
                    Destroy(tempObj.GetComponent<Monster>());
                    Destroy(tempObj.GetComponent<NavMeshAgent>());
                    // The slot index is stored so a tap can recover the species index together
                    // with currentPageIndex.
                    tempObj.AddComponent<MonsterFromBookButtonClick>().arrayNumber = i;
                    tempObj.transform.parent = monsterShowPositionParent[i];
                    tempObj.transform.localScale = Vector3.one * monAttribute.monsterRatio;
                    tempObj.transform.localEulerAngles = monAttribute.eulerAngleShow;
                    // The offset centers the model on its slot: x and z come from the CamAim child
                    // and y from the BodyAttack child, each negated and scaled by the genus ratio.
                    Vector3 tempVec3 = Vector3.zero;
                    for (int j = 0; j < tempObj.transform.childCount; j++)
                    {
                        if (tempObj.transform.GetChild(j).name.Contains("CamAim") == true)
                        {
                            tempVec3.x = -tempObj.transform.GetChild(j).localPosition.x * monAttribute.monsterRatio;
                            tempVec3.z = -tempObj.transform.GetChild(j).localPosition.z * monAttribute.monsterRatio;
                        }
                        if (tempObj.transform.GetChild(j).name.Contains("BodyAttack") == true)
                        {
                            tempVec3.y = -tempObj.transform.GetChild(j).localPosition.y * monAttribute.monsterRatio;
                        }
                    }
                    tempObj.transform.localPosition = tempVec3;
                    // The particle sprite name is built from the species enum name and sized to
                    // its texture.
                    monsterParticlePosition[i].spriteName = "Particle_" + monsterSpeciesEnum;
                    monsterParticlePosition[i].MakePixelPerfect();
                    // Slot models are posed in the Idle clip.
                    StartCoroutine(tempObj.GetComponent<CustomAnimation>().SetStartPose(ClipName.Idle));
                }
                else
                {
                    // Species in range but not collected in this book show the unknown prefab with
                    // no particle.
                    GameObject tempObj = Instantiate(unknownMonsterPrefab) as GameObject;
                    tempObj.transform.parent = monsterShowPositionParent[i];
                    tempObj.transform.localScale = Vector3.one;
                    tempObj.transform.localEulerAngles = Vector3.zero;
                    tempObj.transform.localPosition = Vector3.zero;
                    monsterParticlePosition[i].spriteName = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame while the component runs, handling either the open book's pages or the
    /// detail panel depending on which is visible; the options panel blocks both.
    /// </summary>
    System.Collections.IEnumerator CheckTouchToChangeBookPage()
    {
        while (true)
        {
            // Page input needs an open book, a hidden detail panel, an active touch and a hidden
            // options panel.
            if (isOpenBook == true && afterClickMonsterPanel.activeSelf == false 
                && CustomTouchHandle.IsTouchScreen && FarmReference.Instance.optionUI.activeSelf == false)
            {
                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began)
                {
                    ray = bookCamera.GetComponent<Camera>().ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                    RaycastHit hit;
                    // Raycasts up to 1000 units against layer 9 only, where slot models are
                    // placed, and opens the detail view for the hit slot.
                    if (Physics.Raycast(ray, out hit, 1000f, 1 << 9))
                    {
                        afterClickMonsterAnimation(hit.collider.GetComponent<MonsterFromBookButtonClick>().arrayNumber);
                    }
                    // Only the first Moved frame of a touch is judged, so one swipe turns at most
                    // one page; the inner loop then waits for the touch to end.
                    bool isAreadyChange = false;
                    while (true)
                    {
                        if (isAreadyChange == false)
                        {
                            if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved)
                            {
                                var deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
                                // A leftward move of more than 5 pixels turns forward, up to page
                                // 16; a rightward move of more than 5 turns back, down to page 1.
                                if (deltaPos.x < -5f && currentPageIndex < 16)
                                {
                                    BookReference bookReference = centerOnChild.centeredObject.GetComponent<BookReference>();
                                    Animation anim = bookReference.bookOpenAnimation;
                                    anim["ChangePage"].speed = 1f;
                                    anim["ChangePage"].time = 0f;
                                    anim.Play("ChangePage");
                                    StartCoroutine(ShowMonsterPrefab(currentPageIndex + 1));
                                }
                                if (deltaPos.x > 5f && currentPageIndex > 1)
                                {
                                    BookReference bookReference = centerOnChild.centeredObject.GetComponent<BookReference>();
                                    Animation anim = bookReference.bookOpenAnimation;
                                    anim["ChangePage"].speed = -1f;
                                    // Turning back plays the page clip backward from its end, the
                                    // same way the close branch reverses the opening clip.
                                    anim["ChangePage"].time = anim["ChangePage"].length;
                                    anim.Play("ChangePage");
                                    StartCoroutine(ShowMonsterPrefab(currentPageIndex - 1));
                                }
                                isAreadyChange = true;
                            }
                        }
                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
            }
            // Detail input starts when the detail panel is visible; it can run in the same frame
            // the first branch opened the panel.
            if (afterClickMonsterPanel.activeSelf == true && CustomTouchHandle.IsTouchScreen && FarmReference.Instance.optionUI.activeSelf == false)
            {
                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began)
                {
                    // The inspected model is expected as the first child of the detail parent, as
                    // placed by afterClickMonsterAnimation.
                    var monTransform = afterClickMonsterParent.GetChild(0);
                    ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                    bool isHitMonster = false;
                    RaycastHit hit;
                    // Layer 12 is the layer the inspected model is set to, and this check uses the
                    // main camera rather than the book camera.
                    if (Physics.Raycast(ray, out hit, 1000f, 1 << 12))
                    {
                        isHitMonster = true;
                    }

                    while (true)
                    {
                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved)
                        {
                            var deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
                            // The model rotates only when the horizontal move is larger than the
                            // vertical one, turning around the down axis by 0.2 degrees per pixel.
                            if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y))
                            {
                                monTransform.Rotate(Vector3.down, deltaPos.x * ROTATE_WEIGHT);
                            }
                        }
                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended)
                        {
                            ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                            // A random waiting clip plays only when both the touch start and the
                            // touch end hit layer 12 and the model is idle.
                            if (Physics.Raycast(ray, out hit, 1000f, 1 << 12) && isHitMonster)
                            {
                                var cAnim = monTransform.GetComponent<CustomAnimation>();
                                if (cAnim.currentPlayingAnimationName == ClipName.Idle)
                                {
                                    // Each waiting clip has an even chance.
                                    if (Random.value > 0.5f)
                                    {
                                        cAnim.CrossFade(ClipName.Waiting1);
                                    }
                                    else
                                    {
                                        cAnim.CrossFade(ClipName.Waiting2);
                                    }
                                }
                            }
                            break;
                        }
                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Switches from the page view to the detail view, builds a larger copy of the tapped species,
    /// and fills the name, rarity icon and stat chart.
    /// </summary>
    public void afterClickMonsterAnimation(int clickedArrayNumber)
    {
        NGUITools.SetActiveSelf(bookPageParent, false);
        NGUITools.SetActiveSelf(afterClickMonsterPanel, true);
        NGUITools.SetActiveSelf(monsterGenusSpeciesLabelParent, true);
        // Children are destroyed from the last index down so the loop's indices stay valid as the
        // child count drops.
        for (int i = afterClickMonsterParent.childCount - 1; i >= 0; i--)
        {
            Destroy(afterClickMonsterParent.GetChild(i).gameObject);
        }
        var genusTemp = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, currentBook.genusID);
        monsterGenusLabel.text = genusTemp.ToString();
        // The species index comes from the page and slot: page 3, slot 5 gives (3 - 1) * 12 + 5 =
        // 29.
        var speciesTemp = (MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false, monsterSpeciesList[(currentPageIndex - 1) * 12 + clickedArrayNumber]);
        monsterGenusLabel.text = genusTemp + " " + speciesTemp.ToString().ToLower();
        // The rarity sprite name is built from the rarity the helper returns for the genus and
        // species pair.
        monsterRarityLabel.spriteName = "Icon " + HelperClass.GetMonsterRarity(genusTemp, speciesTemp);
        monsterRarityLabel.MakePixelPerfect();

        MonsterAttribute monAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, currentBook.genusID);
        GameObject tempObj = Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(genusTemp.ToString()).prefab[2]) as GameObject;
        int monsterSpeciesInt = MonsterParameterLocalData.Instance.GetIntCompareData(false, monsterSpeciesList[(currentPageIndex - 1) * 12 + clickedArrayNumber]);
        MonsterSpecies monsterSpeciesEnum = (MonsterSpecies)monsterSpeciesInt;
        MonsterAttribute monsterSpeciesAttribute = MonsterParameterLocalData.Instance.GetLocalData(false, monsterSpeciesInt);
        foreach (var childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>())
        {
            if (childRenderer.name.Contains("shadow_prefab") == true)
            {
                // Here the whole shadow object is destroyed, where the slot version only removes
                // its ShadowUpdate component.
                Destroy(childRenderer.transform.parent.GetComponent<ShadowUpdate>().gameObject);
            }
            else
            {
                childRenderer.material.SetTexture("_ToonShade", monsterSpeciesAttribute.outlineTexture);
                childRenderer.material.SetTexture("_MainTex", monsterSpeciesAttribute.skinTexture);
                if (childRenderer.material.HasProperty("_Color"))
                {
                    Color baseColorFloat = childRenderer.material.GetColor("_Color");
                    baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);
                    if (monsterSpeciesEnum == MonsterSpecies.Gelata || monsterSpeciesEnum == MonsterSpecies.Fervidus
                        || monsterSpeciesEnum == MonsterSpecies.Fumus || monsterSpeciesEnum == MonsterSpecies.Spiritus
                        || monsterSpeciesEnum == MonsterSpecies.Electrica || monsterSpeciesEnum == MonsterSpecies.Ion
                        || monsterSpeciesEnum == MonsterSpecies.Neon || monsterSpeciesEnum == MonsterSpecies.Plasma)
                    {
                        baseColorFloat.a = baseColorFloat.a / 2f;
                    }
                    if (monsterSpeciesEnum == MonsterSpecies.Literati)
                    {
                        baseColorFloat.a = 0.3f;
                    }
                    childRenderer.material.SetColor("_Color", baseColorFloat);
                }
                if (childRenderer.material.HasProperty("_OutlineColor"))
                {
                    Color baseColorFloat = monsterSpeciesAttribute.outlineColor;
                    baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);
                    if (monsterSpeciesEnum == MonsterSpecies.Electrica || monsterSpeciesEnum == MonsterSpecies.Ion
                        || monsterSpeciesEnum == MonsterSpecies.Neon || monsterSpeciesEnum == MonsterSpecies.Plasma)
                    {
                        baseColorFloat.a = baseColorFloat.a / 2f;
                    }
                    childRenderer.material.SetColor("_OutlineColor", baseColorFloat);
                    // The detail model uses a thicker outline of 0.015, doubled to 0.03 for
                    // Literati.
                    childRenderer.material.SetFloat("_Outline", .015f);
                    if (monsterSpeciesEnum == MonsterSpecies.Literati && childRenderer.material.HasProperty("_Outline"))
                    {
                        childRenderer.material.SetFloat("_Outline", childRenderer.material.GetFloat("_Outline") * 2f);
                    }
                }
            }
        }

        // Layer 12 is the layer the touch loop raycasts to detect taps on this model.
        NGUITools.SetLayer(tempObj, 12);
        Destroy(tempObj.GetComponent<Monster>());
        Destroy(tempObj.GetComponent<NavMeshAgent>());
        tempObj.transform.parent = afterClickMonsterParent;
        tempObj.transform.localScale = Vector3.one * monAttribute.monsterRatio;
        tempObj.transform.localEulerAngles = monAttribute.eulerAngleShow;
        Vector3 tempVec3 = Vector3.zero;
        for (int i = 0; i < tempObj.transform.childCount; i++)
        {
            if (tempObj.transform.GetChild(i).name.Contains("CamAim") == true)
            {
                // The whole CamAim position is negated and scaled, unlike the slot version that
                // takes y from BodyAttack: CamAim at (0.2, 0.5, -0.1) with ratio 2 gives (-0.4,
                // -1, 0.2).
                tempVec3 = -tempObj.transform.GetChild(i).localPosition * monAttribute.monsterRatio;
                break;
            }
        }
        tempObj.transform.localPosition = tempVec3;
        // The detail model gets its species particle through the helper rather than a slot sprite.
        HelperClass.AssignMonsterParticle(tempObj.gameObject, monsterSpeciesEnum);
        tempObj.AddComponent<PlayIdleAnimWhenIdle>();
        // Each chart value is the genus stat multiplied by the species stat, in the order speed,
        // evasion, immunity, defense, strength, magic, accuracy, skill.
        FarmReference.Instance.drawPolygonStat.SetupNodePosition(monAttribute.speed * monsterSpeciesAttribute.speed,
            monAttribute.evasion * monsterSpeciesAttribute.evasion,
            monAttribute.immunity * monsterSpeciesAttribute.immunity,
            monAttribute.defense * monsterSpeciesAttribute.defense,
            monAttribute.strenght * monsterSpeciesAttribute.strenght,
            monAttribute.magic * monsterSpeciesAttribute.magic,
            monAttribute.accuracy * monsterSpeciesAttribute.accuracy,
            monAttribute.skill * monsterSpeciesAttribute.skill);
    }
}
