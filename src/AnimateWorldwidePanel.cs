/*
 * Builds two horizontally scrolling rows of friend buttons inside NGUI centre-on-child grids, a
 * top-rank row and a rival row, and keeps only a sliding window of buttons alive at a time. Start
 * styles the two tab buttons. When logged in to Facebook, it pages through the Graph API friend
 * list into allFriendFBID and then opens the rival row; when not logged in, it disconnects uLink
 * instead. A row's list arrives through CallBackGetFriendsTopRank or CallBackGetFriendsRival,
 * which start a coroutine that rebuilds up to 50 buttons spaced 180 units apart. When centring
 * lands on the first or last built button, up to 25 buttons are added on that side, each one
 * removing a button from the other side and shifting the tracked index and position fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class AnimateWorldwidePanel : MonoBehaviour
{
    /// <summary>
    /// Cap on the buttons a full rebuild creates; entries beyond the first 50 built are reached
    /// only by later extension steps.
    /// </summary>
    public const int MAXIMUM_CREATE_BUTTON = 50;
    /// <summary>
    /// Cap on the buttons one extension call adds. Each added button also destroys one at the
    /// opposite end, so the window keeps its size.
    /// </summary>
    public const int MAXIMUM_CREATE_ANOTHER_BUTTON = 25;

    public UICenterOnChild centerOnChildTopRank;
    public UICenterOnChild centerOnChildRival;
    public UnityEngine.GameObject confirmPanel;
    public UILabel confirmTextLabel;
    
    public UnityEngine.GameObject buttonPrefabs;
    public UnityEngine.GameObject connectingWall;

    public UnityEngine.GameObject rivalButton;
    public UnityEngine.GameObject topRankButton;

    /// <summary>
    /// Each entry's Name carries a leading character before the Facebook ID; every use strips it
    /// with Substring(1).
    /// </summary>
    public List<ScoreEntry> friendTopRank = new List<ScoreEntry>();
    public List<string> friendRival = new List<string>();

    /// <summary>
    /// IDs gathered from every Graph API friend page except the user's own; checkIsFBFriend tests
    /// membership here.
    /// </summary>
    public List<string> allFriendFBID = new List<string>();

    /// <summary>
    /// Set by FinishCenterTopRank and FinishCenterRival to the centred button, and read later by
    /// checkIsFBFriend.
    /// </summary>
    public EggGenButtonReference friendButtonReference { get; set; }

    /// <summary>
    /// Index into friendTopRank of the leftmost live button. It is -1 after a rebuild until a
    /// button is built.
    /// </summary>
    public int firstItemIndexTopRank { get; set; }

    /// <summary>
    /// Local position of the leftmost live button. A rebuild leaves it at zero, which is where the
    /// first button is placed.
    /// </summary>
    public Vector3 firstItemIndexPositionTopRank { get; set; }

    public int lastItemIndexTopRank { get; set; }

    /// <summary>
    /// Local position of the rightmost live button; each new button is placed 180 units beyond it.
    /// </summary>
    public Vector3 lastItemIndexPositionTopRank { get; set; }

    /// <summary>
    /// Live top-rank buttons in left-to-right order; index 0 and the last element match the first
    /// and last index fields.
    /// </summary>
    public List<UnityEngine.GameObject> buttonCreatedGroupTopRank = new List<UnityEngine.GameObject>();

    public int firstItemIndexRival { get; set; }

    public Vector3 firstItemIndexPositionRival { get; set; }

    public int lastItemIndexRival { get; set; }

    public Vector3 lastItemIndexPositionRival { get; set; }

    public List<UnityEngine.GameObject> buttonCreatedGroupRival = new List<UnityEngine.GameObject>();

    /// <summary>
    /// While false, opening a row requests fresh data from PlayerLocalData; once true, the cached
    /// list is rebuilt directly. Start resets both flags to false.
    /// </summary>
    public bool isOpenTopRankBefore { get; set; }
    public bool isOpenRivalBefore { get; set; }

    // Use this for initialization
    void Awake()
    {
        // Set up the refrence of script
        Instance = this;
    }

    void Start ()
    {
        isOpenTopRankBefore = false;
        isOpenRivalBefore = false;
        
        // The extension logic runs only through these callbacks, after a spring to a child has
        // finished.
        centerOnChildTopRank.onFinished = FinishCenterTopRank;
        centerOnChildRival.onFinished = FinishCenterRival;

        // The rival tab is drawn with a background alpha of 160 and an opaque label, and the
        // top-rank tab with alpha 89 and a label at about 0.36 alpha. This matches the rival row
        // that opens once the friend fetch ends.
        UIWidget[] childWidgetsRival = rivalButton.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget item in childWidgetsRival)
        {
            if (item.name.Contains("Background"))
                item.color = new Color32(109, 125, 143, 160);
            if (item.name.Contains("Label"))
                item.color = new Color(1f, 1f, 1f, 1f);
        }

        UIWidget[] childWidgetsTopRank = topRankButton.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget item in childWidgetsTopRank)
        {
            if (item.name.Contains("Background"))
                item.color = new Color32 (109, 125, 143, 89);
            if (item.name.Contains ("Label"))
                item.color = new Color (1f, 1f, 1f, 0.36078431372549019607843137254902f);
        }

        StartSetupButton ();
    }

    private void StartSetupButton ()
    {
        if (FB.IsLoggedIn)
        {
            getAllFriendFB();
        }
        else
        {
            uLink.Network.Disconnect ();
        }
    }

    /// <summary>
    /// Extends the window when the centred button is at either end. If the window holds a single
    /// button, both branches run. The full-screen wall is hidden even when nothing is centred.
    /// </summary>
    void FinishCenterTopRank ()
    {
        if (centerOnChildTopRank.centeredObject != null)
        {
            friendButtonReference = centerOnChildTopRank.centeredObject.GetComponent<EggGenButtonReference> ();

            // Example: a rebuild over indices 0..49 sets lastItemIndexTopRank to 49, so centring
            // on index 49 extends rightward from index 50.
            if (friendButtonReference.inFriendArrayIndex == lastItemIndexTopRank)
            {
                GenerateAnotherFBButtonTopRank (true, centerOnChildTopRank.centeredObject.name);
            }

            if (friendButtonReference.inFriendArrayIndex == firstItemIndexTopRank)
            {
                GenerateAnotherFBButtonTopRank (false, centerOnChildTopRank.centeredObject.name);
            }
        }

        FarmReference.Instance.allScreenWall.SetActive (false);
    }

    void FinishCenterRival ()
    {
        if (centerOnChildRival.centeredObject != null)
        {
            friendButtonReference = centerOnChildRival.centeredObject.GetComponent<EggGenButtonReference> ();
            
            if (friendButtonReference.inFriendArrayIndex == lastItemIndexRival)
            {
                GenerateAnotherFBButtonRival (true, centerOnChildRival.centeredObject.name);
            }

            if (friendButtonReference.inFriendArrayIndex == firstItemIndexRival)
            {
                GenerateAnotherFBButtonRival (false, centerOnChildRival.centeredObject.name);
            }
        }
        
        FarmReference.Instance.allScreenWall.SetActive (false);
    }
    

    /// <summary>
    /// The visible row decides whose name goes into the prompt; the rival row is checked first. A
    /// centred object must exist in that row.
    /// </summary>
    public void showConfirmPanel()
    {
        NGUITools.SetActiveSelf(confirmPanel, true);
        if(centerOnChildRival.transform.parent.gameObject.activeSelf)
            confirmTextLabel.text = "Do you want to visit " + centerOnChildRival.centeredObject.GetComponent<EggGenButtonReference>().label.text + "?";
        else
            confirmTextLabel.text = "Do you want to visit " + centerOnChildTopRank.centeredObject.GetComponent<EggGenButtonReference>().label.text + "?";
    }
    
    /// <summary>
    /// Clearing first lets the paged callbacks accumulate from empty. The connecting wall stays up
    /// until a row is built or the request fails.
    /// </summary>
    public void getAllFriendFB()
    {
        NGUITools.SetActiveSelf(connectingWall, true);
    
        allFriendFBID.Clear();

        // Requests up to 500 friends per page; further pages are followed through paging.next.
        FB.API("/me/friends?limit=500", Facebook.HttpMethod.GET, CallBackGetFriendsFB, null);
    }
    
    /// <summary>
    /// Runs once per page. It appends that page's IDs, then either requests the next page or, at
    /// any terminal case (error, unparsable text, no data, no paging, no next), opens the rival
    /// row. Only the error path hides the connecting wall here; the other paths leave it to the row
    /// rebuild.
    /// </summary>
    public void CallBackGetFriendsFB(FBResult result)
    {
        if (result.Error == null)
        {
            var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
            
            if (dict != null)
            {
                if (dict.ContainsKey("data"))
                {
                    var pagesList = (List<object>)dict["data"];

                    foreach (var entry in pagesList)
                    {
                        // Each entry is expected to be a dictionary with an "id" key; other shapes
                        // throw on the cast.
                        string tempName = ((Dictionary<string, object>)entry)["id"].ToString ();

                        if (tempName != FB.UserId)
                        {
                            allFriendFBID.Add (tempName);
                        }
                    }
                    
                    if (dict.ContainsKey("paging"))
                    {
                        Dictionary<string, object> nextPage = (Dictionary<string, object>)dict["paging"];
                        
                        if (nextPage.ContainsKey("next"))
                        {
                            setFBFriendButtonContinue(nextPage);
                        }
                        else
                        {
                            setFBFriendRivalButton ();
                        }
                    }
                    else
                    {
                        setFBFriendRivalButton ();
                    }
                }
                else
                {
                    setFBFriendRivalButton ();
                }
            }
            else
            {
                setFBFriendRivalButton ();
            }
        }
        else
        {
            NGUITools.SetActiveSelf(connectingWall, false);

            setFBFriendRivalButton ();
        }
    }
    
    void setFBFriendButtonContinue(Dictionary<string, object> nextPage)
    {
        // Strips the Graph API host so FB.API receives a relative path. The reply re-enters
        // CallBackGetFriendsFB without clearing allFriendFBID, so the pages add up.
        FB.API(nextPage["next"].ToString().Replace("https://graph.facebook.com/", string.Empty), Facebook.HttpMethod.GET, CallBackGetFriendsFB, null);
    }

    /// <summary>
    /// Shows the top-rank row and hides the rival row. With no earlier open, it clears the list,
    /// raises the wall and asks PlayerLocalData for data. Otherwise it replays the cached
    /// friendTopRank through the rebuild callback.
    /// </summary>
    public void setFBFriendTopRankButton ()
    {
        NGUITools.SetActiveSelf(centerOnChildTopRank.transform.parent.gameObject, true);
        NGUITools.SetActiveSelf(centerOnChildRival.transform.parent.gameObject, false);

        if (!isOpenTopRankBefore)
        {
            NGUITools.SetActiveSelf(connectingWall, true);
            
            friendTopRank.Clear ();

            PlayerLocalData.Instance.getTopRank ();
        }
        else
        {
            CallBackGetFriendsTopRank (friendTopRank);
        }
    }

    public void setFBFriendRivalButton ()
    {
        NGUITools.SetActiveSelf(centerOnChildTopRank.transform.parent.gameObject, false);
        NGUITools.SetActiveSelf(centerOnChildRival.transform.parent.gameObject, true);

        if (!isOpenRivalBefore)
        {
            NGUITools.SetActiveSelf(connectingWall, true);
            
            friendRival.Clear ();

            PlayerLocalData.Instance.getRival ();
        }
        else
        {
            CallBackGetFriendsRival (friendRival);
        }
    }
    
    /// <summary>
    /// The list is stored before the coroutine starts because the coroutine reads friendTopRank
    /// after a one-frame wait.
    /// </summary>
    public void CallBackGetFriendsTopRank (List<ScoreEntry> result)
    {
        friendTopRank = result;
        StartCoroutine(GenerateFBButtonTopRank());
        NGUITools.SetActiveSelf(connectingWall, false);
    }
    
    public void CallBackGetFriendsRival (List<string> result)
    {
        friendRival = result;
        StartCoroutine(GenerateFBButtonRival());
        NGUITools.SetActiveSelf(connectingWall, false);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the one-frame wait below comes before any
    /// rebuild. Without it, old and new children would share the grid during that frame.
    /// </summary>
    public IEnumerator GenerateFBButtonTopRank()
    {
        // This allow the destroy coroutine to occer
        for (int i = centerOnChildTopRank.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(centerOnChildTopRank.transform.GetChild(i).gameObject);
        }
        
        yield return null;

        // -1 marks that no button exists yet. It stays -1 if every entry is skipped or the list is
        // empty.
        firstItemIndexTopRank = -1;
        lastItemIndexTopRank = -1;
        firstItemIndexPositionTopRank = Vector3.zero;
        lastItemIndexPositionTopRank = Vector3.zero;
        
        buttonCreatedGroupTopRank.Clear();

        int totalCount = 0;

        bool isRememberFirstIndex = false;

        for (int i = 0; i < friendTopRank.Count; i++)
        {
            print("Name " + i + " : " + friendTopRank[i].Name);

            // The cap is checked before the self-skip, so totalCount counts only buttons actually
            // built.
            if (totalCount >= MAXIMUM_CREATE_BUTTON)
                break;

            // Skips the player's own entry by matching FB.UserId against the name minus its first
            // character.
            if (friendTopRank[i].Name.Substring (1).Contains (FB.UserId))
                continue;

            // The 180 step is added before the first-button check, which then resets the position
            // to zero. Example: if entries 0 and 2 are built and entry 1 is the player, entry 0
            // sits at x 0 and entry 2 at x 180.
            lastItemIndexPositionTopRank += new Vector3(180, 0, 0);
            
            if (!isRememberFirstIndex)
            {
                isRememberFirstIndex = true;
                firstItemIndexTopRank = i;
                lastItemIndexPositionTopRank = Vector3.zero;
            }
            
            GameObject tempObj = (Instantiate(buttonPrefabs) as GameObject);
            tempObj.name = friendTopRank[i].Name;
            tempObj.transform.parent = centerOnChildTopRank.transform;
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.localPosition = lastItemIndexPositionTopRank;

            EggGenButtonReference obj = tempObj.GetComponent<EggGenButtonReference>();
            obj.facebookID = friendTopRank[i].Name.Substring (1);
            obj.inFriendArrayIndex = i;
            obj.urlPic = "http://graph.facebook.com/" + obj.facebookID + "/picture";
            
            buttonCreatedGroupTopRank.Add(tempObj);
            // Updated on each built button, so it ends as the array index of the rightmost one.
            lastItemIndexTopRank = i;
            totalCount += 1;
        }

        NGUITools.SetActiveSelf(connectingWall, false);
    }

    /// <summary>
    /// The forward branch appends after the last index and drops the leftmost button; the backward
    /// branch prepends before the first index and drops the rightmost. Example: a window over 0..49
    /// at x 0..8820 extends forward by adding index 50 at x 9000 and destroying index 0. The first
    /// index becomes 1, and the first position becomes 180.
    /// </summary>
    public void GenerateAnotherFBButtonTopRank (bool isFromLastIndex, string firstString)
    {
        int i = 0;

        if (isFromLastIndex)
        {
            for (int k = lastItemIndexTopRank + 1; k < friendTopRank.Count; k++)
            {
                // Self entries are skipped without counting, so up to 25 buttons are still added.
                if (i >= MAXIMUM_CREATE_ANOTHER_BUTTON)
                    break;
                
                if (friendTopRank[k].Name.Substring (1).Contains (FB.UserId))
                    continue;
                
                lastItemIndexPositionTopRank += new Vector3(180, 0, 0);
                // Both ends move by 180 because one button is added on the right and one removed
                // on the left.
                firstItemIndexPositionTopRank += new Vector3(180, 0, 0);
                
                GameObject tempObj = (Instantiate(buttonPrefabs) as GameObject);
                tempObj.name = friendTopRank[k].Name;
                tempObj.transform.parent = centerOnChildTopRank.transform;
                tempObj.transform.localScale = Vector3.one;
                tempObj.transform.localPosition = lastItemIndexPositionTopRank;
                
                EggGenButtonReference obj = tempObj.GetComponent<EggGenButtonReference>();
                obj.facebookID = friendTopRank[k].Name.Substring (1);
                obj.inFriendArrayIndex = k;
                obj.urlPic = "http://graph.facebook.com/" + obj.facebookID + "/picture";
                
                buttonCreatedGroupTopRank.Add(tempObj);
                lastItemIndexTopRank = k;
                
                // Read from element 1 before RemoveAt(0) shifts the list, so it names the button
                // that becomes leftmost.
                firstItemIndexTopRank = buttonCreatedGroupTopRank[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
                GameObject tempObj2 = buttonCreatedGroupTopRank[0];
                Destroy(tempObj2);
                buttonCreatedGroupTopRank.RemoveAt(0);

                i++;
            }
        }
        else
        {
            // Walks backward from just before the current first index, stopping at array index 0.
            for (int k = firstItemIndexTopRank - 1; k >= 0; k--)
            {
                if (i >= MAXIMUM_CREATE_ANOTHER_BUTTON)
                    break;
                
                if (friendTopRank[k].Name.Substring (1).Contains (FB.UserId))
                    continue;
                
                firstItemIndexPositionTopRank -= new Vector3(180, 0, 0);
                lastItemIndexPositionTopRank -= new Vector3(180, 0, 0);

                GameObject tempObj = (Instantiate(buttonPrefabs) as GameObject);
                tempObj.name = friendTopRank[k].Name;
                tempObj.transform.parent = centerOnChildTopRank.transform;
                tempObj.transform.localScale = Vector3.one;
                tempObj.transform.localPosition = firstItemIndexPositionTopRank;
                
                EggGenButtonReference obj = tempObj.GetComponent<EggGenButtonReference>();
                obj.facebookID = friendTopRank[k].Name.Substring (1);
                obj.inFriendArrayIndex = k;
                obj.urlPic = "http://graph.facebook.com/" + obj.facebookID + "/picture";
                
                buttonCreatedGroupTopRank.Insert(0, tempObj);

                firstItemIndexTopRank = k;
                // Read from the second-to-last element before the last is removed, so it names the
                // button that becomes rightmost.
                lastItemIndexTopRank = buttonCreatedGroupTopRank[buttonCreatedGroupTopRank.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
                GameObject tempObj2 = buttonCreatedGroupTopRank[buttonCreatedGroupTopRank.Count - 1];
                Destroy(tempObj2);
                buttonCreatedGroupTopRank.RemoveAt(buttonCreatedGroupTopRank.Count - 1);

                i++;
            }
        }
    }

    /// <summary>
    /// Mirrors GenerateFBButtonTopRank over friendRival, whose entries are plain strings rather
    /// than score entries.
    /// </summary>
    public IEnumerator GenerateFBButtonRival()
    {
        // This allow the destroy coroutine to occer
        for (int i = centerOnChildRival.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(centerOnChildRival.transform.GetChild(i).gameObject);
        }
        
        yield return null;

        firstItemIndexRival = -1;
        lastItemIndexRival = -1;
        firstItemIndexPositionRival = Vector3.zero;
        lastItemIndexPositionRival = Vector3.zero;
        
        buttonCreatedGroupRival.Clear();

        int totalCount = 0;

        bool isRememberFirstIndex = false;

        for (int i = 0; i < friendRival.Count; i++)
        {
            if (totalCount >= MAXIMUM_CREATE_BUTTON)
                break;
            
            // Same self-skip as the top-rank row: the first character is dropped before matching
            // FB.UserId.
            if (friendRival[i].Substring (1).Contains (FB.UserId))
                continue;
            
            lastItemIndexPositionRival += new Vector3(180, 0, 0);
            
            if (!isRememberFirstIndex)
            {
                isRememberFirstIndex = true;
                firstItemIndexRival = i;
                lastItemIndexPositionRival = Vector3.zero;
            }
            
            GameObject tempObj = (Instantiate(buttonPrefabs) as GameObject);
            tempObj.name = friendRival[i];
            tempObj.transform.parent = centerOnChildRival.transform;
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.localPosition = lastItemIndexPositionRival;

            EggGenButtonReference obj = tempObj.GetComponent<EggGenButtonReference>();
            obj.facebookID = friendRival[i].Substring (1);
            obj.inFriendArrayIndex = i;
            obj.urlPic = "http://graph.facebook.com/" + obj.facebookID + "/picture";
            
            buttonCreatedGroupRival.Add(tempObj);
            lastItemIndexRival = i;
            totalCount += 1;
        }
        
        NGUITools.SetActiveSelf(connectingWall, false);
    }

    /// <summary>
    /// Mirrors GenerateAnotherFBButtonTopRank over friendRival and the rival index and position
    /// fields.
    /// </summary>
    public void GenerateAnotherFBButtonRival (bool isFromLastIndex, string firstString)
    {
        int i = 0;
        
        if (isFromLastIndex)
        {
            for (int k = lastItemIndexRival + 1; k < friendRival.Count; k++)
            {
                if (i >= MAXIMUM_CREATE_ANOTHER_BUTTON)
                    break;
                
                if (friendRival[k].Substring (1).Contains (FB.UserId))
                    continue;
                
                lastItemIndexPositionRival += new Vector3(180, 0, 0);
                firstItemIndexPositionRival += new Vector3(180, 0, 0);
                
                GameObject tempObj = (Instantiate(buttonPrefabs) as GameObject);
                tempObj.name = friendRival[k];
                tempObj.transform.parent = centerOnChildRival.transform;
                tempObj.transform.localScale = Vector3.one;
                tempObj.transform.localPosition = lastItemIndexPositionRival;
                
                EggGenButtonReference obj = tempObj.GetComponent<EggGenButtonReference>();
                obj.facebookID = friendRival[k].Substring (1);
                obj.inFriendArrayIndex = k;
                obj.urlPic = "http://graph.facebook.com/" + obj.facebookID + "/picture";
                
                buttonCreatedGroupRival.Add(tempObj);
                lastItemIndexRival = k;
                
                // Taken before RemoveAt(0) so that index 1 still refers to the button that becomes
                // leftmost.
                firstItemIndexRival = buttonCreatedGroupRival[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
                GameObject tempObj2 = buttonCreatedGroupRival[0];
                Destroy(tempObj2);
                buttonCreatedGroupRival.RemoveAt(0);

                i++;
            }
        }
        else
        {
            for (int k = firstItemIndexRival - 1; k >= 0; k--)
            {
                if (i >= MAXIMUM_CREATE_ANOTHER_BUTTON)
                    break;
                
                if (friendRival[k].Substring (1).Contains (FB.UserId))
                    continue;
                
                firstItemIndexPositionRival -= new Vector3(180, 0, 0);
                lastItemIndexPositionRival -= new Vector3(180, 0, 0);
                
                GameObject tempObj = (Instantiate(buttonPrefabs) as GameObject);
                tempObj.name = friendRival[k];
                tempObj.transform.parent = centerOnChildRival.transform;
                tempObj.transform.localScale = Vector3.one;
                tempObj.transform.localPosition = firstItemIndexPositionRival;
                
                EggGenButtonReference obj = tempObj.GetComponent<EggGenButtonReference>();
                obj.facebookID = friendRival[k].Substring (1);
                obj.inFriendArrayIndex = k;
                obj.urlPic = "http://graph.facebook.com/" + obj.facebookID + "/picture";
                
                buttonCreatedGroupRival.Insert(0, tempObj);

                firstItemIndexRival = k;
                // Taken before the last element is removed so that it names the new rightmost
                // button.
                lastItemIndexRival = buttonCreatedGroupRival[buttonCreatedGroupRival.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
                GameObject tempObj2 = buttonCreatedGroupRival[buttonCreatedGroupRival.Count - 1];
                Destroy(tempObj2);
                buttonCreatedGroupRival.RemoveAt(buttonCreatedGroupRival.Count - 1);

                i++;
            }
        }
    }

    public void VisitFriendHome ()
    {
        // The full-screen wall is raised before the asynchronous load of the FarmFriend scene.
        NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall, true);
        Application.LoadLevelAsync("FarmFriend");
    }

    /// <summary>
    /// Flags whether the most recently centred button is a Facebook friend. It depends on
    /// friendButtonReference having been set by a centring callback and on allFriendFBID having
    /// been filled.
    /// </summary>
    public void checkIsFBFriend ()
    {
        if (allFriendFBID.Contains (friendButtonReference.facebookID))
        {
            PlayerLocalData.Instance.isFriendPlayer = true;
        }
        else
        {
            PlayerLocalData.Instance.isFriendPlayer = false;
        }
    }
    
    /// <summary>
    /// Assigned in Awake; if several instances awake, the last one is kept.
    /// </summary>
    public static AnimateWorldwidePanel Instance;
}
