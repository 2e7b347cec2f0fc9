/*
 * Answers the over-cap dialog: OK claims the mail stored in deleteIndex, and both buttons close
 * the dialog.
 */
using UnityEngine;

public class RecieveMailMaximumConfirmButtonClick : MonoBehaviour {
	
	public bool isOKButton;
	void OnClick () {
		if(isOKButton){
			PlayerLocalData.Instance.RecieveItemMail(AnimateMailPanel.Instance.deleteIndex);	
		}
		NGUITools.SetActiveSelf(AnimateMailPanel.Instance.MaximumConfirmPanel,false);
	}
}
