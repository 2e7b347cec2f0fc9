/*
 * Copies the mail kind and index from the parent's MailButtonReference into AnimateMailPanel
 * before the prompt opens, so the pending deletion is held on the panel.
 */
using UnityEngine;

public class DeleteMailButtonClick : MonoBehaviour
{
	void OnClick()
	{
		AnimateMailPanel.Instance.isDeleteText = transform.parent.GetComponent<MailButtonReference>().isTextMail;
		AnimateMailPanel.Instance.deleteIndex = transform.parent.GetComponent<MailButtonReference>().MailIndex;
		AnimateMailPanel.Instance.ShowConfirmPanel("Do you want to delete this mail?");
	}
}
