using UnityEngine;

/// <summary>
/// The send button of the support form (FarmReference.supportUI): sends the typed mail to the
/// server's support log, at most once every 300 seconds, then closes the form.
/// </summary>
public class SendMailSupportButtonClick : MonoBehaviour {

	public UIInput emailInput;
	public UIInput subjectInput;
	public UIInput bodyInput;

	void OnClick () {
		if(PlayerLocalData.Instance.countdownSendMailTime > 0){
			FarmManager.Instance.showWarningUI("Please wait a few minutes before sending another mail.");
		}else if(emailInput.value == string.Empty || subjectInput.value == string.Empty || bodyInput.value == string.Empty){
			FarmManager.Instance.showWarningUI("Please fill in your email, subject and message.");
		}else{
			string userID = OptionSetting.Instance.isLoginWithFB ? "F" + FB.UserId : "G" + SystemInfo.deviceUniqueIdentifier;
			PlayerLocalData.Instance.SendMailToSupport(userID, emailInput.value, subjectInput.value, bodyInput.value);
			PlayerLocalData.Instance.StartCoroutine(PlayerLocalData.Instance.CountdownSendMailSupport());
			NGUITools.SetActiveSelf(FarmReference.Instance.supportUI, false);
			FarmManager.Instance.showWarningUI("Your mail has been sent. Thank you.");
		}
	}
}
