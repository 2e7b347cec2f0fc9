/*
 * Freeze and melt buttons check capacity limits, then either open the matching confirm panel or
 * show a warning. The move itself is made by FreezerConfirmButtonClick once the player confirms.
 */
using UnityEngine;

public class FreezeMeltButtonClick : MonoBehaviour {

	public bool isFreezeButton;
	
	void OnClick()
	{
		if(isFreezeButton)
		{
			if(PlayerLocalData.Instance.data.maximumFreezerPage>0)
			{
				// Requires at least two monsters, so that one stays at home after freezing.
				if(PlayerLocalData.Instance.data.monster.Count>1)
				{
					// Each freezer page holds 10 monsters. With 2 pages, freezing stops once 20
					// monsters are stored.
					if(PlayerLocalData.Instance.data.monsterInFreezer.Count<(PlayerLocalData.Instance.data.maximumFreezerPage*10))
					{
						AnimateMonsterPanel.Instance.showConfirmFreezeMonsterPanel();
					}
					else
					{
						FarmManager.Instance.showWarningUI("Your Freeze Room is already full.");
					}
				}
				else
				{
					FarmManager.Instance.showWarningUI("You must have atleast one monster in your home.");
				}
			}
			else
			{
				FarmManager.Instance.showWarningUI("You must purchase freezer room first.");
			}
			
		}
		else
		{
			// A negative CurrentMonIndex means no frozen monster is selected, so the click does
			// nothing.
			if(AnimateFreezingPanel.Instance.CurrentMonIndex >= 0)
			{
				// Home holds at most 10 monsters, the same cap checked before hatching.
				if(PlayerLocalData.Instance.data.monster.Count<10)
				{
					AnimateFreezingPanel.Instance.ShowMeltConfirmPanel();
				}
				else
				{
					FarmManager.Instance.showWarningUI("Your home is already full.");
				}
			}
		}
	}
}
