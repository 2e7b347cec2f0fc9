/*
 * Opens the release confirmation with releaseCount reset to 0, in the freezer only when a monster
 * is selected there, otherwise in the monster panel.
 */
using UnityEngine;

public class MonsterReleaseButtonClick : MonoBehaviour {

	public bool isInFreezerUI = false;
	void OnClick () {
		if(isInFreezerUI){
			if(AnimateFreezingPanel.Instance.CurrentMonIndex >= 0)
			{
				AnimateFreezingPanel.Instance.releaseCount = 0;
				AnimateFreezingPanel.Instance.ShowReleaseConfirmPanel();
			}
		}else{
			AnimateMonsterPanel.Instance.releaseCount = 0;
			AnimateMonsterPanel.Instance.showReleaseConfirmPanel();
		}
	}
}
