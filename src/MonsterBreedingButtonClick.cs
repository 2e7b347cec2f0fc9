/*
 * Checks a breeding request on click, in order: both a male and a female must be highlighted, each
 * must have bred over an hour ago, and the egg trays must have room. The first check that fails
 * shows a warning or the visit-tray panel; if all pass, the confirm panel opens.
 */
using UnityEngine;

public class MonsterBreedingButtonClick : MonoBehaviour {

	void OnClick () {
		if(AnimateBreedingPanel.Instance.highlightFemaleIndex != -1 && AnimateBreedingPanel.Instance.highlightMaleIndex != -1){
			// Now is device UTC shifted by serverDateTimeDiff seconds; a breed 40 minutes ago
			// gives TotalHours of about 0.67 and is refused. The male is checked first, so when
			// both are resting only the male's warning shows.
			if((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - PlayerLocalData.Instance.data.monster[AnimateBreedingPanel.Instance.highlightMaleIndex].lastTimeMonsterBreed).TotalHours < 1){
				FarmManager.Instance.showWarningUI(PlayerLocalData.Instance.data.monster[AnimateBreedingPanel.Instance.highlightMaleIndex].monsterName + " has bred recently. Please let it rest for a while.");				
			}else if((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - PlayerLocalData.Instance.data.monster[AnimateBreedingPanel.Instance.highlightFemaleIndex].lastTimeMonsterBreed).TotalHours < 1){
				FarmManager.Instance.showWarningUI(PlayerLocalData.Instance.data.monster[AnimateBreedingPanel.Instance.highlightFemaleIndex].monsterName + " has bred recently. Please let it rest for a while.");
			}else if(PlayerLocalData.Instance.data.monsterEggs.Count < PlayerLocalData.Instance.data.maximumEggTrays*12){
				AnimateBreedingPanel.Instance.showConfirmPanel();
			}else{
				AnimateBreedingPanel.Instance.showVisitEggTrayPanel();
			}
		}else{
			FarmManager.Instance.showWarningUI("You have to choose the breeders first.");
		}
	}
}
