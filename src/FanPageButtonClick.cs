/*
 * On click, records a fan-page like when flagged, then opens urlToLink. If the URL is empty or the
 * button is the alpaca app link, it shows a Coming soon warning instead.
 */
using UnityEngine;

public class FanPageButtonClick : MonoBehaviour {
	public string urlToLink;
	public bool isFanPage;
	public bool isAlpacaAppLink;
	
	void OnClick()
	{
		if(isFanPage)
		{
			// The like is recorded before the URL check, so it is recorded even when no page
			// opens.
			PlayerLocalData.Instance.likeFanPage();
		}
		if(urlToLink == string.Empty)
		{
			if(Application.loadedLevelName.Contains("Friend"))
			{
				FriendFarmManager.Instance.showWarningUI("Coming soon!");
			}
			else
			{
				FarmManager.Instance.showWarningUI("Coming soon!");
			}
		}
		else if(isAlpacaAppLink)
		{
			FarmManager.Instance.showWarningUI("Coming soon!");
		}
		else
		{
			Application.OpenURL(urlToLink);
		}
	}
	
}
