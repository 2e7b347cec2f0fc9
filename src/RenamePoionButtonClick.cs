/*
 * OK renames the camera-targeted monster with the item panel's input; both buttons then close the
 * naming panel.
 */
using UnityEngine;

public class RenamePoionButtonClick : MonoBehaviour {

	public bool isOKButton ;
	
	void OnClick () {
		if(isOKButton){
			PlayerLocalData.Instance.NameMonster(FarmManager.Instance.targetCameraMonster,AnimateItemPanel.Instance.namingMonsterInput.value);
		}
		NGUITools.SetActiveSelf(AnimateItemPanel.Instance.confirmNamePanel,false);
	}
}
