/*
 * Lets the player drag an egg onto the lamp or into the trash bin. Other code sets eggObjInLamp,
 * eggInTrayButtonClick and the two animations, and both egg fields must be set before press or
 * drag do anything. Pressing picks the egg up, dragging moves it with the pointer, and releasing
 * calls Drop. Drop raycasts from the egg to find what lies under it. On the lamp the egg is parked
 * there; on the bin the remove confirm opens; anywhere else the egg tweens back and the shared
 * fields are cleared.
 */
using UnityEngine;

public class LampButtonClick : MonoBehaviour
{
		/// <summary>
		/// Set to the latest instance in Awake so other code can reach it without a lookup.
		/// </summary>
		public static LampButtonClick Instance;
		void Awake () {
				Instance = this;
		}
		public GameObject eggObjInLamp {
				get;
				set;
		}

		public EggInTrayButtonClick eggInTrayButtonClick {
				get;
				set;
		}

		public Animation idleRotateAnimation {
				get;
				set;
		}

		public Animation catchAnimation {
				get;
				set;
		}

		void OnDrag (Vector2 delta) {
				if (eggObjInLamp != null && eggInTrayButtonClick != null) {
						Vector3 tempLocal = eggObjInLamp.transform.localPosition;
						// Pins z at -100, then adds the pointer delta scaled by UIRoot's pixel
						// size adjustment to turn screen pixels into UI units.
						tempLocal.z = -100f;
						eggObjInLamp.transform.localPosition = tempLocal;
						eggObjInLamp.transform.localPosition += (Vector3)delta * UIRoot.GetPixelSizeAdjustment(base.gameObject);
				}
		}

		void OnPress (bool isPressed) {
				//Select egg
				if (isPressed && eggObjInLamp != null && eggInTrayButtonClick != null) {
						EggTrayManager.Instance.eggInLamp.SetActive (false);
						NGUITools.SetActiveSelf (EggTrayManager.Instance.bubbleInfomationPanel, true);

						if (Application.loadedLevelName.Contains ("Start")) {
								NGUITools.SetActiveSelf (EggTrayManager.Instance.bubbleInfomationHidePanel, false);
						}
					
						// Swaps the idle rotation for the catch animation while the egg is held;
						// release reverses this and zeroes the egg's rotation.
						idleRotateAnimation.enabled = false;
						catchAnimation.enabled = true;
						EggTrayManager.Instance.trashObj.GetComponent<Animation> ().Play ("Bin_Pop_Up");

				}
				//Deselect egg
				if (!isPressed && eggObjInLamp != null && eggInTrayButtonClick != null) {
						NGUITools.SetActiveSelf (EggTrayManager.Instance.bubbleInfomationPanel, false);
						idleRotateAnimation.enabled = true;
						eggObjInLamp.transform.localEulerAngles = Vector3.zero;
						catchAnimation.enabled = false;
						Drop ();
				}
		}
	
		void Drop ()
		{
				Collider targetCollider = null;
				RaycastHit hit;
				// Casts 100 units both forward and back from the egg; if both rays hit, the
				// backward hit wins because it is assigned last.
				if (Physics.Raycast (eggObjInLamp.transform.position, Vector3.forward, out hit, 100f)) {
						targetCollider = hit.collider;
				}
				if (Physics.Raycast (eggObjInLamp.transform.position, Vector3.back, out hit, 100f)) {
						targetCollider = hit.collider;
				}

				if (targetCollider != null && targetCollider.gameObject == EggTrayManager.Instance.lampObj) {
						EggTrayManager.Instance.eggInLamp.SetActive (true);
						eggObjInLamp.transform.position = EggTrayManager.Instance.eggInLamp.transform.position;
					
						Vector3 tempLocal = eggObjInLamp.transform.localPosition;
						tempLocal.z = -100f;
						eggObjInLamp.transform.localPosition = tempLocal;
					
						EggTrayManager.Instance.trashObj.GetComponent<Animation> ().Play ("Bin_Pop_Down");
							

				} else if (targetCollider != null && targetCollider.gameObject == EggTrayManager.Instance.trashObj) {
						NGUITools.SetActiveSelf (EggTrayManager.Instance.removeEggConfirmPanel, true);
						// Turns the page slot into a global index at twelve eggs per page: page 2,
						// slot 3 gives (2 - 1) * 12 + 3 = 15.
						EggTrayManager.Instance.trashEggIndex = (EggTrayManager.Instance.currentPage - 1) * 12 + EggTrayManager.Instance.hatchButtonClick.eggIndex;
						eggObjInLamp.transform.position = EggTrayManager.Instance.trashObj.transform.position;
					
						Vector3 tempLocal = eggObjInLamp.transform.localPosition;
						tempLocal += new Vector3 (-500f, -500f, -100f);
						eggObjInLamp.transform.localPosition = tempLocal;
				} else {
						//Reset Egg Position
						
						EggTrayManager.Instance.hatchButtonClick.eggIndex = -1;

						TweenPosition tp = TweenPosition.Begin (eggObjInLamp, 0.2f, new Vector3 (0, 0, -50));
						tp.method = UITweener.Method.EaseInOut;

						EggTrayManager.Instance.trashObj.GetComponent<Animation> ().Play ("Bin_Pop_Down");
						// With these fields cleared, OnDrag and OnPress do nothing until another
						// egg is assigned.
						eggObjInLamp = null;
						eggInTrayButtonClick = null;
						catchAnimation = null;
						idleRotateAnimation = null;
						if (Application.loadedLevelName.Contains ("Start")) {
								NGUITools.SetActiveSelf (EggTrayManager.Instance.bubbleInfomationHidePanel, true);
						}
				}

		}
}
