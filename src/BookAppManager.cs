/*
 * Builds a shelf of book objects, one per genus, and lets the player open the centered book, turn
 * pages of twelve species each and tap a species for a larger, rotatable view with a stat polygon.
 * Start loads the genus and species lists, then EnableBook rebuilds the shelf and starts the
 * camera coroutine and an endless touch-polling coroutine. animateClickOpenBook sets isOpenBook
 * and currentBookIndex. ShowMonsterPrefab and afterClickMonsterAnimation read these fields,
 * together with currentPageIndex, and pick a species at list index (page − 1) × 12 + slot.
 * ShowMonsterPrefab clears the twelve slots, waits one second, and fills them only if the book is
 * still open and currentPageIndex still equals its page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookAppManager : MonoBehaviour
{

	/// <summary>
	/// Degrees of turn per pixel of horizontal drag in the zoom view; a 50-pixel drag turns the
	/// model 10 degrees.
	/// </summary>
	private const float ROTATE_WEIGHT = 0.2f;


	/// <summary>
	/// Its transform parents every book object, and its centeredObject is the book that opening,
	/// closing and page flips act on.
	/// </summary>
	public UICenterOnChild centerOnChild;

	public GameObject overallCollectionLabelParent;
	public UILabel overallCollectionBookCount;
	public UILabel overallCollectionPercent;

	public GameObject monsterGenusSpeciesLabelParent;
	public UILabel monsterGenusLabel;
	public UISprite monsterRarityLabel;

	public GameObject bookPageParent;
	public UILabel bookGenusPercent;
	
	public Transform pageCurrentSlotSprite;
	

	/// <summary>
	/// Page markers for pages 1 to 15; page p moves pageCurrentSlotSprite to entry p − 1, so a page
	/// index outside 1..15 goes out of range.
	/// </summary>
	public Transform[] pageLabelTransform = new Transform[15];
	/// <summary>
	/// The twelve slot parents of a page, walked in step with monsterParticlePosition by the same
	/// index, so that array must be at least as long as this one.
	/// </summary>
	public Transform[] monsterShowPositionParent = new Transform[12];
	public UISprite[] monsterParticlePosition = new UISprite[12];


	public GameObject bookCamera;

	public GameObject uitrainingLayerObj;

	public GameObject bookPrefab;
	public GameObject unknownMonsterPrefab;

	public GameObject afterClickMonsterPanel;
	public Transform afterClickMonsterParent;

	public float multiplyDowniPhoneLowerGen;

	/// <summary>
	/// True from the start of the open path of animateClickOpenBook until its close path; page
	/// fills and touch page-flipping check it.
	/// </summary>
	public bool isOpenBook = false;
	/// <summary>
	/// Page shown in the open book, counted from 1; ShowMonsterPrefab sets it before its delay.
	/// </summary>
	public int currentPageIndex = 0;
	/// <summary>
	/// Index into monsterGenusList of the opened book; it selects the genus prefab and genus stats.
	/// </summary>
	public int currentBookIndex = 0;

	/// <summary>
	/// Replaced in Start; the species list is read in blocks of twelve, so page p uses entries (p −
	/// 1) × 12 through (p − 1) × 12 + 11.
	/// </summary>
	public List<string> monsterGenusList = new List<string>();
	public List<string> monsterSpeciesList = new List<string>();

	public DrawPolygon drawPolygonStat;

	//For touch handle
	private Ray ray;

	/// <summary>
	/// Set in Awake so page-number buttons in this scene can reach the manager.
	/// </summary>
	public static BookAppManager Instance;
	
	void Awake()
	{
		Instance = this;


	}

	// Use this for initialization
	void Start()
	{

		// Both lists must be filled before EnableBook runs, since it creates one book per genus
		// entry.
		monsterGenusList = MonsterParameterLocalData.Instance.GetGenusDataList();
		monsterSpeciesList = MonsterParameterLocalData.Instance.GetSpeciesDataList();
		
		// The stat polygon is prepared here, before any tap can call SetupNodePosition on it.
		drawPolygonStat.ManualStart();


		StartCoroutine(EnableBook());

	}

	/// <summary>
	/// Resets to a closed shelf and rebuilds every book from monsterGenusList, then starts the
	/// camera and touch coroutines.
	/// </summary>
	IEnumerator EnableBook()
	{

		isOpenBook = false;

		NGUITools.SetActiveSelf(monsterGenusSpeciesLabelParent,false);
		NGUITools.SetActiveSelf(bookPageParent,false);

		// Children are walked from the last index down so removal does not shift the indices still
		// to be visited.
		for(int j = centerOnChild.transform.childCount - 1; j >= 0 ; j --) {
			Destroy(centerOnChild.transform.GetChild(j).gameObject);
		}

		// Destroy takes effect only at the end of the frame, so waiting one frame keeps the old
		// books out of the Reposition layout and the childCount used for the book count.
		yield return null;
		
		//=======================Instantiate Books==================================

		for(int i = 0; i < monsterGenusList.Count;i++){
			GameObject bookObj = Instantiate(bookPrefab) as GameObject;

			bookObj.transform.parent = centerOnChild.transform;
			bookObj.transform.localScale = Vector3.one;
			bookObj.name = (monsterGenusList[i]);
			
			BookReference bookReference = bookObj.GetComponent<BookReference>();

			bookReference.genusID = monsterGenusList[i];
			// The label shows the enum name of the integer that GetIntCompareData returns for this
			// genus ID.
			bookReference.genusNameLabelCorner.text = ((MonsterGenus) MonsterParameterLocalData.Instance.GetIntCompareData(true, monsterGenusList[i])).ToString();
			bookReference.genusNameLabelFront.text = bookReference.genusNameLabelCorner.text;
			bookReference.genusSprite.spriteName = monsterGenusList[i];
			bookReference.genusSprite.MakePixelPerfect();
		}
		
		
		centerOnChild.GetComponent<UIGrid>().Reposition();

		// With eight genus entries this shows "8 Books".
		overallCollectionBookCount.text = centerOnChild.transform.childCount +" Books";

		NGUITools.SetActiveSelf(overallCollectionLabelParent,true);

		// Neither coroutine is stopped here; the touch loop runs for as long as this component
		// does.
		StartCoroutine(BookCameraOnOff(true));
		StartCoroutine(CheckTouchToChangeBookPage());
	}

	/// <summary>
	/// Turning on waits 0.3 s, enables the book camera and puts the training layer back at the
	/// origin; turning off does both at once and moves the layer 1000 units up.
	/// </summary>
	public IEnumerator BookCameraOnOff(bool isOn){

		if(isOn){
			yield return new WaitForSeconds(0.3F);

			bookCamera.SetActive(true);
			uitrainingLayerObj.transform.localPosition = Vector3.zero;
		}
		else{
			bookCamera.SetActive(false);
			uitrainingLayerObj.transform.localPosition = new Vector3(0F,1000F,0F);
		}

	}


	/// <summary>
	/// Opening: finds the centered book's genus index, tweens its model toward the camera, plays
	/// the Open clip forward and shows page 1. Closing: reverses the tweens and the clip, clears
	/// the slots and restores the shelf labels.
	/// </summary>
	public IEnumerator animateClickOpenBook(bool isOpen)
	{


		if(isOpen){
			isOpenBook = true;


			BookReference bookReference = centerOnChild.centeredObject.GetComponent<BookReference>();

			// If no genus ID matches, currentBookIndex keeps its previous value.
			for(int i = 0; i < monsterGenusList.Count;i++){
				if(monsterGenusList[i] == bookReference.genusID){
					currentBookIndex = i;
					break;
				}
			}


			// Child 0 is the book model; opening adds (0, 30, −1080) over 0.3 s and closing
			// subtracts the same offset, so a full open and close pair cancel out.
			Vector3 tempVec3 = centerOnChild.centeredObject.transform.GetChild(0).localPosition;
			tempVec3 += new Vector3(0,30,-1080);

			TweenPosition.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, 0.3f, tempVec3); 

			Quaternion tempQuaternion = new Quaternion();
			tempQuaternion.eulerAngles = new Vector3(35, 180, 270);

			TweenRotation.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, 0.3f, tempQuaternion); 

			// The shelf scroll view is disabled while a book is open and enabled again on close.
			centerOnChild.transform.parent.GetComponent<UIScrollView>().enabled = false;

			Animation anim = bookReference.bookOpenAnimation;
			// Opening plays Open forward from time 0; closing sets speed −1 and starts at the
			// clip's length, so the same clip runs backwards.
			anim["Open"].speed = 1.0F;
			anim["Open"].time = 0;
			anim.Play("Open");

			// This wait matches the 0.3 s tweens before the labels swap.
			yield return new WaitForSeconds(0.3F);

			NGUITools.SetActiveSelf(overallCollectionLabelParent,false);
			NGUITools.SetActiveSelf(bookPageParent,true);

			// ShowMonsterPrefab(1) also moves this marker, so this line only places it before the
			// coroutine's first step.
			pageCurrentSlotSprite.position = pageLabelTransform[0].position;

			StartCoroutine(ShowMonsterPrefab(1));

		}
		else{
			isOpenBook = false;

			Vector3 tempVec3 = centerOnChild.centeredObject.transform.GetChild(0).localPosition;
			tempVec3 -= new Vector3(0,30,-1080);
			
			TweenPosition.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, 0.3f, tempVec3); 
			
			Quaternion tempQuaternion = new Quaternion();
			tempQuaternion.eulerAngles = new Vector3(90, 180, 0);
			
			TweenRotation.Begin(centerOnChild.centeredObject.transform.GetChild(0).gameObject, 0.3f, tempQuaternion); 

			
			centerOnChild.transform.parent.GetComponent<UIScrollView>().enabled = true;
			
		
			Animation anim = centerOnChild.centeredObject.GetComponent<BookReference>().bookOpenAnimation;
			anim["Open"].speed = -1.0F;
			anim["Open"].time = anim["Open"].length;
			anim.Play("Open");


			// Closing removes every slot model and blanks every particle sprite, the same clearing
			// ShowMonsterPrefab does.
			for(int i = 0; i < monsterShowPositionParent.Length;i++){
				for(int j = 0; j < monsterShowPositionParent[i].childCount; j ++ ){
					Destroy(monsterShowPositionParent[i].GetChild(j).gameObject);
				}
				monsterParticlePosition[i].spriteName = string.Empty;
			}


			
			yield return new WaitForSeconds(0.3F);

			NGUITools.SetActiveSelf(overallCollectionLabelParent,true);
			NGUITools.SetActiveSelf(bookPageParent,false);

		}
	}

	/// <summary>
	/// Records the page at once so a later call replaces this one, clears the slots, waits one
	/// second, then builds twelve species models. The species list needs at least pageIndex × 12
	/// entries; page 15 reads indices 168 to 179.
	/// </summary>
	public IEnumerator ShowMonsterPrefab(int pageIndex)
	{
		currentPageIndex = pageIndex;

		pageCurrentSlotSprite.position = pageLabelTransform[pageIndex - 1].position;


		for(int i = 0; i < monsterShowPositionParent.Length;i++){
			for(int j = 0; j < monsterShowPositionParent[i].childCount; j ++ ){
				Destroy(monsterShowPositionParent[i].GetChild(j).gameObject);
			}
			monsterParticlePosition[i].spriteName = string.Empty;
		}

		// If the player flips to page 2 and then to page 3 within a second, the page-2 coroutine
		// finds currentPageIndex at 3 and builds nothing; closing the book also stops the fill.
		yield return new WaitForSeconds(1F);


		if(isOpenBook && currentPageIndex == pageIndex){

			for(int i = 0; i < 12; i++){
				
				MonsterGenus genusTemp = (MonsterGenus) MonsterParameterLocalData.Instance.GetIntCompareData(true, monsterGenusList[currentBookIndex]);
				
				MonsterAttribute monAttribute = MonsterParameterLocalData.Instance.GetLocalData(true,monsterGenusList[currentBookIndex]);
				
				//starter genus prefab has 3 level, choose at index2
				GameObject tempObj = Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData( genusTemp.ToString()).prefab[2]) as GameObject;


				// For page 2, slot 5 this reads species entry (2 − 1) × 12 + 5 = 17.
				int monsterSpeciesInt = MonsterParameterLocalData.Instance.GetIntCompareData(false, monsterSpeciesList[(pageIndex-1) *12 + i]);
				MonsterSpecies monsterSpeciesEnum = (MonsterSpecies) monsterSpeciesInt;
				MonsterAttribute monsterSpeciesAttribute = MonsterParameterLocalData.Instance.GetLocalData(false,monsterSpeciesInt);
				
				// Shadow renderers only lose the ShadowUpdate on their parent. All other renderers
				// get the species skin and outline textures, a brightness-adjusted colour and an
				// outline.
				foreach(Renderer childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>()){
					if(childRenderer.name.Contains("shadow_prefab")){
						Destroy(childRenderer.transform.parent.GetComponent<ShadowUpdate>());

					}
					else{

						childRenderer.material.SetTexture("_ToonShade", monsterSpeciesAttribute.outlineTexture);
						childRenderer.material.SetTexture("_MainTex", monsterSpeciesAttribute.skinTexture);
						
						Color baseColorFloat = new Color();
						//should use alpha
						if(childRenderer.material.HasProperty("_Color")){
							
							
							baseColorFloat = childRenderer.material.GetColor("_Color");

							baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);

							//gelata fervidus spiritus fumus electrica ion neon plasma  < alpha / 2

							if(monsterSpeciesEnum == MonsterSpecies.Gelata ||
							   monsterSpeciesEnum == MonsterSpecies.Fervidus ||
							   monsterSpeciesEnum == MonsterSpecies.Fumus ||
							   monsterSpeciesEnum == MonsterSpecies.Spiritus ||
							   monsterSpeciesEnum == MonsterSpecies.Electrica ||
							   monsterSpeciesEnum == MonsterSpecies.Ion ||
							   monsterSpeciesEnum == MonsterSpecies.Neon ||
							   monsterSpeciesEnum == MonsterSpecies.Plasma){
								
								
								// After the brightness adjustment, an alpha of 0.8 becomes 0.4.
								baseColorFloat.a = baseColorFloat.a / 2;
							}
							
							//litrari = 0.3f
							if(monsterSpeciesEnum == MonsterSpecies.Literati){
								baseColorFloat.a = 0.3f;
							}
							
							childRenderer.material.SetColor("_Color", baseColorFloat);
							
						}

						if(childRenderer.material.HasProperty("_OutlineColor")){

							baseColorFloat = monsterSpeciesAttribute.outlineColor;
							
							baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);

							//electrica ion neon plasma  < alpha / 2
							
							if(monsterSpeciesEnum == MonsterSpecies.Electrica ||
							   monsterSpeciesEnum == MonsterSpecies.Ion ||
							   monsterSpeciesEnum == MonsterSpecies.Neon ||
							   monsterSpeciesEnum == MonsterSpecies.Plasma){
								
								baseColorFloat.a = baseColorFloat.a / 2;
								
							}

							
							childRenderer.material.SetColor("_OutlineColor", baseColorFloat);

							// The page copies use an outline width of 0.0035, so Literati gets
							// 0.007; the zoom view uses 0.015.
							childRenderer.material.SetFloat("_Outline",0.0035F);

							//if Literati double outline
							if(monsterSpeciesEnum == MonsterSpecies.Literati){
								if(childRenderer.material.HasProperty("_Outline")){
									childRenderer.material.SetFloat("_Outline",childRenderer.material.GetFloat("_Outline") * 2F);
								}
							}
						}

					}
				}

				// Layer 9 matches the 1 << 9 raycast mask in CheckTouchToChangeBookPage, which is
				// how a tap on the page finds this model.
				NGUITools.SetLayer(tempObj,9);//MonsterBook
				
				Destroy(tempObj.GetComponent<Monster>());
				Destroy(tempObj.GetComponent<NavMeshAgent>());
				// The slot number stored here is read back when the model is tapped, to find the
				// species index.
				tempObj.AddComponent<MonsterFromBookButtonClick>().arrayNumber = i;


				tempObj.transform.parent = monsterShowPositionParent[i];
				
				tempObj.transform.localScale = Vector3.one * monAttribute.monsterRatio;
				
				tempObj.transform.localEulerAngles = monAttribute.eulerAngleShow;
				Vector3 tempVec3 = Vector3.zero;
				// Negated CamAim x and z and negated BodyAttack y, all scaled, give the offset.
				// With CamAim at (1, 2, 3) and ratio 0.5, x = −0.5 and z = −1.5; without these
				// children the offset stays zero.
				for(int j = 0; j < tempObj.transform.childCount; j++){
					if(tempObj.transform.GetChild(j).name.Contains("CamAim")){
						tempVec3.x = -tempObj.transform.GetChild(j).localPosition.x * monAttribute.monsterRatio;
						tempVec3.z = -tempObj.transform.GetChild(j).localPosition.z * monAttribute.monsterRatio;
					}
					
					if(tempObj.transform.GetChild(j).name.Contains("BodyAttack")){
						tempVec3.y = -tempObj.transform.GetChild(j).localPosition.y * monAttribute.monsterRatio;
					}
				}
				tempObj.transform.localPosition = tempVec3;

				// The sprite name is "Particle_" followed by the species enum name.
				monsterParticlePosition[i].spriteName = "Particle_"+monsterSpeciesEnum;

				monsterParticlePosition[i].MakePixelPerfect();

				// The idle-pose coroutine runs on this manager, not on the model.
				StartCoroutine(tempObj.GetComponent<CustomAnimation>().SetStartPose(ClipName.Idle));
			

			}
		}
	}

	/// <summary>
	/// Polls touch once per frame for as long as the component runs. While the book is open and the
	/// zoom panel is hidden, a touch that begins on a layer-9 model opens the zoom view for that
	/// slot. The loop then waits for the touch to end and turns the page on the touch's first Moved
	/// frame: x delta below −5 pixels turns forward (up to page 15), above 5 turns back (down to
	/// page 1).
	/// </summary>
	IEnumerator CheckTouchToChangeBookPage()
	{

		while(true){

			//check touch to use to change book page
			if(isOpenBook){

				if(!afterClickMonsterPanel.activeSelf){

					if(CustomTouchHandle.IsTouchScreen){
						
						if(CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began){

							ray = bookCamera.GetComponent<Camera>().ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
							RaycastHit hit;
							if(Physics.Raycast(ray, out hit, 1000f, 1 << 9)){
								afterClickMonsterAnimation(hit.collider.GetComponent<MonsterFromBookButtonClick>().arrayNumber);
							}

							bool isAreadyChange = false;

							while(true){
								
								//check move left , flip positive page
								if(!isAreadyChange){
									if(CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved){
										
										Vector2 deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
										
										
										if(deltaPos.x < -5){
											if(currentPageIndex < 15){

												BookReference bookReference = centerOnChild.centeredObject.GetComponent<BookReference>();
												
												Animation anim = bookReference.bookOpenAnimation;
												anim["ChangePage"].speed = 1.0F;
												anim["ChangePage"].time = 0;
												anim.Play("ChangePage");
					
												StartCoroutine(ShowMonsterPrefab(currentPageIndex+1));
												
											}
											
											
										}
										//check move  right , flip negative page
										
										if(deltaPos.x > 5){
											if(currentPageIndex > 1){

												BookReference bookReference = centerOnChild.centeredObject.GetComponent<BookReference>();
												
												Animation anim = bookReference.bookOpenAnimation;
												anim["ChangePage"].speed = -1.0F;
												anim["ChangePage"].time = anim["ChangePage"].length;
												anim.Play("ChangePage");

												StartCoroutine(ShowMonsterPrefab(currentPageIndex-1));
												
											}
											
										}
										
										// This is set after the first Moved frame even when its
										// delta is within ±5, so one touch flips at most one page
										// and a slow start to the swipe flips none.
										isAreadyChange = true;
									}
									
								}
								
								
								if(CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended){
									break;
								}
								yield return null;
							}
							
						}
					}



				}
			}



			//zoom to see
			if(afterClickMonsterPanel.activeSelf){
				if(CustomTouchHandle.IsTouchScreen){
					if(CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began){

						Transform monTransform = afterClickMonsterParent.GetChild(0);

						ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
				
						bool isHitMonster = false;
						RaycastHit hit;
						if(Physics.Raycast(ray, out hit, 1000f, 1 << 12)){
							isHitMonster = true;
						}

						while(true){
							if(CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved){
								Vector2 deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
								// Only drags that are more horizontal than vertical rotate the
								// model; a delta of (10, 20) is ignored.
								if(Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y)) {
									monTransform.Rotate(Vector3.down, deltaPos.x * ROTATE_WEIGHT);
								}
								
							}

							if(CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended){

								ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
								
								if(Physics.Raycast(ray, out hit, 1000f, 1 << 12) && isHitMonster){

									CustomAnimation cAnim = monTransform.GetComponent<CustomAnimation>();

									if(cAnim.currentPlayingAnimationName == ClipName.Idle){
										if(Random.value > 0.5f) {
											cAnim.CrossFade(ClipName.Waiting1);
										}
										else {
											cAnim.CrossFade(ClipName.Waiting2);
										}
									}
								}
								
								break;
							}
							
							yield return null;
						}
						
					}
				}
			}
			
			
			yield return null;
		}

	}

	/// <summary>
	/// Shows the zoom panel for slot clickedArrayNumber of the current page, replacing any earlier
	/// model with a new one from the same genus prefab. It differs from the page copies: the whole
	/// shadow object is destroyed, the outline is 0.015, particles come from HelperClass, idle
	/// playback is added and it is placed by CamAim alone.
	/// </summary>
	public void afterClickMonsterAnimation(int clickedArrayNumber){


		NGUITools.SetActiveSelf(bookPageParent,false);
		NGUITools.SetActiveSelf(afterClickMonsterPanel,true);

		NGUITools.SetActiveSelf(monsterGenusSpeciesLabelParent,true);
		
		for(int i = afterClickMonsterParent.childCount - 1; i >= 0 ; i --) {
			Destroy(afterClickMonsterParent.GetChild(i).gameObject);
		}



		MonsterGenus genusTemp = (MonsterGenus) MonsterParameterLocalData.Instance.GetIntCompareData(true, monsterGenusList[currentBookIndex]);

		monsterGenusLabel.text = genusTemp.ToString();

		MonsterSpecies monsterSpeciesEnum = (MonsterSpecies) MonsterParameterLocalData.Instance.GetIntCompareData(false,monsterSpeciesList[(currentPageIndex - 1) * 12 + clickedArrayNumber]);

		// This overwrites the earlier assignment: the genus enum name, a space, then the species
		// name in lower case.
		monsterGenusLabel.text = genusTemp.ToString() + " "+monsterSpeciesEnum.ToString().ToLower();

		// The rarity sprite name is "Icon " followed by the text of GetMonsterRarity's result.
		monsterRarityLabel.spriteName = ("Icon "+HelperClass.GetMonsterRarity( genusTemp , monsterSpeciesEnum ));

		monsterRarityLabel.MakePixelPerfect();



		MonsterAttribute monAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, monsterGenusList[currentBookIndex]);

		//starter genus prefab has 3 level, choose at index2
		GameObject tempObj = Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData( genusTemp.ToString()).prefab[2]) as GameObject;
		
		int monsterSpeciesInt = MonsterParameterLocalData.Instance.GetIntCompareData(false, monsterSpeciesList[(currentPageIndex - 1) * 12 + clickedArrayNumber]);
		
		monsterSpeciesEnum = (MonsterSpecies) monsterSpeciesInt;

		MonsterAttribute monsterSpeciesAttribute = MonsterParameterLocalData.Instance.GetLocalData(false,monsterSpeciesInt);
		
		foreach(Renderer childRenderer in tempObj.transform.GetComponentsInChildren<Renderer>()){
			if(childRenderer.name.Contains("shadow_prefab")){
				Destroy(childRenderer.transform.parent.GetComponent<ShadowUpdate>().gameObject);
				
			}
			else{


				
				childRenderer.material.SetTexture("_ToonShade", monsterSpeciesAttribute.outlineTexture);
				childRenderer.material.SetTexture("_MainTex", monsterSpeciesAttribute.skinTexture);
				
				Color baseColorFloat = new Color();
				//should use alpha
				if(childRenderer.material.HasProperty("_Color")){
					baseColorFloat = childRenderer.material.GetColor("_Color");
					
					baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);

					//gelata fervidus spiritus fumus electrica ion neon plasma  < alpha / 2
					
					if(monsterSpeciesEnum == MonsterSpecies.Gelata ||
					   monsterSpeciesEnum == MonsterSpecies.Fervidus ||
					   monsterSpeciesEnum == MonsterSpecies.Fumus ||
					   monsterSpeciesEnum == MonsterSpecies.Spiritus ||
					   monsterSpeciesEnum == MonsterSpecies.Electrica ||
					   monsterSpeciesEnum == MonsterSpecies.Ion ||
					   monsterSpeciesEnum == MonsterSpecies.Neon ||
					   monsterSpeciesEnum == MonsterSpecies.Plasma){
						
						
						baseColorFloat.a = baseColorFloat.a / 2;
					}
					
					//litrari = 0.3f
					if(monsterSpeciesEnum == MonsterSpecies.Literati){
						baseColorFloat.a = 0.3f;
					}
					
					childRenderer.material.SetColor("_Color", baseColorFloat);
					
				}
				
				if(childRenderer.material.HasProperty("_OutlineColor")){
					
					baseColorFloat = monsterSpeciesAttribute.outlineColor;


					baseColorFloat = HelperClass.AdjustColorBrightness(baseColorFloat);
					
					//electrica ion neon plasma  < alpha / 2
					
					if(monsterSpeciesEnum == MonsterSpecies.Electrica ||
					   monsterSpeciesEnum == MonsterSpecies.Ion ||
					   monsterSpeciesEnum == MonsterSpecies.Neon ||
					   monsterSpeciesEnum == MonsterSpecies.Plasma){
						
						baseColorFloat.a = baseColorFloat.a / 2;
						
					}
					

					childRenderer.material.SetColor("_OutlineColor", baseColorFloat);

					childRenderer.material.SetFloat("_Outline",0.015f);

					//if Literati double outline
					if(monsterSpeciesEnum == MonsterSpecies.Literati){
						if(childRenderer.material.HasProperty("_Outline")){
							childRenderer.material.SetFloat("_Outline",childRenderer.material.GetFloat("_Outline") * 2F);
						}
					}
					
				}
				
			}
		}
		
		// Layer 12 matches the 1 << 12 raycast mask the zoom branch of the touch loop tests.
		NGUITools.SetLayer(tempObj,12);//CharSelection
		
		Destroy(tempObj.GetComponent<Monster>());
		Destroy(tempObj.GetComponent<NavMeshAgent>());
		tempObj.transform.parent = afterClickMonsterParent;
		
		tempObj.transform.localScale = Vector3.one * monAttribute.monsterRatio;
		
		tempObj.transform.localEulerAngles = monAttribute.eulerAngleShow;
		Vector3 tempVec3 = Vector3.zero;
		for(int j = 0; j < tempObj.transform.childCount; j++){
			if(tempObj.transform.GetChild(j).name.Contains("CamAim")){
				// Unlike the page copies, the full negated CamAim vector, y included, sets the
				// offset, and only the first CamAim child counts.
				tempVec3 = -tempObj.transform.GetChild(j).localPosition * monAttribute.monsterRatio;
				break;
			}
		}
		tempObj.transform.localPosition = tempVec3;


		HelperClass.AssignMonsterParticle(tempObj.gameObject, monsterSpeciesEnum );


		tempObj.AddComponent<PlayIdleAnimWhenIdle>();


		// Each of the eight stats is the genus value times the species value; genus speed 2 with
		// species speed 1.5 gives 3.
		drawPolygonStat.SetupNodePosition(monAttribute.speed * monsterSpeciesAttribute.speed,
		                                  monAttribute.evasion * monsterSpeciesAttribute.evasion,
		                                  monAttribute.immunity * monsterSpeciesAttribute.immunity,
		                                  monAttribute.defense * monsterSpeciesAttribute.defense,
		                                  monAttribute.strenght * monsterSpeciesAttribute.strenght,
		                                  monAttribute.magic * monsterSpeciesAttribute.magic,
		                                  monAttribute.accuracy * monsterSpeciesAttribute.accuracy,
		                                  monAttribute.skill * monsterSpeciesAttribute.skill);

	}


}
