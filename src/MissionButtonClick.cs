using UnityEngine;

/// <summary>
/// A mission of the mission select list: starts its battle with the team shown beside the list.
/// </summary>
public class MissionButtonClick : MonoBehaviour {

	void OnClick () {
		// Shows the loading panel while the mission battle request is handled.
		FarmReference.Instance.loadScenePanel.SetActive(true);
		PlayerLocalData.Instance.MissionBattle(PlayerLocalData.Instance.playerMonTeamIndex, (int)BattleMode.MissionBattle, GetComponent<MissionButtonReference>().missionID);
	}
}
