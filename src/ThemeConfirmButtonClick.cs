using UnityEngine;

/// <summary>
/// Handles the buttons of the theme confirm pop-up. Every button closes it; OK moves the farm to the
/// centred theme, and with isBuy set buys it first.
/// </summary>
public class ThemeConfirmButtonClick : MonoBehaviour {

	public bool isOKButton;
	public bool isBuy;

	void OnClick()
	{
		NGUITools.SetActiveSelf(AnimateThemePanel.Instance.confirmPanel,false);
		if(isOKButton)
		{
			ThemeData theme = ThemeLocalData.Instance.GetLocalData(AnimateThemePanel.Instance.centerOnChild.centeredObject.GetComponent<ThemeButtonReference>().themeID);
			PlayerLocalData.Instance.SetCurrentTheme(theme.themeDataName, isBuy);
		}
	}
}
