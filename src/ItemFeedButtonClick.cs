/*
 * Handles the OK and cancel buttons of the item panel's confirm dialog, and both hide the dialog.
 * On OK, if the food grid is showing, the centered food is fed to the target monster, provided its
 * satiety plus the food's stays at or below 1000. Otherwise the centered food or item is used,
 * unless a chain of checks finds it would have no effect, in which case a warning is shown. Scenes
 * whose name contains "Start" feed through FarmStartManager and the tutorial feed call.
 */
using UnityEngine;

public class ItemFeedButtonClick : MonoBehaviour
{

		/// <summary>
		/// True on the OK button; false on the cancel button, which only closes the dialog.
		/// </summary>
		public bool isOKButton;

		void OnClick () {
				if (isOKButton) {
						NGUITools.SetActiveSelf (AnimateItemPanel.Instance.confirmPanel, false);
						if (AnimateItemPanel.Instance.foodGridParent.parent.gameObject.activeSelf) {
								if (Application.loadedLevelName.Contains ("Start")) {
										// Example: a monster at satiety 900 can take food worth
										// 100 (900 + 100 = 1000) but not food worth 101.
										if (FarmStartManager.Instance.targetMonster.satieties + ItemLocalData.Instance.GetLocalData (AnimateItemPanel.Instance.itemButtonReference.itemID).satiety <= 1000) {
												PlayerLocalData.Instance.FeedMonsterTutorial (AnimateItemPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference> ().itemID, FarmStartManager.Instance.targetCameraMonster);
										} else {
												FarmStartManager.Instance.showWarningUI (FarmStartManager.Instance.targetMonster.monsterName + " is not so hungry. Please wait until its satiety goes lower.");
										}
								} else {
										if (FarmManager.Instance.targetMonster.satieties + ItemLocalData.Instance.GetLocalData (AnimateItemPanel.Instance.itemButtonReference.itemID).satiety <= 1000) {
												PlayerLocalData.Instance.FeedMonster (AnimateItemPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference> ().itemID, FarmManager.Instance.targetCameraMonster);
										} else {
												FarmManager.Instance.showWarningUI (FarmManager.Instance.targetMonster.monsterName + " is not so hungry. Please wait until its satiety goes lower.");
										}
								}
						}
						//Use Item
						else {
								ItemData targetItemData = null;
										// Whichever grid's parent is active decides whether the ID
										// comes from the food list or the item list.
										if (AnimateItemPanel.Instance.centerOnChildFood.transform.parent.gameObject.activeSelf) {
												targetItemData = ItemLocalData.Instance.GetLocalData (AnimateItemPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										}
										else {
												targetItemData = ItemLocalData.Instance.GetLocalData (AnimateItemPanel.Instance.centerOnChildItem.centeredObject.GetComponent<ItemButtonReference> ().itemID);
										}
								
								Monster targetMonster = FarmManager.Instance.targetMonster;

								// Checks run in order, and only the first match warns; an item
								// passing all of them falls through to UseItem. Health and stamina
								// count as full at 1000.
								if (targetItemData.health > 0 && targetMonster.health >= 1000) {
										FarmManager.Instance.showWarningUI (targetMonster.monsterName + " is already healthy.");
								} else if (targetItemData.isPartTimeAndExtraUp  && PlayerLocalData.Instance.data.monster[FarmManager.Instance.targetCameraMonster].isTrainPartTimeActive) {
									
									// A part-time or extra boost item opens a further confirm
									// panel while the monster's part-time training is active.
									AnimateItemPanel.Instance.showTrainingEffectComfirmPanel();
								} else if (targetItemData.isChangeAge && ((targetMonster.age >= 2)
														|| (targetMonster.isOverRideAge && targetMonster.ageOverRide == 2))) {
										FarmManager.Instance.showWarningUI (targetMonster.monsterName + " is already an adult.");
				
								}else if (targetItemData.isRandomLearnNewMove && checkMonsterHasAllSkill()) {
										FarmManager.Instance.showWarningUI (targetMonster.monsterName + " has nothing to learn now.");
								} else if (targetItemData.isRestoreStamina && targetMonster.stamina >= 1000) {
										FarmManager.Instance.showWarningUI (targetMonster.monsterName + " is already energetic.");
								} else {
								if (AnimateItemPanel.Instance.centerOnChildFood.transform.parent.gameObject.activeSelf) {
												PlayerLocalData.Instance.UseItem (AnimateItemPanel.Instance.centerOnChildFood.centeredObject.GetComponent<ItemButtonReference> ().itemID, FarmManager.Instance.targetCameraMonster);
										}
										else {
												PlayerLocalData.Instance.UseItem (AnimateItemPanel.Instance.centerOnChildItem.centeredObject.GetComponent<ItemButtonReference> ().itemID, FarmManager.Instance.targetCameraMonster);
										}
								}
						}

				} else {
						NGUITools.SetActiveSelf (AnimateItemPanel.Instance.confirmPanel, false);
				}
		}
	/// <summary>
	/// Returns true only when every skillActive entry is true; an empty array also gives true, so
	/// the monster is reported as having nothing to learn.
	/// </summary>
	private  bool checkMonsterHasAllSkill(){
		bool hasAll=true;
		Monster target = FarmManager.Instance.targetMonster;
		for (int i=0;i<target.skillActive.Length;i++){
			if(!target.skillActive[i]){
				hasAll =false;
				break;
			}
		}
		return hasAll;
	}

}
