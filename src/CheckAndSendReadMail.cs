/*
 * Marks the mail named by the parent's MailButtonReference as read, in the text or gift list, only
 * when its index is below that list's count and the mail is still unread.
 */
using UnityEngine;

public class CheckAndSendReadMail : MonoBehaviour
{
	void OnClick()
	{
		MailButtonReference mailRef = gameObject.transform.parent.GetComponent<MailButtonReference>();
		if (mailRef.isTextMail)
		{
			if (mailRef.MailIndex < PlayerLocalData.Instance.data.mailBoxData.textMail.Count && !PlayerLocalData.Instance.data.mailBoxData.textMail[mailRef.MailIndex].GetAlreadyRead())
				PlayerLocalData.Instance.ReadMailAtIndex(mailRef.MailIndex, mailRef.isTextMail);
		}
		else
		{
			if (mailRef.MailIndex < PlayerLocalData.Instance.data.mailBoxData.giftMail.Count && !PlayerLocalData.Instance.data.mailBoxData.giftMail[mailRef.MailIndex].GetAlreadyRead())
				PlayerLocalData.Instance.ReadMailAtIndex(mailRef.MailIndex, mailRef.isTextMail);
		}
	}
}
