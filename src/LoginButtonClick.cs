/*
 * Sends the chosen login action to MainManager and switches to the loading screen. It also records
 * whether Facebook was the route chosen, so an error retry can repeat it.
 */
using UnityEngine;

public class LoginButtonClick : MonoBehaviour {
	
	public bool isGustLogin;
	public bool isFacebookLogin;
	public bool isFacebookLogout;
	public bool isFacebookNewGame;
		
	void OnClick(){
		// The flags are checked in order, so a later flag overrides an earlier one if several are
		// set. If none is set, -1 is passed.
		int pressIndex = -1;
		if(isGustLogin) {
			pressIndex = 1;
			MainManager.instance.isLastTimeClickFB = false;
		}
		if(isFacebookLogin) {
			pressIndex = 2;
			MainManager.instance.isLastTimeClickFB = true;
		}
		if(isFacebookLogout) {
			pressIndex = 3;
		}
		if(isFacebookNewGame) {
			pressIndex = 4;
			MainManager.instance.isLastTimeClickFB = true;
		}
		
		
		// Whatever the index, the loading UI is shown and all the login panels are hidden straight
		// after the request.
		MainManager.instance.clickButtonRoutine(pressIndex);
		
		NGUITools.SetActiveSelf(MainManager.instance.loadingUI, true);
		NGUITools.SetActiveSelf(MainManager.instance.firstStartUI, false);
		NGUITools.SetActiveSelf(MainManager.instance.facebookAndGuestUI, false);
		NGUITools.SetActiveSelf(MainManager.instance.askLoginGuestPanel, false);
	}
}
