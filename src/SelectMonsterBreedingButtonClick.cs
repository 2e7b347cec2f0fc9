/*
 * One monster entry in the breeding list. If the monster bred over an hour ago, a click moves the
 * male or female highlight to this button and records its index, and once both are set the pair
 * view is built. Update shows a minutes:seconds countdown of the remaining rest while less than an
 * hour has passed.
 */
using UnityEngine;

public class SelectMonsterBreedingButtonClick : MonoBehaviour {

	public int monsterIndex { get; set; }
	public bool monsterSex { get; set; }
	public GameObject countdownUI;
	public UILabel countdownLabel;
	/// <summary>
	/// constanceTime is the one-hour rest period; tempTimeSpan is reused each frame.
	/// </summary>
	private System.TimeSpan tempTimeSpan, constanceTime = new System.TimeSpan(1,0,0);
	
	void OnClick () {
		if((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - PlayerLocalData.Instance.data.monster[monsterIndex].lastTimeMonsterBreed).TotalHours < 1){
			FarmManager.Instance.showWarningUI(PlayerLocalData.Instance.data.monster[monsterIndex].monsterName + " has bred recently. Please let it rest for a while.");	
		}else{
			if(monsterSex){
				if(!AnimateBreedingPanel.Instance.highlightMale.activeSelf){
					// A hidden highlight is placed by world position before being shown, so it
					// appears on the button at once; a visible one tweens to this button's local
					// position.
					AnimateBreedingPanel.Instance.highlightMale.transform.position = transform.position;
					NGUITools.SetActiveSelf(AnimateBreedingPanel.Instance.highlightMale,true);
				}else{
					TweenPosition.Begin(AnimateBreedingPanel.Instance.highlightMale,AnimateBreedingPanel.Instance.speedHighlightDuration,this.transform.localPosition);
				}
				AnimateBreedingPanel.Instance.highlightMaleIndex = monsterIndex;
			}else{
				if(!AnimateBreedingPanel.Instance.highlightFemale.activeSelf){
					AnimateBreedingPanel.Instance.highlightFemale.transform.position = transform.position;
					NGUITools.SetActiveSelf(AnimateBreedingPanel.Instance.highlightFemale,true);
				}else{
					TweenPosition.Begin(AnimateBreedingPanel.Instance.highlightFemale,AnimateBreedingPanel.Instance.speedHighlightDuration,this.transform.localPosition);
				}
				AnimateBreedingPanel.Instance.highlightFemaleIndex = monsterIndex;
			}
			// -1 marks a sex not yet chosen, so the pair view is built only when both are set.
			if(AnimateBreedingPanel.Instance.highlightMaleIndex != -1 && AnimateBreedingPanel.Instance.highlightFemaleIndex!= -1){
				AnimateBreedingPanel.Instance.setupViewMonster();
			}
		}
	}
	void Update(){
		tempTimeSpan = System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - PlayerLocalData.Instance.data.monster[monsterIndex].lastTimeMonsterBreed;
		if(tempTimeSpan.TotalHours < 1){
			// Remaining time is one hour minus elapsed; 52 min 55 s elapsed leaves 7 min 5 s,
			// shown as 7:05.
			tempTimeSpan = constanceTime.Subtract(tempTimeSpan);
			// Only seconds are zero-padded; minutes are at most 59 here.
			if(tempTimeSpan.Seconds < 10)
				countdownLabel.text = tempTimeSpan.Minutes + ":0" + tempTimeSpan.Seconds;
			else
				countdownLabel.text = tempTimeSpan.Minutes + ":" + tempTimeSpan.Seconds;
			NGUITools.SetActive(countdownUI,true);
		}else{
			NGUITools.SetActive(countdownUI,false);
		}
	}
}
