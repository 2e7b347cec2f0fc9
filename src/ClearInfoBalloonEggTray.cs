/*
 * A click hides the egg tray's info balloon if it is showing.
 */
using UnityEngine;

public class ClearInfoBalloonEggTray : MonoBehaviour {

	void OnClick(){
		if(EggTrayManager.Instance.infoBalloon.activeSelf){
			NGUITools.SetActiveSelf(EggTrayManager.Instance.infoBalloon,false);
		}
	}
}
