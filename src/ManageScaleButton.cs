/*
 * Highlights the centered entry of a scroll list and routes clicks on it to whichever farm panel
 * is open. Each frame the entry nearest the momentum-adjusted center grows and rises to y 0, while
 * the others shrink and drop to y -20. Clicking an off-center entry turns on the full-screen wall
 * and centers that entry. Clicking the centered entry checks the battle, item, training, shop,
 * theme and coin panels in turn, then validates and opens a confirm for each active one. In scenes
 * whose name contains "Start", only the item panel is handled.
 */
using UnityEngine;

public class ManageScaleButton : MonoBehaviour {
	UIScrollView mDrag;
	Transform _myTransform;
	UICenterOnChild centerOnChild;

	Transform _myChildTransform;
	GameObject centerObject;
	/// <summary>
	/// Centered scale versus resting scale; z stays 1, so only the flat UI size changes.
	/// </summary>
	static Vector3 BigScale= new Vector3(0.8f,0.8f,1f);
	static Vector3 NormalScale= new Vector3(0.6f,0.6f,1f);
	// Use this for initialization
	void Start () {
		_myTransform= transform;
		_myChildTransform = _myTransform.GetChild(0);
		centerOnChild = _myTransform.parent.GetComponent<UICenterOnChild>();
		mDrag = (_myTransform.parent.parent.GetComponent("UIScrollView")) as UIScrollView;
		centerOnChild.Recenter();
    }
	
	// Update is called once per frame
	void Update () {
		Vector3[] corners = mDrag.panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * .5f;
        // Takes a tenth of momentum times momentumAmount off the panel center, so while scrolling,
        // the entry about to settle counts as centered.
        Vector3 center2 = center - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);

