using UnityEngine;

/// <summary>
/// A skill slot of the monster info: a tap sets that learned skill into the skill set of the monster
/// the camera is following. Slot i stands for skill index i, as FarmManager.setSkillUI draws them.
/// </summary>
public class SkillSlotButtonClick : MonoBehaviour {

	public int skillIndex;

	void OnClick () {
		PlayerLocalData.Instance.SetSkillMonster(FarmManager.Instance.targetCameraMonster, skillIndex);
	}
}
