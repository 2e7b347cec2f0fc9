using UnityEngine;

public class AnimateMailPanel : MonoBehaviour 
{
	public GameObject TextMailUnreadParent;
	public GameObject GiftMailUnreadParent;
	
	public GameObject ResetIconWall;
	
	public GameObject ConfirmPanel;
	public UILabel ConfirmTextLabel;
	
	public GameObject MaximumConfirmPanel;
	public UILabel MaximumConfirmTextLabel;
	
	public GameObject MailButtonPrefab;
	public GameObject NoMailUI;
	
	public bool isDeleteText;
	public int deleteIndex;
	
	public static AnimateMailPanel Instance;
	
	#region Unity Function
	private void Awake()
    {	
        Instance = this;
    }
	#endregion
	
	public void ReCheckReadData()
	{
		int unreadMail = 0;
		
		//TextMail first
		var tempData = PlayerLocalData.Instance.data.mailBoxData.textMail;
		for(int i = 0; i < tempData.Count; i++)
		{
			if(!tempData[i].GetAlreadyRead())
			{
				unreadMail++;
			}
		}
		
		if(unreadMail > 0)
		{
			NGUITools.SetActiveSelf(TextMailUnreadParent, true);
			TextMailUnreadParent.GetComponentInChildren<UILabel>().text = unreadMail.ToString();
		}
		else
		{
			NGUITools.SetActiveSelf(TextMailUnreadParent, false);
		}
		
		unreadMail = 0;
		//Gift second
		tempData = PlayerLocalData.Instance.data.mailBoxData.giftMail;
		for(int i = 0; i < tempData.Count; i++)
		{
			if(!tempData[i].GetAlreadyRead())
			{
				unreadMail++;
			}
		}
		
		if(unreadMail > 0)
		{
			NGUITools.SetActiveSelf(GiftMailUnreadParent, true);
			GiftMailUnreadParent.GetComponentInChildren<UILabel>().text = unreadMail.ToString();
		}
		else
		{
			NGUITools.SetActiveSelf(GiftMailUnreadParent, false);
		}
	}
	
	public void ResetMailIconInside()
	{
		foreach(AnimateMailInsidePanel amip in this.GetComponentsInChildren<AnimateMailInsidePanel>())
		{
			StartCoroutine(amip.ResetMailIcon());
		}
	}
	
	#region Button Mail
	public void ShowConfirmPanel(string confirmString)
	{
		ConfirmTextLabel.text = confirmString;
		NGUITools.SetActiveSelf(ConfirmPanel, true);
	}
	
	public void ShowReachMaximumConfirm(string confirmString)
	{
		MaximumConfirmTextLabel.text = confirmString;
		NGUITools.SetActiveSelf(MaximumConfirmPanel, true);
	}
	#endregion
}
