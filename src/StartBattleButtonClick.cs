using UnityEngine;

/// <summary>
/// The start button of the battle preview: the fight begins (countdown, then input and the enemy's
/// MonsterAI) once the player presses it.
/// </summary>
public class StartBattleButtonClick : MonoBehaviour {

	void OnClick () {
		BattleManager.Instance.isStartBattle = true;
	}
}
