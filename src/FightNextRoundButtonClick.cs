using UnityEngine;
using System.Collections;

/// <summary>
/// The answers to "fight with next opponent?" after a continual battle win. Yes asks the server
/// for the next round and loads the battle again; No has the server keep the reward won so far
/// and shows it.
/// </summary>
public class FightNextRoundButtonClick : MonoBehaviour {

	public bool isFightNext;

	void OnClick () {
		PlayerLocalData.Instance.survivalNextRound(isFightNext);
		if (isFightNext) {
			StartCoroutine(LoadNextRound());
		} else {
			BattleManager.Instance.closeFightNextRoundPanelAndShowReward();
		}
	}

	IEnumerator LoadNextRound () {
		NGUITools.SetActiveSelf(BattleManager.Instance.loadingUI, true);
		while (!PlayerLocalData.Instance.isFinishRPC) {
			yield return null;
		}
		Application.LoadLevelAsync("Battle");
	}
}
