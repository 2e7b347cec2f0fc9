/*
 * On click, passes isNext to ViewNextMonster on FriendFarmManager in Friend scenes, or on
 * FarmManager elsewhere.
 */
using UnityEngine;

public class NextTargetMonsterButton : MonoBehaviour {

	public bool isNext;

	void OnClick()
	{
        if (Application.loadedLevelName.Contains("Friend"))
        {
            FriendFarmManager.Instance.ViewNextMonster(isNext);
        }
        else
        {
            FarmManager.Instance.ViewNextMonster(isNext);
        }
        
	}
}
