/*
 * Buttons on the freezer confirm panels. Cancel only hides the parent panel. The other flags buy a
 * room, release, freeze or melt a monster, and then hide the parent panel.
 */
using UnityEngine;

public class FreezerConfirmButtonClick : MonoBehaviour {
	
	public bool IsCancelButton;
	public bool IsReleaseButton;
	public bool IsBuyRoomButton;
	public bool IsMeltButton;
	public bool IsFreezeMonsterButton;
	void OnClick()
	{
		if(IsCancelButton)
		{
			NGUITools.SetActiveSelf(this.gameObject.transform.parent.gameObject,false);
		}
		else
		{
			if(IsBuyRoomButton)
			{
				PlayerLocalData.Instance.BuyFreezerRoom();
			}
			
			if(IsReleaseButton)
			{
				// A click while releaseCount is 0 does not release anything: it sets the count to
				// 1 and opens the release confirm panel. A click with a non-zero count releases
				// the monster at CurrentMonIndex.
				if(AnimateFreezingPanel.Instance.releaseCount==0)
				{
					AnimateFreezingPanel.Instance.releaseCount = 1;
					AnimateFreezingPanel.Instance.ShowReleaseConfirmPanel();
				}
				else
				{
					PlayerLocalData.Instance.ReleaseFreezerMonster(AnimateFreezingPanel.Instance.CurrentMonIndex);
				}
				
			}
			
			if(IsFreezeMonsterButton)
			{
				PlayerLocalData.Instance.FreezeMonster(FarmManager.Instance.targetCameraMonster);	
			}
			
			if(IsMeltButton)
			{
				PlayerLocalData.Instance.MeltMonster(AnimateFreezingPanel.Instance.CurrentMonIndex);
			}
			// Runs after every action, including the first release step, so the panel holding this
			// button always closes.
			NGUITools.SetActiveSelf(this.gameObject.transform.parent.gameObject,false);
		}
		
	}
}
