/*
 * Data holder linking an egg-gen button to a friend's ID, picture and visuals.
 */
using UnityEngine;
public class EggGenButtonReference : MonoBehaviour
{
    public string facebookID;
    public string urlPic;

    public int inFriendArrayIndex;

    public GameObject sprite;
    public UILabel label;

    public GameObject inviteLabel;
}
