/*
 * Binds the options panel to audio volumes, saved preferences and Facebook login. While the panel
 * is open, it forces the active scene manager's isUIDisplay on, after saving isUIDisplay and
 * isShowInfo. OnDisable restores both, choosing the manager by scene name (Friend, Start, or
 * otherwise the farm). Because Awake and OnEnable run before Start, the Start call that hides the
 * panel also triggers OnDisable once, putting back the values OnEnable saved.
 */
using UnityEngine;

public class AnimateOptionPanel : MonoBehaviour {
	public UISlider bgmSlider;
	public UISlider sfxSlider;
	public bool beforeOpenIsUIDisplay = false;
	public bool beforeOpenIsUIShowInfo = false;
	
	public GameObject facebookConnectButton;
	
	void Awake () {
		bgmSlider.value = OptionSetting.Instance.BGMVolumn;
		sfxSlider.value = OptionSetting.Instance.SFXVolumn;
		
		if(OptionSetting.Instance.isLoginWithFB) {
			// The connect button is hidden once the player has already logged in with Facebook.
			NGUITools.SetActiveSelf(facebookConnectButton, false);
		}
	}
	
	void Start () {
		FarmReference.Instance.bgmAudioSource1.volume = OptionSetting.Instance.BGMVolumn;
		// The second music source starts silent; only the first is set to the saved music volume.
		FarmReference.Instance.bgmAudioSource2.volume = 0f;
		FarmReference.Instance.sfxAudioSource.volume = OptionSetting.Instance.SFXVolumn;
		
		NGUITools.SetActiveSelf(this.gameObject, false);
	}

	void OnEnable () {
		if(Application.loadedLevelName.Contains("Friend")) {
			// In the friend scene isUIDisplay is saved, set to true and restored on close.
			beforeOpenIsUIDisplay = FriendFarmManager.Instance.isUIDisplay;
			beforeOpenIsUIShowInfo = FriendFarmManager.Instance.isShowInfo;
			FriendFarmManager.Instance.isUIDisplay = true;
		}
		else if(Application.loadedLevelName.Contains("Start")) {
			beforeOpenIsUIDisplay = FarmStartManager.Instance.isUIDisplay;
			beforeOpenIsUIShowInfo = FarmStartManager.Instance.isShowInfo;
			FarmStartManager.Instance.isUIDisplay = true;
		}
		else {
			beforeOpenIsUIDisplay = FarmManager.Instance.isUIDisplay;
			beforeOpenIsUIShowInfo = FarmManager.Instance.isShowInfo;
			FarmManager.Instance.isUIDisplay = true;
		}
	}

	void OnDisable () {
		if(Application.loadedLevelName.Contains("Friend")) {
			FriendFarmManager.Instance.isUIDisplay = beforeOpenIsUIDisplay;
			FriendFarmManager.Instance.isShowInfo = beforeOpenIsUIShowInfo;
		}
		else if(Application.loadedLevelName.Contains("Start")) {
			FarmStartManager.Instance.isUIDisplay = beforeOpenIsUIDisplay;
			FarmStartManager.Instance.isShowInfo = beforeOpenIsUIShowInfo;
		}
		else {
			FarmManager.Instance.isUIDisplay = beforeOpenIsUIDisplay;
			FarmManager.Instance.isShowInfo = beforeOpenIsUIShowInfo;
		}
	}
	
	public void OnBGMSliderChange () {
		FarmReference.Instance.bgmAudioSource1.volume = bgmSlider.value;
		
		// The second music source is only ever turned down to the slider value, never raised, so a
		// silent source stays silent.
		if(FarmReference.Instance.bgmAudioSource2.volume >= bgmSlider.value) {
			FarmReference.Instance.bgmAudioSource2.volume = bgmSlider.value;
		}
		
		OptionSetting.Instance.BGMVolumn = bgmSlider.value;
		// Saved to PlayerPrefs so the volume carries over to later sessions.
		PlayerPrefs.SetFloat("BGMVolumn", bgmSlider.value);
	}

	public void OnSFXSliderChange () {
		FarmReference.Instance.sfxAudioSource.volume = sfxSlider.value;
		
		OptionSetting.Instance.SFXVolumn = sfxSlider.value;
		PlayerPrefs.SetFloat("SFXVolumn", sfxSlider.value);
	}
	
	public void OnFacebookConnectButtonClick () {
		
		// FB.Init runs only while OptionSetting records it as not yet done. Later clicks go
		// straight to login with the same permissions.
		if(OptionSetting.Instance.isInitFB == false) {
				FB.Init(OnInitComplete);
			}
			else {
				FB.Login ("email,public_profile,user_friends", CallbackFBLogin);
			}
	}
	
	void OnInitComplete () {
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		// Marking init as done here makes the next button click skip FB.Init.
		OptionSetting.Instance.isInitFB = true;
		FB.Login("email,public_profile,user_friends", CallbackFBLogin);
	}
	
	void CallbackFBLogin (FBResult result) {
		// On success, the whole screen is blocked and the loading panel shown while the guest
		// account is registered with the Facebook user id. On failure, the warning goes to the
		// friend-farm manager in a Friend scene and to FarmManager in any other scene, including
		// Start.
		if(FB.IsLoggedIn) {
			
			FarmReference.Instance.allScreenWall.SetActive(true);
			NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
			PlayerLocalData.Instance.registerGuestToFB(FB.UserId);
		}
		else {
			if(Application.loadedLevelName.Contains("Friend")) {
				FriendFarmManager.Instance.showWarningUI("Cannot connect to facebook. Please check your permission.");
			}
			else {
				FarmManager.Instance.showWarningUI("Cannot connect to facebook. Please check your permission.");
			}
		}
	}
	
	public void OnClickCreditButton () {
		NGUITools.SetActiveSelf(FarmReference.Instance.creditUI, true);
	}
	
}
