/*
 * On click, passes the monster index the farm camera targets to SetStatusMonster.
 */
using UnityEngine;

public class MonsterUIActiveButtonClick : MonoBehaviour {

	void OnClick () {
		PlayerLocalData.Instance.SetStatusMonster(FarmManager.Instance.targetCameraMonster);
	}
}
