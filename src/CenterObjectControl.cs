/*
 * Keeps this object centred between the two fighters and pushes a child object back along z as
 * they separate. Start caches the transform and starts UpdatePosition, which waits one frame
 * before reading BattleManager positions. The height comes from the two camera aims once and is
 * then kept. The background camera is reparented under this object, and FixBgCamera holds its
 * world position for a few frames. After that the loop runs each frame until the battle ends.
 */
using UnityEngine;
using System.Collections;

public class CenterObjectControl : MonoBehaviour {

	public float yPosition;
	public GameObject centerObj;

	public Transform bgCamera;

	private Transform _mytransform;

	// Use this for initialization
	void Start () {
		_mytransform = transform;

		StartCoroutine(UpdatePosition());
	}
	
	private IEnumerator UpdatePosition () {
		yield return null;
		// Average height of the two camera aims, read once; later frames only move x.
		yPosition = (BattleManager.Instance.obj1CameraAim.position.y + BattleManager.Instance.obj2CameraAim.position.y)/2f;

		// fix parent bgcamera
		bgCamera.parent = transform;
		// Reparenting may move the camera for a moment, so its old world position is reapplied
		// over the next frames.
		StartCoroutine(FixBgCamera(bgCamera.position));

        while(true) {
			if (BattleManager.Instance.isEndBattle)
				break;

        	// In battle mode 2 the position is only updated once both sides are ready.
        	if(PlayerLocalData.Instance.battleMode != 2 || (PlayerLocalData.Instance.battleMode == 2 && BattleManager.Instance.isMultiplayerPlayerReady && BattleManager.Instance.isMultiplayerEnemyReady)){
	        	// Update center Position
	        	float distancePlayer = BattleManager.Instance.CalculateDistance();
	        	Vector3 centerPosition = BattleManager.Instance.obj1Transform.position;
	        	centerPosition.x += distancePlayer/2f;
	        	centerPosition.y = yPosition;
	        	_mytransform.position = centerPosition;

	        	// Update Background Position
	        	distancePlayer -= 1f;
	        	if (distancePlayer < 0)
					distancePlayer = 0;

	        	centerPosition = centerObj.transform.localPosition;
	        	// Example: a distance of 13 gives 12 after the offset, so z = -3.5 - 12*6.5/12 =
	        	// -10.
	        	centerPosition.z = -3.5f - (distancePlayer*6.5f/12f);
	        	centerObj.transform.localPosition = centerPosition;
        	}

			yield return null;
		}
	}

	IEnumerator FixBgCamera (Vector3 pos) {
		// Re-pins the position on five frames in a row, then stops.
		int count = 5;
		while (count > 0) {
			bgCamera.position = pos;
			count--;
			yield return null;
		}
	}
}
