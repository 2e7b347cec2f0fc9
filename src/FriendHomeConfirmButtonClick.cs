/*
 * Buttons on the friend-farm confirm dialogs. Cancel hides the dialog. The other buttons show a
 * full-screen wall and start loading the Farm or Battle scene asynchronously.
 */
using UnityEngine;

public class FriendHomeConfirmButtonClick : MonoBehaviour {

	public bool isCancelButton;
	public bool isBattleConfirmButton;
	public bool isBackHomeConfirmButton;
	void OnClick()
	{
		if(isCancelButton)
		{
			NGUITools.SetActiveSelf(this.gameObject.transform.parent.gameObject,false);
		}

		// The flags are checked independently, so a cancel flag does not stop the branches below
		// it.
		if(isBackHomeConfirmButton)
		{
			NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall,true);
			Application.LoadLevelAsync("Farm");	
		}
		if(isBattleConfirmButton)
		{
			NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall,true);
			Application.LoadLevelAsync("Battle");				
		}
	}
}
