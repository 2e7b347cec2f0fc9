/*
 * Toggles an info panel by tweening this button's parent between zero and showInfoPosition and
 * swapping the icon sprite. In a Friend scene, the toggle only happens when targetCameraMonster is
 * 0. When a monster is targeted there, the click instead opens a battle confirm or shows an
 * inactive warning. On the farm, the toggle also slides the three-button menu and the new-mail
 * icon out and back. It mirrors the shown state into FarmManager's isShowInfo and isUIDisplay.
 */
using UnityEngine;

public class InfoButtonClick : MonoBehaviour {

	/// <summary>
	/// Local position the parent tweens to when the info is shown; hiding tweens it back to zero.
	/// </summary>
	public Vector3 showInfoPosition;
	public float speedDuration;
	
	/// <summary>
	/// True while the info panel is out. It is flipped after each toggle, so the next click
	/// reverses the tween.
	/// </summary>
	public bool isShowPosition{set;get;}
	
	void Start()
	{
		isShowPosition = false;
	}
	
	void OnClick()
	{
		if(Application.loadedLevelName.Contains("Friend"))
		{
			if(FriendFarmManager.Instance.targetCameraMonster == 0)//not on monster
			{
				if(isShowPosition)
				{
					gameObject.GetComponentInChildren<UISprite>().spriteName = "Icon Info";
					
					TweenPosition.Begin(((GameObject)gameObject.transform.parent.gameObject),FriendFarmManager.Instance.infoButtonSpeedDuration,Vector3.zero).method = UITweener.Method.EaseInOut;
					FriendFarmManager.Instance.isShowInfo = false;
				}
				else
				{
					gameObject.GetComponentInChildren<UISprite>().spriteName = "Icon close";
				
					TweenPosition.Begin(((GameObject)gameObject.transform.parent.gameObject),FriendFarmManager.Instance.infoButtonSpeedDuration,showInfoPosition).method = UITweener.Method.EaseInOut;
				
					FriendFarmManager.Instance.isShowInfo = true;
				}				
				// The flag flips only in the toggle branch, so battle clicks leave it unchanged.
				isShowPosition = !isShowPosition;				
			}
			else // on monster
			{
				// An inactive monster cannot be battled, so a warning naming it is shown instead
				// of the battle confirm.
				if(FriendFarmManager.Instance.targetMonster.status != MonsterStatus.Inactive)
				{
					NGUITools.SetActiveSelf(FriendFarmManager.Instance.battleConfirmUI,true);
					// Pairs monsterInFarm[0] with the targeted monster. For example, target 2
					// produces "Do you want <name of 0> to battle with <name of 2>?".
					FriendFarmManager.Instance.battleConfrimLabel.text = "Do you want "+FriendFarmManager.Instance.monsterInFarm[0].GetComponent<Monster>().monsterName
																		+" to battle with "
																		+FriendFarmManager.Instance.monsterInFarm[FriendFarmManager.Instance.targetCameraMonster].GetComponent<Monster>().monsterName+"?";
				}
				else
				{
					FriendFarmManager.Instance.showWarningUI(FriendFarmManager.Instance.monsterInFarm[FriendFarmManager.Instance.targetCameraMonster].GetComponent<Monster>().monsterName
																	+" is set as inactive. You cannot battle with it now.");
				}
			}
		}
		else
		{
			if(isShowPosition)
			{
				// isUIDisplay is updated to match the new state before the tweens start.
				FarmManager.Instance.isUIDisplay = false;
				gameObject.GetComponentInChildren<UISprite>().spriteName = "Icon Info";
				
				TweenPosition.Begin(((GameObject)gameObject.transform.parent.gameObject),FarmManager.Instance.infoButtonSpeedDuration,Vector3.zero).method = UITweener.Method.EaseInOut;
				
				TweenPosition.Begin(FarmReference.Instance.threeButtonMenuUI,FarmManager.Instance.infoButtonSpeedDuration,new Vector3(0,0,0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin(FarmReference.Instance.newMailIconObj,FarmManager.Instance.infoButtonSpeedDuration,new Vector3(0,0,0)).method = UITweener.Method.EaseInOut;
				
				FarmManager.Instance.isShowInfo = false;
			}
			else
			{
				FarmManager.Instance.isUIDisplay = true;
				gameObject.GetComponentInChildren<UISprite>().spriteName = "Icon close";
				
				TweenPosition.Begin(((GameObject)gameObject.transform.parent.gameObject),FarmManager.Instance.infoButtonSpeedDuration,showInfoPosition).method = UITweener.Method.EaseInOut;
				
				// Showing the info slides the menu 500 units left and the mail icon 500 units
				// right; hiding returns both to zero.
				TweenPosition.Begin(FarmReference.Instance.threeButtonMenuUI,FarmManager.Instance.infoButtonSpeedDuration,new Vector3(-500,0,0)).method = UITweener.Method.EaseInOut;
				TweenPosition.Begin(FarmReference.Instance.newMailIconObj,FarmManager.Instance.infoButtonSpeedDuration,new Vector3(500,0,0)).method = UITweener.Method.EaseInOut;
				FarmManager.Instance.isShowInfo = true;
			}
			
			isShowPosition = !isShowPosition;
		}
	}
}
