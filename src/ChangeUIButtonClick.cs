/*
 * Switches from hideUI to showUI through the current scene's manager: FarmStartManager in Start
 * scenes, FriendFarmManager (called directly) in Friend scenes, FarmManager (as a coroutine)
 * otherwise. With isNotChangeWhenGuest set outside Start scenes, players not logged in with
 * Facebook get the register prompt instead.
 */
using UnityEngine;

public class ChangeUIButtonClick : MonoBehaviour {

	public GameObject hideUI;
	public GameObject showUI;
	
	public bool isNotChangeWhenGuest;
	
	public void OnClick(){
		
		if(Application.loadedLevelName.Contains("Start")){
			StartCoroutine(FarmStartManager.Instance.ShowOtherUI(hideUI,showUI));
		}
		else{
			if(isNotChangeWhenGuest){
				if(OptionSetting.Instance.isLoginWithFB){
					if(Application.loadedLevelName.Contains("Friend")){
						FriendFarmManager.Instance.ShowOtherUI(hideUI,showUI);
					}
					else{
						StartCoroutine(FarmManager.Instance.ShowOtherUI(hideUI,showUI));
					}
				}
				else{
					FarmManager.Instance.ShowAskRegisterFacebook();
				}
			}
			else{
				if(Application.loadedLevelName.Contains("Friend")){
					FriendFarmManager.Instance.ShowOtherUI(hideUI,showUI);
				}
				else{
					StartCoroutine(FarmManager.Instance.ShowOtherUI(hideUI,showUI));
				}
			}
		}
		

	}
	
}
