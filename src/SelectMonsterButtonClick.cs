/*
 * Tweens the monster panel's highlight onto this button and has FarmManager show the monster at
 * monsterIndex.
 */
using UnityEngine;

public class SelectMonsterButtonClick : MonoBehaviour {

	public int monsterIndex { get; set; }
	
	void OnClick () {
		TweenPosition.Begin(AnimateMonsterPanel.Instance.highlightBG,AnimateMonsterPanel.Instance.speedHighlightDuration,this.transform.localPosition);
		FarmManager.Instance.ViewMonsterAt(monsterIndex);
	}
}