        if (Vector3.SqrMagnitude(_myTransform.position - center2) < 0.08) {
            TweenScale.Begin(_myChildTransform.gameObject, 0.1f, BigScale);

            Vector3 vec = _myChildTransform.localPosition;

            // Only y changes, 0 when centered and -20 otherwise; x and z keep their current
            // values.
            vec.y = 0;

            TweenPosition.Begin(_myChildTransform.gameObject, 0.1f, vec);
        } else {
            TweenScale.Begin(_myChildTransform.gameObject, 0.1f, NormalScale);
            Vector3 vec = _myChildTransform.localPosition;
            vec.y = -20;
            TweenPosition.Begin(_myChildTransform.gameObject, 0.1f, vec);

        }
	}
	
	void OnClick()
    {
        if (centerOnChild.centeredObject == gameObject) {
			
						if (Application.loadedLevelName.Contains ("Start")) {
								// In tutorial scenes, the BuyMore entry and the other panels are
								// not checked.
								if (FarmReference.Instance.itemUI.activeSelf) {
										//use scroll item now.
										if (AnimateItemPanel.Instance.centerOnChildFood.transform.parent.gameObject.activeSelf) {
												AnimateItemPanel.Instance.showConfirmPanel (AnimateItemPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										} else {
												AnimateItemPanel.Instance.showConfirmPanel (AnimateItemPanel.Instance.centerOnChildItem.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										}

								}
						} else {
								// These are separate ifs, so every active panel among them reacts
								// to the same click.
								if (FarmReference.Instance.battleUI.activeSelf) {
										AnimateBattlePanel.Instance.showConfirmPanel (AnimateBattlePanel.Instance.centerOnChild.centeredObject.GetComponent<BattleButtonReference> ().battleMode);
								}
				
								if (FarmReference.Instance.itemUI.activeSelf) {
								
										// An entry whose GameObject name contains "BuyMore"
										// switches to the shop instead of opening a confirm.
										if (base.gameObject.name.Contains ("BuyMore")) {
												FarmManager.Instance.switchItemToShop ();
										}
										//use scroll item now.
										else if (AnimateItemPanel.Instance.centerOnChildFood.transform.parent.gameObject.activeSelf) {
												AnimateItemPanel.Instance.showConfirmPanel (AnimateItemPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										} else {
												AnimateItemPanel.Instance.showConfirmPanel (AnimateItemPanel.Instance.centerOnChildItem.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										}

								}
				
								if (FarmReference.Instance.trainingUI.activeSelf) {
										// Part-time training needs 100 stamina and extra training
										// 800: a monster at 500 can do part-time but gets the
										// warning for extra.
										int staminaMultiplier =100;
										
					                    if (AnimateTrainingPanel.Instance.extraGridParent.parent.gameObject.activeSelf) {
														staminaMultiplier = 800;
								                    }

                                        if (FarmManager.Instance.targetMonster.stamina <(staminaMultiplier))
									    {
                                            FarmManager.Instance.showWarningUI(FarmManager.Instance.targetMonster.monsterName + " doesn't have enough stamina left. Please wait until it recovers.");
                                        }
					                    else if (AnimateTrainingPanel.Instance.partTimeGridParent.parent.gameObject.activeSelf)
					                    {
					                        AnimateTrainingPanel.Instance.showConfirmPanel(true, AnimateTrainingPanel.Instance.centerOnChildPartTime.centeredObject.GetComponent<TrainingButtonReference>().trainingId);
					                    }
					                    else
					                    {
					                        AnimateTrainingPanel.Instance.showConfirmPanel(false, AnimateTrainingPanel.Instance.centerOnChildExtra.centeredObject.GetComponent<TrainingButtonReference>().trainingId);
					                    }
				
								}
				
								if (FarmReference.Instance.shopUI.activeSelf) {
										if (AnimateShopPanel.Instance.isBuying) {
												int targetIndex;
												if (AnimateShopPanel.Instance.isFood) {
														// Finds the owned stack whose targetID contains the
														// centered item's local data name; -1 means none is
														// owned, so the confirm opens at once.
														targetIndex = PlayerLocalData.Instance.data.inventoryData.food.FindIndex (delegate(StackStorage x) {
																return x.targetID.Contains (ItemLocalData.Instance.GetLocalData (AnimateShopPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference> ().itemID).itemLocalDataName);
														});
												} else {
														targetIndex = PlayerLocalData.Instance.data.inventoryData.item.FindIndex (delegate(StackStorage x) {
																return x.targetID.Contains (ItemLocalData.Instance.GetLocalData (AnimateShopPanel.Instance.centerOnChildItem.centeredObject.GetComponent<ItemButtonReference> ().itemID).itemLocalDataName);
														});
												}
												if (targetIndex == -1) {
														AnimateShopPanel.Instance.showConfirmPanel ();
												} else {
														if (AnimateShopPanel.Instance.isFood) {
																// A stack of 99 or more counts as full, so the
																// purchase is refused with a warning.
																if (PlayerLocalData.Instance.data.inventoryData.food [targetIndex].amount >= 99) {
																		FarmManager.Instance.showWarningUI ("Item is full.");
																} else {
																		AnimateShopPanel.Instance.showConfirmPanel ();
																}	
														} else {
																if (PlayerLocalData.Instance.data.inventoryData.item [targetIndex].amount >= 99) {
																		FarmManager.Instance.showWarningUI ("Item is full.");
																} else {
																		AnimateShopPanel.Instance.showConfirmPanel ();
																}
														}
												}
						
						
										} else {
												// When not in buying mode, the confirm opens without
												// checking stacks.
												AnimateShopPanel.Instance.showConfirmPanel ();
										}
								}
								if (FarmReference.Instance.themeUI.activeSelf) {
										AnimateThemePanel.Instance.showConfirmPanel (AnimateThemePanel.Instance.centerOnChild.centeredObject.GetComponent<ThemeButtonReference> ().themeID);
								}
								if (FarmReference.Instance.getCoinUI.activeSelf) {
										CashItemData targetCash = null;
										if (AnimateGetCoinPanel.Instance.centerOnChildGetGold.transform.parent.gameObject.activeSelf) {
												targetCash = CashItemLocalData.Instance.GetLocalData (AnimateGetCoinPanel.Instance.centerOnChildGetGold.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										} else {
												targetCash = CashItemLocalData.Instance.GetLocalData (AnimateGetCoinPanel.Instance.centerOnChildGetSilver.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										}
				
										// GetGold entries go straight to BuyCash with no confirm;
										// other cash items ask for confirmation through whichever
										// coin grid is active.
										if (targetCash.itemType == CashItemType.GetGold) {
												AnimateGetCoinPanel.Instance.BuyCash (targetCash);
										} else {
												if (AnimateGetCoinPanel.Instance.centerOnChildGetGold.transform.parent.gameObject.activeSelf) {
														AnimateGetCoinPanel.Instance.showConfirmPanel (AnimateGetCoinPanel.Instance.centerOnChildGetGold.centeredObject.GetComponent<ItemButtonReference> ().itemID);
												} else {
														AnimateGetCoinPanel.Instance.showConfirmPanel (AnimateGetCoinPanel.Instance.centerOnChildGetSilver.centeredObject.GetComponent<ItemButtonReference> ().itemID);
												}
								
										}
						
				
								}
						}




        } else {
                // Turns on the full-screen wall, then centers the list on this entry.
                FarmReference.Instance.allScreenWall.SetActive(true);
                centerOnChild.CenterOn(_myTransform);
        }

    }
}
