/*
 * Slides the freezer highlight to this button, stores its monsterIndex as the current freezer
 * monster, and refreshes the info labels.
 */
using UnityEngine;

public class SelectMonInFreezerButtonClick : MonoBehaviour {

	public int monsterIndex { get; set; }
	
	void OnClick () {
		TweenPosition.Begin(AnimateFreezingPanel.Instance.highlightBG,AnimateFreezingPanel.Instance.speedHighlightDuration,this.transform.localPosition);
		AnimateFreezingPanel.Instance.CurrentMonIndex = monsterIndex;
		AnimateFreezingPanel.Instance.UpdateLabelInfo();
	}
}
