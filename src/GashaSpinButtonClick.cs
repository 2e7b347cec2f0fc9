/*
 * Spin button that opens the gasha confirm panel for its mode and amount when the new eggs fit in
 * the trays. Mode 2 shows a festival-ended warning instead when no festival is running.
 */
using UnityEngine;

public class GashaSpinButtonClick : MonoBehaviour {

	public int gashaMode;
	public int spinAmount = 1;
	
	void OnClick()
	{
		// Trays hold 12 eggs each; GashaConfirmButtonClick repeats this check.
		if(PlayerLocalData.Instance.data.monsterEggs.Count+spinAmount<=PlayerLocalData.Instance.data.maximumEggTrays*12)
		{
			if(gashaMode == 2&&!PlayerLocalData.Instance.data.isNowFestivalEvent)
			{
				FarmManager.Instance.showWarningUI("Unfortunately, the festival has just ended.");
			}
			else
			{
				AnimateGashaPanel.Instance.showConfirmPanel(gashaMode,spinAmount);
			}
		}
		else
		{
			AnimateGashaPanel.Instance.showAskVisitEggTray();
		}
		
	}
}
