/*
 * On click, opens the confirm dialog for returning home from a friend's farm.
 */
using UnityEngine;

public class FriendHomButtonClick : MonoBehaviour {

	void OnClick()
	{
		NGUITools.SetActiveSelf(FriendFarmManager.Instance.backHomeConfirmUI,true);	
	
	}
}
