using UnityEngine;

/// <summary>
/// Yes/no handler of the training confirm panels: OK starts the centred part-time job, as many times
/// as the slider set, or the centred paid course, for the monster the camera is on. Both buttons
/// close the panel.
/// </summary>
public class TrainingConfirmButtonClick : MonoBehaviour {

	public bool isOKButton;
	public bool isPartTime;

	void OnClick () {
		if (isPartTime) {
			NGUITools.SetActiveSelf(AnimateTrainingPanel.Instance.confirmPartTimePanel, false);
		} else {
			NGUITools.SetActiveSelf(AnimateTrainingPanel.Instance.confirmExtraPanel, false);
		}
		if (isOKButton) {
			UICenterOnChild centerOnChild = isPartTime ? AnimateTrainingPanel.Instance.centerOnChildPartTime : AnimateTrainingPanel.Instance.centerOnChildExtra;
			PlayerLocalData.Instance.TrainMonster(isPartTime, centerOnChild.centeredObject.GetComponent<TrainingButtonReference>().trainingId, FarmManager.Instance.targetCameraMonster, AnimateTrainingPanel.Instance.trainingAmount);
		}
	}
}
