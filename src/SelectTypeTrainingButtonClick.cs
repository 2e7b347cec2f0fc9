/*
 * Click handler for the part-time and extra tabs of the training panel. It highlights the clicked
 * tab (background alpha 160/255, opaque label) and dims the other (89/255 and 92/255). It then
 * shows that tab's grid, hides the other, and re-lays out the shown grid. No visibility check is
 * made, so every click performs the full swap.
 */
using UnityEngine;

public class SelectTypeTrainingButtonClick : MonoBehaviour {

	/// <summary>
	/// True on the part-time tab's instance; false makes the click select extra.
	/// </summary>
	public bool isPartTime;

	void OnClick ()
	{
		if (isPartTime)
		{
			// Substring matching on names means any child widget containing "Background" or
			// "Label" is recoloured.
			foreach(UIWidget foreColor in AnimateTrainingPanel.Instance.partTimeButton.GetComponentsInChildren<UIWidget>())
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
			foreach(UIWidget foreColor in AnimateTrainingPanel.Instance.extraButton.GetComponentsInChildren<UIWidget>())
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
			// The other grid's parent is hidden first, then the chosen one is shown.
			NGUITools.SetActiveSelf(AnimateTrainingPanel.Instance.extraGridParent.parent.gameObject,false);
			NGUITools.SetActiveSelf(AnimateTrainingPanel.Instance.partTimeGridParent.parent.gameObject,true);
			// Reposition runs before Recenter so centring uses the new child positions.
			AnimateTrainingPanel.Instance.partTimeGridParent.GetComponent<UIGrid>().Reposition();
			AnimateTrainingPanel.Instance.partTimeGridParent.GetComponent<UICenterOnChild>().Recenter();
		} else {
			foreach(UIWidget foreColor in AnimateTrainingPanel.Instance.partTimeButton.GetComponentsInChildren<UIWidget>())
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
			foreach(UIWidget foreColor in AnimateTrainingPanel.Instance.extraButton.GetComponentsInChildren<UIWidget>())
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
			NGUITools.SetActiveSelf(AnimateTrainingPanel.Instance.partTimeGridParent.parent.gameObject,false);
			NGUITools.SetActiveSelf(AnimateTrainingPanel.Instance.extraGridParent.parent.gameObject,true);
			AnimateTrainingPanel.Instance.extraGridParent.GetComponent<UIGrid>().Reposition();
			AnimateTrainingPanel.Instance.extraGridParent.GetComponent<UICenterOnChild>().Recenter();
		}
	}
	
}
