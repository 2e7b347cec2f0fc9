/*
 * On click, sets the FBLOGINBF preference to 0, calls FB.Logout, shows the load-scene panel in
 * Farm scenes, then disconnects from the uLink network.
 */
using UnityEngine;

public class EndGameButtonClick : MonoBehaviour {

	void OnClick()
	{
		PlayerPrefs.SetInt("FBLOGINBF",0);
		FB.Logout();
		if(Application.loadedLevelName.Contains("Farm"))
		{
			NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel,true);
		}

		uLink.Network.Disconnect();
	}
}
