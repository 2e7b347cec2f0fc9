using UnityEngine;

/// <summary>
/// The start button of the battle preview: the fight begins (countdown, then input and the enemy's
/// MonsterAI) once the player presses it; in the Bluetooth battle, once both players have pressed it.
/// </summary>
public class StartBattleButtonClick : MonoBehaviour {

	void OnClick () {
		if (PlayerLocalData.Instance.battleMode == (int)BattleMode.Multiplayer) {
			MultiplayerManager.Instance.SetReady();
		} else {
			BattleManager.Instance.isStartBattle = true;
		}
	}
}
