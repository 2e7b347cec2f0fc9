using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One monster in the team select list. A click takes the monster out of the team if it is in it,
/// or else adds it at the end, while the team has room: 3 for a team battle, 5 for a mission team.
/// Later picks move up when one is taken out, so the highlight numbers stay 1, 2, 3...
/// </summary>
public class TeamSelectButtonClick : MonoBehaviour {

	public int monsterIndex { get; set; }
	public GameObject highlightParent;
	public UILabel highlightLabel;

	void OnClick () {
		List<int> team = PlayerLocalData.Instance.playerMonTeamIndex;

		if (team.Contains(monsterIndex)) {
			team.Remove(monsterIndex);
		}
		else {
			int battleId = AnimateBattlePanel.Instance.centerOnChild.centeredObject.GetComponent<BattleButtonReference>().battleMode;
			int maxTeam = (battleId == 4) ? 3 : 5;
			if (team.Count < maxTeam) {
				team.Add(monsterIndex);
			}
		}

		AnimateBattlePanel.Instance.UpdateTeamSelection();
	}
}
