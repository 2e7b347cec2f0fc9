using UnityEngine;

/// <summary>
/// The battle camera's reference point: child 0 of the battle camera rig, whose root
/// CenterObjectControl keeps between the two fighters. From the countdown on (BattleManager enables
/// it) it faces the rig's centre, and BattleCamera takes its position and facing.
/// </summary>
public class RefObject : MonoBehaviour {

	void LateUpdate () {
		if (transform.parent != null) {
			transform.LookAt(transform.parent.position);
		}
	}
}
