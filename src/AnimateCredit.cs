/*
 * Runs the credits screen. When it opens, it writes the version text, moves the other UI far
 * off-screen, and starts a coroutine that scrolls the text upward unless a touch is held. The
 * player can drag the text, and a spring pulls it back if it overshoots. The first time the scroll
 * reaches its end, a one-time achievement and theme are granted. Closing the screen puts the other
 * UI back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AnimateCredit : MonoBehaviour
{
	public List<Transform> otherParentUI;

	public Transform translateObj;

	public float translateSpd;

	public UILabel versionLabel;

	void OnEnable(){
		versionLabel.text = "MONSTER NURSERY "+OptionSetting.Instance.gameVersion + "\nCopyright 2013-2014 LORNELIX ENTERTAINMENT PCL.\nDeveloped by Fernhill Studio.\nAll Right Reserved.";
		for (int i=0; i<otherParentUI.Count; i++) {
			// Moves the other UI out of view by setting x to 5000 rather than deactivating it.
			// OnDisable sets these positions back to zero.
			otherParentUI[i].localPosition = new Vector3(5000,0,0);
		}
		translateObj.localPosition = Vector3.zero;
		StartCoroutine (AutoTranslateCredit ());
	}

	void OnDisable(){
		for (int i=0; i<otherParentUI.Count; i++) {
			otherParentUI[i].localPosition = Vector3.zero;
		}
	}

	void OnDrag(Vector2 delta){
		Vector3 tempPos = translateObj.transform.localPosition;
		// Scales the drag by the UI root's pixel adjustment, so the text follows the finger at any
		// screen resolution.
		tempPos.y += delta.y * UIRoot.GetPixelSizeAdjustment (this.gameObject);
		translateObj.transform.localPosition = tempPos;
	}

	/// <summary>
	/// Loops every frame while the object is enabled. Disabling the object stops the loop, and
	/// OnEnable starts it again from y = 0.
	/// </summary>
	IEnumerator AutoTranslateCredit(){
		while (true) {
			if(!CustomTouchHandle.IsTouchScreen){
				// Scrolls at translateSpd units per second until y reaches 2500.
				if (translateObj.localPosition.y < 2500) {
					Vector3 velocity = Vector3.up * translateSpd * Time.deltaTime;
					translateObj.Translate (velocity, Space.Self);
				}
			}

			if(!CustomTouchHandle.IsTouchScreen){
				// Dragging past 2600 springs the text back to 2500, with some slack before the
				// pull starts.
				if (translateObj.localPosition.y > 2600) {
					SpringPanel.Begin (translateObj.gameObject, new Vector3 (0, 2500, 0), 20f);
				}
			}

			// This check does not depend on touch, so reaching the end by dragging also counts.
			// The grant happens only while the achievement id is missing and theme 30 is not
			// owned. Both are added together, so it fires once.
			if (translateObj.localPosition.y >= 2500) {
				if(!PlayerLocalData.Instance.data.achievementData.Contains(21) && !PlayerLocalData.Instance.data.themeInvent.Contains(30)){
					PlayerLocalData.Instance.data.achievementData.Add(21);
					// Friend scenes show the pop-up through FriendFarmManager, and other scenes
					// use FarmManager.
					if(Application.loadedLevelName.Contains("Friend")){
						FriendFarmManager.Instance.StartCoroutine(FriendFarmManager.Instance.PopupAchievement("Fernhill", "Northgate Studio", 21));
					}else{
						FarmManager.Instance.StartCoroutine(FarmManager.Instance.PopupAchievement(21));
					}
					PlayerLocalData.Instance.getAchievement(21);
					
					PlayerLocalData.Instance.data.themeInvent.Add(30);
					
					AnimateAchievementPanel.Instance.isGotNewAchievement = true;
				}
			}

			yield return null;
		}
	}
}
