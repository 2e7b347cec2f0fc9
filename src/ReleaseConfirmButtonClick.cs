/*
 * Runs a two-round release dialog. The first OK sets releaseCount to 1 and shows the panel again,
 * the second OK releases the monster and closes the panel, and cancel closes it in either round.
 */
using UnityEngine;

public class ReleaseConfirmButtonClick : MonoBehaviour {

	public bool isOKButton, isInFreezerUI ;
	void OnClick () {
		if(isInFreezerUI){
			if(isOKButton){
				if(AnimateFreezingPanel.Instance.releaseCount == 0)
				{
					AnimateFreezingPanel.Instance.releaseCount = 1;
					AnimateFreezingPanel.Instance.ShowReleaseConfirmPanel();
				}
				else
				{
					// The freezer path releases CurrentMonIndex with no minimum-count check.
					PlayerLocalData.Instance.ReleaseFreezerMonster(AnimateFreezingPanel.Instance.CurrentMonIndex);
					NGUITools.SetActive(AnimateFreezingPanel.Instance.confirmPanel, false);
				}
			}else{
				NGUITools.SetActive(AnimateFreezingPanel.Instance.confirmPanel, false);
			}
		}else
		{
			if(isOKButton){
				// Release from the home monster panel is refused while only one monster remains,
				// and the panel closes with a warning.
				if(PlayerLocalData.Instance.data.monster.Count > 1){
					if(AnimateMonsterPanel.Instance.releaseCount == 0)
					{
						AnimateMonsterPanel.Instance.releaseCount = 1;
						AnimateMonsterPanel.Instance.showReleaseConfirmPanel();
					}
					else
					{
						PlayerLocalData.Instance.ReleaseMonster(FarmManager.Instance.targetCameraMonster);
						NGUITools.SetActive(AnimateMonsterPanel.Instance.confirmPanel, false);
					}
				}else{
					FarmManager.Instance.showWarningUI("You must have atleast one monster in your home.");
					NGUITools.SetActive(AnimateMonsterPanel.Instance.confirmPanel,false);
				}
			}else{
				NGUITools.SetActive(AnimateMonsterPanel.Instance.confirmPanel,false);
			}
		}
	}
}
