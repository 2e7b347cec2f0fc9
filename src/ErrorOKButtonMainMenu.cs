/*
 * Closes an error dialog and picks the next screen from the text the error label shows. A
 * connection failure retries the last login route and shows the loading screen. A message
 * mentioning the App Store opens the game's store URL instead. Any other error returns to the
 * Facebook/guest choice.
 */
using UnityEngine;

public class ErrorOKButtonMainMenu : MonoBehaviour {
	
	public UILabel ErrorLabel;
	public string GameUrl;
	
	void OnClick(){
		
		// These are substring checks on the displayed text, so changing the message wording
		// changes which branch runs.
		if(ErrorLabel.text.Contains("Cannot connect to server")) {
			// A stored FBLOGINBF value takes precedence over the in-memory flag. A value of 2
			// retries routine 1 and any other stored value retries routine 2.
			if(PlayerPrefs.HasKey("FBLOGINBF")) {
				if(PlayerPrefs.GetInt("FBLOGINBF") == 2) {					
					MainManager.instance.clickButtonRoutine(1);
				} else {					
					MainManager.instance.clickButtonRoutine(2);
				}
			} else {
				// With no stored preference, the retry follows the last button pressed. Facebook
				// maps to routine 2 and guest to routine 1, the same indices that LoginButtonClick
				// uses.
				if(MainManager.instance.isLastTimeClickFB) {					
					MainManager.instance.clickButtonRoutine(2);
				} else {					
					MainManager.instance.clickButtonRoutine(1);					
				}
			}
			
			NGUITools.SetActiveSelf(MainManager.instance.loadingUI, true);
			NGUITools.SetActiveSelf(MainManager.instance.firstStartUI, false);
			NGUITools.SetActiveSelf(MainManager.instance.facebookAndGuestUI, false);
			NGUITools.SetActiveSelf(MainManager.instance.askLoginGuestPanel, false);
		} else if(ErrorLabel.text.Contains("App Store")) {
			Application.OpenURL(GameUrl);						
			
			NGUITools.SetActiveSelf(MainManager.instance.loadingUI, false);
			NGUITools.SetActiveSelf(MainManager.instance.firstStartUI, false);
			NGUITools.SetActiveSelf(MainManager.instance.facebookAndGuestUI, true);
			NGUITools.SetActiveSelf(MainManager.instance.askLoginGuestPanel, false);
		} else {
			NGUITools.SetActiveSelf(MainManager.instance.loadingUI, false);
			NGUITools.SetActiveSelf(MainManager.instance.firstStartUI, false);
			NGUITools.SetActiveSelf(MainManager.instance.facebookAndGuestUI, true);
			NGUITools.SetActiveSelf(MainManager.instance.askLoginGuestPanel, false);
		}
		
		// The dialog's parent object is hidden in every branch, after the target screens have been
		// switched.
		NGUITools.SetActiveSelf(this.transform.parent.gameObject, false);
	}
}
