/*
 * Either restarts the match and monster setup, or loads the farm scene; both then hide the parent
 * panel.
 */
using UnityEngine;

public class FightAgainButtonClick : MonoBehaviour {

	public bool isFightAgain;

	void OnClick () {
		if (isFightAgain) {
			NGUITools.SetActiveSelf(BattleManager.Instance.waitForOtherTryAgainPanel, true);
			BattleManager.Instance.reStartMatch();
			MultiplayerManager.Instance.SetupPlayerMonster();
		}else{
			Application.LoadLevelAsync("Farm");
		}
		NGUITools.SetActiveSelf(transform.parent.gameObject, false);
	}
}
