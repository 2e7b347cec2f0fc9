/*
 * Switches the worldwide panel between its rival and top-rank tabs. The clicked tab's widgets get
 * the opaque colors and the other tab's get the faded ones, then the matching friend-list setup
 * runs.
 */
using UnityEngine;

public class RivalButtonClick : MonoBehaviour {

	public bool isRival;
	void OnClick () {
		if(isRival){
			UIWidget[] temp = AnimateWorldwidePanel.Instance.rivalButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				// Matching is by substring, so every child widget whose name contains Background
				// or Label is recolored.
				if(widget.name.Contains("Background")){
					// Both tabs share one RGB and differ only in alpha: backgrounds about 0.63
					// when selected and 0.35 when not, labels 1 versus 0.36.
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.627451f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,1f);
				}
			}
			temp = AnimateWorldwidePanel.Instance.topRankButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				if(widget.name.Contains("Background")){
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.34901962f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,0.36078432f);
				}
			}
			AnimateWorldwidePanel.Instance.setFBFriendRivalButton();
			
		}else{
			UIWidget[] temp = AnimateWorldwidePanel.Instance.topRankButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				if(widget.name.Contains("Background")){
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.627451f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,1f);
				}
			}
			temp = AnimateWorldwidePanel.Instance.rivalButton.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in temp){
				if(widget.name.Contains("Background")){
					widget.color = new Color(0.42745098f,0.49019608f,0.56078434f,0.34901962f);
				}
				if(widget.name.Contains("Label")){
					widget.color = new Color(1,1,1,0.36078432f);
				}
			}
			AnimateWorldwidePanel.Instance.setFBFriendTopRankButton();
		}
	}
}
