/*
 * Confirms a gasha spin prepared by AnimateGashaPanel. It first checks that the new eggs fit in
 * the trays, then picks the price table for gashaMode. If the player's gold covers the price it
 * calls GenEggFromGasha; otherwise it opens the get-coin or egg-tray prompt. The confirm panel
 * closes on every path, including cancel.
 */
using UnityEngine;

public class GashaConfirmButtonClick : MonoBehaviour {

	/// <summary>
	/// False for the cancel button, which only closes the confirm panel.
	/// </summary>
	public bool isOkButton;
	
	void OnClick()
	{
		if(isOkButton)
		{
			//Do ConfirmGasha
			if(PlayerLocalData.Instance.data.monsterEggs.Count+AnimateGashaPanel.Instance.spinAmount <= 12*PlayerLocalData.Instance.data.maximumEggTrays)
			{
			// Reached only when the current eggs plus spinAmount fit in 12 slots per tray.
			// Example: with 3 trays and 30 eggs, up to 6 more spins pass. This repeats the check
			// GashaSpinButtonClick makes before the panel opens.
			switch(AnimateGashaPanel.Instance.gashaMode)
			{	
				case 0:
					// Mode 0 prices are 5 gold for 1 spin, 22 for 5, 40 for 10, and 5 per spin for
					// any other amount. Example: 5 spins with 25 gold pass at 22. With 21 gold,
					// the fallback needs 25, so the coin panel opens.
					if(AnimateGashaPanel.Instance.spinAmount == 1 && PlayerLocalData.Instance.data.gold>=5)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 5 && PlayerLocalData.Instance.data.gold>=22)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 10 && PlayerLocalData.Instance.data.gold>=40)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(PlayerLocalData.Instance.data.gold>=5*AnimateGashaPanel.Instance.spinAmount)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else
					{
						// Without enough gold, the get-coin panel opens instead of a spin.
						NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.askVisitGetCoinPanel,true);
					}

					break;
				// Mode 1 prices are 100 for one spin, 450 for five, 800 for ten, and 100 per spin
				// otherwise.
				case 1:
					if(AnimateGashaPanel.Instance.spinAmount == 1 && PlayerLocalData.Instance.data.gold>=100)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 5 && PlayerLocalData.Instance.data.gold>=450)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 10 && PlayerLocalData.Instance.data.gold>=800)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(PlayerLocalData.Instance.data.gold>=100*AnimateGashaPanel.Instance.spinAmount)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else
					{
						NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.askVisitGetCoinPanel,true);
					}
					break;
				// Mode 2 prices are 25 for one spin, 112 for five, 200 for ten, and 25 per spin
				// otherwise.
				case 2:
				/*Do Event Spin*/
					if(AnimateGashaPanel.Instance.spinAmount == 1 && PlayerLocalData.Instance.data.gold>=25)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 5 && PlayerLocalData.Instance.data.gold>=112)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
						
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 10 && PlayerLocalData.Instance.data.gold>=200)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
						
					}
					else if(PlayerLocalData.Instance.data.gold>=25*AnimateGashaPanel.Instance.spinAmount)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
						
					}
					else
					{
						NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.askVisitGetCoinPanel,true);
					}
					break;
				// Any other mode uses the mode 0 prices.
				default :
					if(AnimateGashaPanel.Instance.spinAmount == 1 && PlayerLocalData.Instance.data.gold>=5)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 5 && PlayerLocalData.Instance.data.gold>=22)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(AnimateGashaPanel.Instance.spinAmount == 10 && PlayerLocalData.Instance.data.gold>=40)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else if(PlayerLocalData.Instance.data.gold>=5*AnimateGashaPanel.Instance.spinAmount)
					{
						PlayerLocalData.Instance.GenEggFromGasha(AnimateGashaPanel.Instance.gashaMode,AnimateGashaPanel.Instance.spinAmount);
					}
					else
					{
						NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.askVisitGetCoinPanel,true);
					}
					break;
			}
			}
			else
			{
				// The eggs would overflow the trays, so the prompt to visit the egg trays opens.
				NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.askVisitEggTrayPanel,true);
			}
		}
		// Runs for OK and cancel alike, after any spin or follow-up prompt has been opened.
		NGUITools.SetActiveSelf(AnimateGashaPanel.Instance.confirmPanel,false);
		
	}
}
