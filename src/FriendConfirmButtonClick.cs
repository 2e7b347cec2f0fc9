/*
 * OK and cancel for the friend confirm panels. Whether friendUI is active shows which panel is on
 * screen: the friend list or the worldwide panel. OK either sends an invite or visits the farm of
 * the centred entry's facebookID. Cancel only closes the panels.
 */
using UnityEngine;

public class FriendConfirmButtonClick : MonoBehaviour {

	public bool isOKButton;
	public bool isInviteButton;
	void OnClick()
	{
		if(isOKButton)
		{
			// An active friendUI means the click came from the friend list rather than the
			// worldwide panel.
			if(FarmReference.Instance.friendUI.activeSelf)
			{
				NGUITools.SetActiveSelf(AnimateFriendPanel.Instance.confirmPanel,false);
				NGUITools.SetActiveSelf(AnimateFriendPanel.Instance.invitePanel,false);
				if (isInviteButton)
				{
					AnimateFriendPanel.Instance.sendInvite();
				}
				else
				{
					// Visits the friend whose entry is centred in the friend scroll list.
					PlayerLocalData.Instance.VisitFriend(AnimateFriendPanel.Instance.centerOnChild.centeredObject.GetComponent<EggGenButtonReference>().facebookID);
				}
			}
			else
			{
				// checkIsFBFriend runs before the visit. The rival list is used when its parent is
				// active; otherwise the top-rank list is used.
				AnimateWorldwidePanel.Instance.checkIsFBFriend();
				NGUITools.SetActiveSelf(AnimateWorldwidePanel.Instance.confirmPanel,false);
				if(AnimateWorldwidePanel.Instance.centerOnChildRival.transform.parent.gameObject.activeSelf)
				{
					PlayerLocalData.Instance.VisitFriend(AnimateWorldwidePanel.Instance.centerOnChildRival.centeredObject.GetComponent<EggGenButtonReference>().facebookID);
				}
				else
				{
					PlayerLocalData.Instance.VisitFriend(AnimateWorldwidePanel.Instance.centerOnChildTopRank.centeredObject.GetComponent<EggGenButtonReference>().facebookID);
				}
			}
		}
		else
		{
			if(FarmReference.Instance.friendUI.activeSelf)
			{
				NGUITools.SetActiveSelf(AnimateFriendPanel.Instance.confirmPanel,false);
				NGUITools.SetActiveSelf(AnimateFriendPanel.Instance.invitePanel,false);
			}
			else
			{
				NGUITools.SetActiveSelf(AnimateWorldwidePanel.Instance.confirmPanel,false);
			}
		}
		
	}
}
