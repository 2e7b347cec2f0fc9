/*
 * Freezer room button. Inside the monster UI it switches to the freezer view, or offers to buy a
 * room when no freezer page is owned. Outside the monster UI it switches back.
 */
using UnityEngine;

public class FreezerRoomButton : MonoBehaviour {
	public bool isInMonsterUI;
	public GameObject buyMoreText;
	public GameObject freezeRoomText;
	
	void OnEnable()
	{
		// Refreshed on each enable, so the label matches current ownership: freezeRoomText when a
		// page is owned, buyMoreText otherwise.
		if(isInMonsterUI)
		{
			if(PlayerLocalData.Instance.data.maximumFreezerPage>0)
			{
				NGUITools.SetActiveSelf(freezeRoomText,true);
				NGUITools.SetActiveSelf(buyMoreText,false);
			}
			else
			{
				NGUITools.SetActiveSelf(freezeRoomText,false);
				NGUITools.SetActiveSelf(buyMoreText,true);
			}
		}
	}
	
	void OnClick()
	{
		if(isInMonsterUI)
		{
			if(PlayerLocalData.Instance.data.maximumFreezerPage>0)
			{
				FarmManager.Instance.switchMonsterToFreezer(true);
			}
			else
			{
				AnimateMonsterPanel.Instance.showConfirmBuyFreezeRoomPanel();	
			}
			
		}
		else
		{
			FarmManager.Instance.switchMonsterToFreezer(false);
		}
	}
	
}
