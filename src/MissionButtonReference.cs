/*
 * Holds inspector references to a mission row's labels, two reward slots (object, icon sprite and
 * amount label each), a new-mission marker, and the mission's ID.
 */
using UnityEngine;

public class MissionButtonReference : MonoBehaviour {

	public UILabel missionNumberLabel;
	public UILabel missionNameLabel;
	public UILabel missionDescriptionLabel;
	
	public GameObject firstReward;
	public UISprite firstRewardSprite;
	public UILabel firstRewardLabel;
	
	public GameObject secondReward;
	public UISprite secondRewardSprite;
	public UILabel secondRewardLabel;
	
	public GameObject iconNewObj;
	
	public string missionID;

}
