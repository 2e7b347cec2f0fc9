/*
 * Loads either the Farm or the Battle scene asynchronously, chosen by the button object's name. It
 * advances the shared theme index, then shows load progress on a slider until the load finishes.
 */
using UnityEngine;
using System.Collections;

public class BattleModeButton : MonoBehaviour {
	
	public UISlider loadingSlider;
	
	void OnClick(){
	}
	
	IEnumerator ManageLoadlevelBar() {
		
		AsyncOperation async;
		
		if(this.gameObject.name.Contains("Farm"))
		{
			async = Application.LoadLevelAsync("Farm");	
		}
		else
		{
			async = Application.LoadLevelAsync("Battle");		
		}		

		
		// The theme index steps forward and wraps around. With three themes, index 2 becomes 3,
		// which equals the array length, so it resets to 0.
		OptionSetting.Instance.themeNumber += 1;
		if(OptionSetting.Instance.themeNumber >= ThemeLocalData.Instance.theme.Length)
		{
			OptionSetting.Instance.themeNumber = 0;			
		}
		
		while (!async.isDone)
		{
			loadingSlider.value = async.progress;
            yield return null;
		}
		
        Debug.Log ("Load level complete");
		
	}
}
