/*
 * Handles the naming dialog's buttons, using the egg tray manager's panels while the egg tray UI
 * is active and the egg generation panel's otherwise. The error button closes the error panel, OK
 * closes the confirm panel and names a monster from the input text, and cancel only closes the
 * confirm panel.
 */
using UnityEngine;

public class NamingMonsterConfirmButtonClick : MonoBehaviour {

	public bool isOKButton ;
	public bool isNamingError;
	
	void OnClick () {
		if(isNamingError){
			if(FarmReference.Instance.eggTrayUI.activeSelf){
				NGUITools.SetActiveSelf(EggTrayManager.Instance.errorNamePanel,false);
			}else{
				NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.errorNamePanel,false);
			}
		}else{
			if(isOKButton){
				if(FarmReference.Instance.eggTrayUI.activeSelf){
					NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmNamePanel,false);
					// Names index Count-1, the last entry in the monster list; with 5 monsters
					// that is index 4.
					PlayerLocalData.Instance.NameMonster(PlayerLocalData.Instance.data.monster.Count-1,EggTrayManager.Instance.inputNameUIPanel.GetComponent<UIInput>().value);
				}else{
					NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.confirmNamePanel,false);
					PlayerLocalData.Instance.NameMonster(PlayerLocalData.Instance.data.monster.Count-1,AnimateEggGenPanel.Instance.inputNameUIPanel.GetComponent<UIInput>().value);
				}
			}else{
				if(FarmReference.Instance.eggTrayUI.activeSelf){
					NGUITools.SetActiveSelf(EggTrayManager.Instance.confirmNamePanel,false);
				}else{
					NGUITools.SetActiveSelf(AnimateEggGenPanel.Instance.confirmNamePanel,false);
				}
			}
		}
	}
}
