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

	/// <summary>Waits for the next round's answer itself (it brings the round and the enemy): another answer, such as an
	/// achievement's sent at the end of the battle, may set isFinishRPC before it.</summary>
	IEnumerator LoadNextRound () {
		int round = PlayerLocalData.Instance.battleRound;
		NGUITools.SetActiveSelf(BattleManager.Instance.loadingUI, true);
		while (!PlayerLocalData.Instance.isFinishRPC || PlayerLocalData.Instance.battleRound == round) {
			yield return null;
		}
		Application.LoadLevelAsync("Battle");
	}
}
