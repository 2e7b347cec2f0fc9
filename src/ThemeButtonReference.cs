using UnityEngine;

/// <summary>
/// Data holder for one theme slot in a carousel; the achievement and medal carousels reuse it.
/// themeID is a theme data name, an achievement data name or a medal (genus) name.
/// </summary>
public class ThemeButtonReference : MonoBehaviour {
	public string themeID;
	public GameObject lockParent;
	public GameObject lockFromAchievement;
	public GameObject goldRewardObj;
	public GameObject themeRewardObj;
	public UILabel themeUnlockLabel;
	public UILabel achievementRewardlabel;
	public UISprite themeIconSprite;
	public UISprite themeUnlockMoneySprite;
}
