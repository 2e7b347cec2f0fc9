/*
 * Click handler for the gold and silver tabs of the get-coin panel. Whichever tab was clicked gets
 * a brighter background (alpha 160/255, about 0.63) and an opaque label, while the other is
 * dimmed. It shows the matching grid, hides the other, and re-lays out the one now shown. Unlike
 * the shop tabs, it checks no visibility, so it swaps on every click.
 */
using UnityEngine;

public class SelectTypeGetCoinButtonClick : MonoBehaviour {

	/// <summary>
	/// True on the gold tab's instance; false makes the click select silver.
	/// </summary>
	public bool isGetGold;

	void OnClick ()
	{
		if (isGetGold)
		{
			// UIWidget covers both sprites and labels, so one loop recolours "Background" and
			// "Label" children alike.
			foreach(UIWidget foreColor in AnimateGetCoinPanel.Instance.getGoldButton.GetComponentsInChildren<UIWidget>())
			{
				if (foreColor.name.Contains("Background"))
				{
					foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
				}
				if (foreColor.name.Contains("Label"))
				{
					foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
				}
			}
			foreach(UIWidget foreColor in AnimateGetCoinPanel.Instance.getSilverButton.GetComponentsInChildren<UIWidget>())
			{
				if (foreColor.name.Contains("Background"))
				{
					// Inactive tab: alpha 89/255 (about 0.35) on the background and 92/255 (about
					// 0.36) on the label.
					foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
				}
				if (foreColor.name.Contains("Label"))
				{
					foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
				}
			}
			NGUITools.SetActiveSelf(AnimateGetCoinPanel.Instance.getSilverGridParent.parent.gameObject,false);
			NGUITools.SetActiveSelf(AnimateGetCoinPanel.Instance.getGoldGridParent.parent.gameObject,true);
			// Recenter follows Reposition so it centres on the newly laid-out children.
			AnimateGetCoinPanel.Instance.getGoldGridParent.GetComponent<UIGrid>().Reposition();
			AnimateGetCoinPanel.Instance.getGoldGridParent.GetComponent<UICenterOnChild>().Recenter();
		} else {
			foreach(UIWidget foreColor in AnimateGetCoinPanel.Instance.getGoldButton.GetComponentsInChildren<UIWidget>())
			{
				if (foreColor.name.Contains("Background"))
				{
					foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,89.0f/255.0f);
				}
				if (foreColor.name.Contains("Label"))
				{
					foreColor.color = new Color(1.0f,1.0f,1.0f,92.0f/255.0f);
				}
			}
			foreach(UIWidget foreColor in AnimateGetCoinPanel.Instance.getSilverButton.GetComponentsInChildren<UIWidget>())
			{
				if (foreColor.name.Contains("Background"))
				{
					foreColor.color = new Color(109.0f/255.0f, 125.0f/255.0f, 143.0f/255.0f ,160.0f/255.0f);
				}
				if (foreColor.name.Contains("Label"))
				{
					foreColor.color = new Color(1.0f,1.0f,1.0f,1.0f);
				}
			}
			NGUITools.SetActiveSelf(AnimateGetCoinPanel.Instance.getGoldGridParent.parent.gameObject,false);
			NGUITools.SetActiveSelf(AnimateGetCoinPanel.Instance.getSilverGridParent.parent.gameObject,true);
			AnimateGetCoinPanel.Instance.getSilverGridParent.GetComponent<UIGrid>().Reposition();
			AnimateGetCoinPanel.Instance.getSilverGridParent.GetComponent<UICenterOnChild>().Recenter();
		}
	}
	
}
