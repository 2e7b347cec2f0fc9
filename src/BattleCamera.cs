using UnityEngine;

/// <summary>
/// On the battle scene's main camera. While enabled (from the countdown until the battle ends) and
/// while the rig's RefObject is enabled, the camera glides to the RefObject and faces as it does,
/// so both fighters stay in view as they move.
/// </summary>
public class BattleCamera : MonoBehaviour {

	public float followSpeed = 5f;

	private Transform _myTransform;

	void Awake () {
		_myTransform = transform;
	}

	void LateUpdate () {
		RefObject refObject = BattleManager.Instance.refObject;
		if (refObject == null || !refObject.enabled) {
			return;
		}
		_myTransform.position = Vector3.Lerp(_myTransform.position, refObject.transform.position, followSpeed * Time.deltaTime);
		_myTransform.rotation = refObject.transform.rotation;
	}
}
