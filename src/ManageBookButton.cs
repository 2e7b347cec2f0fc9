/*
 * Animates one book in a centering scroll list and opens it on click. Each frame while no book is
 * open, the book nearest the momentum-adjusted panel center turns to face front and grows. The
 * other books turn aside at normal size. Clicking the centered book starts the manager's open
 * coroutine, and clicking any other book centers it first. Scenes whose name contains "BookApp"
 * use BookAppManager; all others use AnimateBookPanel.
 */
using UnityEngine;

public class ManageBookButton : MonoBehaviour
{
		UIScrollView mDrag;
		Transform _myTransform;
		UICenterOnChild centerOnChild;

		Transform _myChildTransform;

		Quaternion tempQuaternion;

		static Vector3 BigScale = new Vector3 (1.3f, 1.3f, 1.3f);
		static Vector3 NormalScale = new Vector3 (1f, 1f, 1f);

		void Start () {
				_myTransform = transform;
				// Expects the first child to be the book graphic, the parent to carry
				// UICenterOnChild and the grandparent the UIScrollView.
				_myChildTransform = _myTransform.GetChild (0);
				centerOnChild = _myTransform.parent.GetComponent<UICenterOnChild> ();
				mDrag = (_myTransform.parent.parent.GetComponent ("UIScrollView")) as UIScrollView;
				centerOnChild.Recenter ();
		}
	
		
		void Update () {
				if (Application.loadedLevelName.Contains ("BookApp")) {
						if (!BookAppManager.Instance.isOpenBook) {
								Vector3[] corners = mDrag.panel.worldCorners;
								Vector3 center = (corners [2] + corners [0]) * .5f;
								// Shifts the center against current momentum so the book the
								// scroll is heading toward lights up early. A squared distance
								// under 0.08, about 0.28 world units, counts as centered.
								Vector3 center2 = center - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
				
								if (Vector3.SqrMagnitude (_myTransform.position - center2) < 0.08) {
										tempQuaternion.eulerAngles = new Vector3 (90f, 180f, 0);
										TweenRotation.Begin (_myChildTransform.gameObject, 0.1f, tempQuaternion);
										TweenScale.Begin (_myChildTransform.gameObject, 0.1f, BigScale);
								} else {
										tempQuaternion.eulerAngles = new Vector3 (90f, 90f, 0);
										TweenRotation.Begin (_myChildTransform.gameObject, 0.1f, tempQuaternion);
										TweenScale.Begin (_myChildTransform.gameObject, 0.1f, NormalScale);
								}
						}
				} else {
						// Outside the book app, the highlight also pauses while the close
						// animation runs.
						if (!AnimateBookPanel.Instance.isOpenBook && !AnimateBookPanel.Instance.isCloseBook) {
								Vector3[] corners2 = mDrag.panel.worldCorners;
								Vector3 center3 = (corners2 [2] + corners2 [0]) * .5f;
								Vector3 center4 = center3 - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
				
								if (Vector3.SqrMagnitude (_myTransform.position - center4) < 0.08) {
										tempQuaternion.eulerAngles = new Vector3 (90f, 180f, 0);
										TweenRotation.Begin (_myChildTransform.gameObject, 0.1f, tempQuaternion);
										TweenScale.Begin (_myChildTransform.gameObject, 0.1f, BigScale);
								} else {
										tempQuaternion.eulerAngles = new Vector3 (90f, 90f, 0);
										TweenRotation.Begin (_myChildTransform.gameObject, 0.1f, tempQuaternion);
										TweenScale.Begin (_myChildTransform.gameObject, 0.1f, NormalScale);
								}
						}
				}
				
		}
	
		
		void OnClick () {
				if (Application.loadedLevelName.Contains ("BookApp")) {
						if (!BookAppManager.Instance.isOpenBook) {
								if (centerOnChild.centeredObject == gameObject) {
										// Returns the book to normal size before the open
										// coroutine starts.
										TweenScale.Begin (_myChildTransform.gameObject, 0.1f, NormalScale);
										StartCoroutine (BookAppManager.Instance.animateClickOpenBook (true));
								} else {
										centerOnChild.CenterOn (_myTransform);
								}
						}
				} else {
						if (!AnimateBookPanel.Instance.isOpenBook) {
								if (centerOnChild.centeredObject == gameObject) {
										TweenScale.Begin (_myChildTransform.gameObject, 0.1f, NormalScale);
										StartCoroutine (AnimateBookPanel.Instance.animateClickOpenBook (true));
								} else {
										centerOnChild.CenterOn (_myTransform);
								}
						}
				}




		}
}
