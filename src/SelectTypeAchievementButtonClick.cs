/*
 * Switches the achievement panel between its medal and achievement tabs. The chosen tab's widgets
 * get the opaque colors and the other tab's the faded ones. Then the other grid's parent is
 * hidden, the chosen grid's parent is shown, and the chosen grid is repositioned and recentered.
 */
using UnityEngine;

public class SelectTypeAchievementButtonClick : MonoBehaviour {

	public bool isMedal;
	void OnClick () {
		if(isMedal){
			// Widgets are matched by substring, so any child whose name contains Background or
			// Label is recolored. Alpha is about 0.63 for backgrounds and 1 for labels on the
			// chosen tab, and 0.35 and 0.36 on the other.
			UIWidget[] temp = AnimateAchievementPanel.Instance.medalButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				if(widget.name.Contains("Background")){
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.627451f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,1f);
				}
			}
			temp = AnimateAchievementPanel.Instance.achievementButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				if(widget.name.Contains("Background")){
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.34901962f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,0.36078432f);
				}
			}
			// Reposition and Recenter run after the chosen grid's parent is activated, so layout
			// and centering apply to the visible grid.
			NGUITools.SetActiveSelf(AnimateAchievementPanel.Instance.achievementGridParent.parent.gameObject,false);
			NGUITools.SetActiveSelf(AnimateAchievementPanel.Instance.medalGridParent.parent.gameObject,true);
			// Both grid objects need UIGrid and UICenterOnChild components for these calls.
			AnimateAchievementPanel.Instance.medalGridParent.GetComponent<UIGrid>().Reposition();
			AnimateAchievementPanel.Instance.medalGridParent.GetComponent<UICenterOnChild>().Recenter();
			
		}else{
			UIWidget[] temp = AnimateAchievementPanel.Instance.medalButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				if(widget.name.Contains("Background")){
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.34901962f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,0.36078432f);
				}
			}
			temp = AnimateAchievementPanel.Instance.achievementButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				if(widget.name.Contains("Background")){
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.627451f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,1f);
				}
			}
			NGUITools.SetActiveSelf(AnimateAchievementPanel.Instance.medalGridParent.parent.gameObject,false);
			NGUITools.SetActiveSelf(AnimateAchievementPanel.Instance.achievementGridParent.parent.gameObject,true);
			AnimateAchievementPanel.Instance.achievementGridParent.GetComponent<UIGrid>().Reposition();
			AnimateAchievementPanel.Instance.achievementGridParent.GetComponent<UICenterOnChild>().Recenter();
			
		}
	}
}
