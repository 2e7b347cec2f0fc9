/*
 * finishTrainingClick runs only once isClickOnSuccess is set, and a click sets it while a result
 * panel shows, so with the flag clear a result takes two clicks.
 */
using UnityEngine;

public class ResultTrainingButtonClick : MonoBehaviour {

	void OnClick () {
		if(AnimateTrainingPanel.Instance.isClickOnSuccess){
			AnimateTrainingPanel.Instance.finishTrainingClick();
		}
		if(AnimateTrainingPanel.Instance.resultTrainSuccessPanel.activeSelf || AnimateTrainingPanel.Instance.resultTrainFailPanel.activeSelf){
			AnimateTrainingPanel.Instance.isClickOnSuccess = true;
		}
	}
	
}
