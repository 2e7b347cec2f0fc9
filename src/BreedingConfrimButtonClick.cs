/*
 * One handler for two dialogs, chosen by isVisitEggTrayButton. On the egg-tray prompt, OK just
 * closes it and the other button closes it and opens the egg tray. On the breeding confirmation,
 * OK raises the full-screen wall, closes the panel and breeds the highlighted pair; cancel only
 * closes.
 */
using UnityEngine;

public class BreedingConfrimButtonClick : MonoBehaviour {
	public bool isOKButton;
	public bool isVisitEggTrayButton;
	
	void OnClick(){

		if(isVisitEggTrayButton){
			if(isOKButton){
				NGUITools.SetActiveSelf(AnimateBreedingPanel.Instance.visitEggTrayPanel , false);
				
				// Each egg-tray button returns here, so it never reaches the breeding branch.
				return;
			}
			else{
				NGUITools.SetActiveSelf(AnimateBreedingPanel.Instance.visitEggTrayPanel , false);
				AnimateBreedingPanel.Instance.showEggTrayPanel();
				
				return;
			}
		}


		if(isOKButton){
			FarmReference.Instance.allScreenWall.SetActive(true);
			
			NGUITools.SetActiveSelf(AnimateBreedingPanel.Instance.confirmPanel , false);
			
			
			
			PlayerLocalData.Instance.BreedMonster(AnimateBreedingPanel.Instance.highlightMaleIndex, AnimateBreedingPanel.Instance.highlightFemaleIndex);
		}
		else{
			NGUITools.SetActiveSelf(AnimateBreedingPanel.Instance.confirmPanel , false);

		}
	}
}
