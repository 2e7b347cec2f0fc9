/*
 * Builds a horizontally scrolling strip of friend buttons from the Graph API. At Start it requests
 * the player's friends page by page into friendHasData, then the invitable friends into
 * friendNoData. Once both are in, it greys out alphabet filter labels that no name matches and
 * spawns the buttons 180 units apart under the centering grid. The shown range is tracked by
 * firstItemIndex/lastItemIndex, with buttonCreatedGroup holding the buttons left to right; indices
 * below friendHasData.Count point into friendHasData, and higher ones into friendNoData offset by
 * that count. When centering lands on the first or last shown button, GenerateAnotherFBButton
 * slides that window by adding buttons at one end and destroying as many at the other, and the
 * same component also drives the visit and invite prompts and a counter animation that runs to 20.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook.MiniJSON;

public class AnimateFriendPanel : MonoBehaviour
{
	/// <summary>
	/// Caps how many buttons one full generation creates, counting both lists together. It is also
	/// the threshold for the friend-count achievement: more than 50 friends with data triggers it.
	/// </summary>
	public const int MAXIMUM_CREATE_BUTTON = 50;
	/// <summary>
	/// Caps how many buttons one GenerateAnotherFBButton call adds. Each added button destroys one
	/// at the opposite end, so the strip keeps the size it had after the last full generation.
	/// </summary>
	public const int MAXIMUM_CREATE_ANOTHER_BUTTON = 25;
	
	/// <summary>
	/// Grid whose children are the friend buttons. Its centeredObject is the button that the
	/// confirm text, invite text and sendInvite act on, and its onFinished is hooked to
	/// FinishCenter in Start.
	/// </summary>
	public UICenterOnChild centerOnChild;
	public GameObject confirmPanel;
	public UILabel confirmTextLabel;
	public GameObject invitePanel;
	public UILabel inviteTextLabel;
	public GameObject buttonPrefabs;
	public GameObject selectedFrameAlphabet;
	/// <summary>
	/// Shown while Graph requests are in flight and hidden once generation starts.
	/// </summary>
	public GameObject connectingWall;
	
	/// <summary>
	/// Combined index of the leftmost shown button, or -1 when none exists. A combined index is i
	/// for friendHasData[i] and friendHasData.Count + i for friendNoData[i]; with 30 friends with
	/// data, friendNoData[2] is 32.
	/// </summary>
	public int firstItemIndex;
	/// <summary>
	/// Local position of the leftmost button. A full generation leaves it at zero, and sliding
	/// moves it by 180 per added button so it keeps matching the leftmost survivor.
	/// </summary>
	public Vector3 firstItemIndexPosition;
	/// <summary>
	/// Combined index of the rightmost shown button, or -1 when none; FinishCenter compares the
	/// centered button against it to trigger extension to the right.
	/// </summary>
	public int lastItemIndex;
	/// <summary>
	/// Local position of the rightmost button; the next button to the right is placed 180 units
	/// past it.
	/// </summary>
	public Vector3 lastItemIndexPosition;
	
	/// <summary>
	/// Entries from the friends request, each a dictionary with "name" and "id". Sorted ordinally
	/// by name before buttons are built, so combined indices depend on that order.
	/// </summary>
	public List<object> friendHasData = new List<object>();
	/// <summary>
	/// Entries from the invitable friends request. Besides "name" and "id", each must carry
	/// picture.data.url, which becomes the button's image URL.
	/// </summary>
	public List<object> friendNoData = new List<object>();
	
	/// <summary>
	/// Live buttons in left-to-right order. Sliding reads entries at index 1 and Count - 2, so it
	/// needs at least two buttons present.
	/// </summary>
	public List<GameObject> buttonCreatedGroup;

	/// <summary>
	/// Set by FinishCenter to the component on the centered button.
	/// </summary>
	public EggGenButtonReference friendButtonReference {get;set;}

	#region Kappapagos
	public GameObject KappapagosPanel;
	public Transform KappapagosAnimParent;
	public UILabel KappapagosRemainingToGetLabel;
	public UILabel GetNewKappaEggLabel;
	public Renderer KappapagosEggMat;

	/// <summary>
	/// Set by OnClickOkKappaEgg and polled by PlayKappapagosAnim while the full-count egg prompt is
	/// shown.
	/// </summary>
	public bool isOkFromKappaEgg;
	
	
	/// <summary>
	/// Shows 20 minus the stored count; set in Start and refreshed by PlayKappapagosAnim.
	/// </summary>
	public UILabel KappapagosRemainingOutsideLabel;
	
	public GameObject GetNewEggAnimParent;
	
	#endregion

	/// <summary>
	/// Most recently awakened instance, used by other scripts to reach this panel.
	/// </summary>
	public static AnimateFriendPanel Instance;
	
	void Awake()
	{
		// Assigned in Awake so it is already set when other components run their Start.
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Hooked before the buttons exist, so every later centering, including the first one on
		// the new buttons, goes through FinishCenter.
		centerOnChild.onFinished = FinishCenter;
		
		StartSetupButton();
		
		// Remaining count is 20 minus the stored count; a stored 7 shows 13.
		KappapagosRemainingOutsideLabel.text = (20 - PlayerLocalData.Instance.data.kappapagosCountData).ToString();
		
	}
	
	// call from Start
	// start setup button
	private void StartSetupButton()
	{
		// Only a logged-in session starts the friend fetch. Otherwise the network session is
		// disconnected and no buttons are built.
		if(FB.IsLoggedIn)
		{
			// set button for facebook friend
			setFBFriendButton();
		}
		else
		{
			uLink.Network.Disconnect();
		}
	}
	
	private void FinishCenter()
	{
		// With nothing centered, only the full-screen blocker is hidden below.
		if(centerOnChild.centeredObject != null)
		{
			friendButtonReference = centerOnChild.centeredObject.GetComponent<EggGenButtonReference>();
			// Reaching the last shown index extends the strip to the right, and reaching the first
			// extends it to the left. The centered button's name starts with 'A' for an unfiltered
			// strip or 'S' for a filtered one, which tells GenerateAnotherFBButton how to pick
			// entries.
			if(friendButtonReference.inFriendArrayIndex == lastItemIndex)
			{
				GenerateAnotherFBButton(true, centerOnChild.centeredObject.name);
			}
			if(friendButtonReference.inFriendArrayIndex == firstItemIndex)
			{
				GenerateAnotherFBButton(false, centerOnChild.centeredObject.name);
			}
		}
		
		// Hides the full-screen blocker every time centering finishes, whether or not a button is
		// centered.
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	// Show confirm panel
	public void showConfirmPanel()
	{
		// Reads the label of the centered button, so a button must be centered when this is
		// called.
		NGUITools.SetActiveSelf(confirmPanel, true);
		confirmTextLabel.text = 
		"Do you want to visit " + centerOnChild.centeredObject.GetComponent<EggGenButtonReference>().label.text + "?";
	}
	
	// Show invite panel
	public void showInvitePanel()
	{
		// Like the confirm panel, the text comes from the centered button's label.
		NGUITools.SetActiveSelf(invitePanel, true);
		inviteTextLabel.text = 
		"Send " + centerOnChild.centeredObject.GetComponent<EggGenButtonReference>().label.text + " an invitation?";
	}
	
	#region setFBButton
	/// <summary>
	/// Starting point of the fetch chain: friends pages, then invitable pages, then generation.
	/// Both lists are cleared first so a repeated call does not duplicate entries.
	/// </summary>
	public void setFBFriendButton()
	{
		NGUITools.SetActiveSelf(connectingWall, true);
		friendHasData.Clear();
		friendNoData.Clear();
		
		// Requests up to 500 per page; any further pages are followed through paging.next in the
		// callback.
		FB.API("/me/friends?limit=500", Facebook.HttpMethod.GET, CallBackGetFriends);
		
	}
	
	/// <summary>
	/// Appends each page's data entries to friendHasData. A paging.next value requests the
	/// following page with this same callback. Every other outcome, including a request error,
	/// unparsable text or a missing "data" key, moves on to the invitable friends, so a failed
	/// friends request still leads to buttons.
	/// </summary>
	public void CallBackGetFriends(FBResult result)
	{
		if(result.Error == null)
		{
			
			
			
			// MiniJSON returns object; a top-level value that is not a JSON object becomes null
			// here and takes the invitable branch below.
			Dictionary<string, object> jsonObj = Json.Deserialize(result.Text) as Dictionary<string, object>;
			List<object> friends;
			
			if(jsonObj != null)
			{
				
				
				
				if(jsonObj.ContainsKey("data"))
				{
					
					
					
					// Expects "data" to be a JSON array, which MiniJSON produces as List<object>.
					friends = (List<object>)jsonObj["data"];
					foreach(object friend in friends)
					{
						friendHasData.Add(friend);
					}
					
					
					// A page with no paging block, or a paging block without next, is treated as
					// the last page.
					if(jsonObj.ContainsKey("paging"))
					{
						Dictionary<string, object> tempPaging = (Dictionary<string, object>)jsonObj["paging"];
						
						if(tempPaging.ContainsKey("next"))
						{
							setFBFriendButtonContinue(tempPaging);

						}
						else
						{
							
							
							FB.API("/me/invitable_friends?limit=500", Facebook.HttpMethod.GET, CallBackGetInviteFriends);
							
						}
						
						
					}
					else
					{
						
						
						FB.API("/me/invitable_friends?limit=500", Facebook.HttpMethod.GET, CallBackGetInviteFriends);
						
					}
				}
				else
				{
					
					
					FB.API("/me/invitable_friends?limit=500", Facebook.HttpMethod.GET, CallBackGetInviteFriends);
											
				}
				
			}
			else
			{
				
				
				FB.API("/me/invitable_friends?limit=500", Facebook.HttpMethod.GET, CallBackGetInviteFriends);
				
			}
		}
		else
		{
			
			
			
			FB.API("/me/invitable_friends?limit=500", Facebook.HttpMethod.GET, CallBackGetInviteFriends);
			
		}
		
	}
	
	/// <summary>
	/// Same paging pattern as CallBackGetFriends, filling friendNoData. Every terminal branch
	/// colours the alphabet labels, starts GenerateFBButton and hides the connecting wall. An error
	/// here still builds buttons from whatever friendHasData holds.
	/// </summary>
	public void CallBackGetInviteFriends(FBResult result)
	{
		
		
		
		if(result.Error == null)
		{
			
			
			
			Dictionary<string, object> jsonObj = Json.Deserialize(result.Text) as Dictionary<string, object>;
			List<object> friends;
			
			
			if(jsonObj != null)
			{
				
				
				
				if(jsonObj.ContainsKey("data"))
				{
					
					
					
					// Each entry is appended unchanged; the picture URL is read from it later when
					// its button is built.
					friends = (List<object>)jsonObj["data"];
					foreach(object friend in friends)
					{
						friendNoData.Add(friend);
					}
					
					
					if(jsonObj.ContainsKey("paging"))
					{
						Dictionary<string, object> tempPaging = (Dictionary<string, object>)jsonObj["paging"];
						
						if(tempPaging.ContainsKey("next"))
						{
							// Requests the next invitable page; generation waits until a page
							// without next arrives.
							setFBInviteFriendButtonContinue(tempPaging);

						}
						else
						{
							
							
							// Labels are coloured from the unsorted lists; only first letters
							// matter, so order does not change the result.
							setColorAlphabetLabel();
							// Runs as a coroutine because generation waits a frame after
							// destroying old buttons.
							StartCoroutine(GenerateFBButton());
							NGUITools.SetActiveSelf(connectingWall, false);
							
						}
						
						
					}
					else
					{
						
						
						
						setColorAlphabetLabel();
						StartCoroutine(GenerateFBButton());
						NGUITools.SetActiveSelf(connectingWall, false);
						
					}
				}
				else
				{
					
					
					
					setColorAlphabetLabel();
					StartCoroutine(GenerateFBButton());
					NGUITools.SetActiveSelf(connectingWall, false);
					
				}
				
			}
			else
			{
				
				
				
				setColorAlphabetLabel();
				StartCoroutine(GenerateFBButton());
				NGUITools.SetActiveSelf(connectingWall, false);
				
			}
		}
		else
		{
			
			
			
			setColorAlphabetLabel();
			StartCoroutine(GenerateFBButton());
			NGUITools.SetActiveSelf(connectingWall, false);
			
		}
		
	}
	
	/// <summary>
	/// Strips the host prefix from the absolute next-page URL so FB.API receives only the path and
	/// query. A next value with any other prefix is passed unchanged.
	/// </summary>
	private void setFBFriendButtonContinue(Dictionary<string, object> nextPage)
	{
		
		
		FB.API(nextPage["next"].ToString().Replace("https://graph.facebook.com/", string.Empty), Facebook.HttpMethod.GET, CallBackGetFriends);
	}
	
	/// <summary>
	/// Same as setFBFriendButtonContinue, but routes the next page back to
	/// CallBackGetInviteFriends.
	/// </summary>
	private void setFBInviteFriendButtonContinue(Dictionary<string, object> nextPage)
	{
		
		
		FB.API(nextPage["next"].ToString().Replace("https://graph.facebook.com/", string.Empty), Facebook.HttpMethod.GET, CallBackGetInviteFriends);
	}
	
	/// <summary>
	/// Collects the lowercased first character of every name in both lists, then colours each
	/// alphabet filter label under this object. "all" is always white. A label containing '#' is
	/// white if any name starts with something other than an ASCII letter. Any other label is white
	/// if some name starts with its first letter, and grey otherwise. With names "Ann" and "3po",
	/// 'A' and '#' are white and 'B' is grey.
	/// </summary>
	public void setColorAlphabetLabel()
	{
		List<string> tempFriendNameFirstCharacter = new List<string>();
		
		for(int i = 0; i < friendHasData.Count; i++)
		{
			// Indexing [0] requires every name to be non-empty.
			tempFriendNameFirstCharacter.Add(((Dictionary<string, object>)friendHasData[i])["name"].ToString()[0].ToString().ToLower());
		}
		for(int i = 0; i < friendNoData.Count; i++)
		{
			tempFriendNameFirstCharacter.Add(((Dictionary<string, object>)friendNoData[i])["name"].ToString()[0].ToString().ToLower());
		}
		
		
		AnotherFBAlphabetButtonClick[] allAnotherButton = transform.GetComponentsInChildren<AnotherFBAlphabetButtonClick>() as AnotherFBAlphabetButtonClick[];
		foreach(AnotherFBAlphabetButtonClick anotherAlphabetTemp in allAnotherButton)
		{
			// Compared case-insensitively, so "All" or "ALL" also count as the all label.
			if(anotherAlphabetTemp.firstCharacter.ToLower() == "all")
			{
				anotherAlphabetTemp.GetComponent<UILabel>().color = Color.white;
			}
			else if(anotherAlphabetTemp.firstCharacter.Contains("#"))
			{
				bool isFoundMatching = false;
				for(int i = 0; i < tempFriendNameFirstCharacter.Count; i++)
				{
					// The string has one character; accented letters such as 'é' fail ^[a-zA-Z],
					// so they light the '#' label rather than a letter.
					if(!Regex.IsMatch(tempFriendNameFirstCharacter[i], @"^[a-zA-Z]"))
					{
						// The loop continues after a match; the outcome is the same, since one
						// match is enough.
						isFoundMatching = true;
					}
				}
				
				if(isFoundMatching)
				{
					anotherAlphabetTemp.GetComponent<UILabel>().color = Color.white;
				}
				else
				{
					anotherAlphabetTemp.GetComponent<UILabel>().color = Color.gray;
				}
			}
			else
			{
				// Only the first character of the label's firstCharacter is compared, lowercased
				// to match the collected characters.
				if(tempFriendNameFirstCharacter.Contains(anotherAlphabetTemp.firstCharacter.ToLower()[0].ToString()))
				{
					anotherAlphabetTemp.GetComponent<UILabel>().color = Color.white;
				}
				else
				{
					anotherAlphabetTemp.GetComponent<UILabel>().color = Color.gray;
				}
			}
		}
		
		
	}
	
	// generate button from fb data
	public IEnumerator GenerateFBButton()
	{
		// Destroys existing buttons back to front. Destroy takes effect at the end of the frame,
		// so the yield below lets them go before the new buttons are parented.
		for(int childTempIndex = centerOnChild.transform.childCount - 1; childTempIndex >= 0; childTempIndex--)
		{
			Destroy(centerOnChild.transform.GetChild(childTempIndex).gameObject);
		}
		yield return null;
		
		// Ordinal comparison orders by character code: uppercase before lowercase, so "Zed" sorts
		// before "adam". Combined indices are positions in these sorted lists.
		friendHasData.Sort(delegate(object x, object y){return string.Compare(((Dictionary<string, object>)x)["name"].ToString(), ((Dictionary<string, object>)y)["name"].ToString(), System.StringComparison.Ordinal);});
		friendNoData.Sort(delegate(object x, object y){return string.Compare(((Dictionary<string, object>)x)["name"].ToString(), ((Dictionary<string, object>)y)["name"].ToString(), System.StringComparison.Ordinal);});
		
		// The achievement check is skipped once achievement 25 is recorded.
		if(!PlayerLocalData.Instance.data.achievementData.Contains(25))
		{
			if(friendHasData.Count > MAXIMUM_CREATE_BUTTON)
			{
				PlayerLocalData.Instance.hasFriendMoreThan50Achievement();
			}
		}
		
		
		// Window state is reset so the loops below can record the first button and lay out from
		// zero.
		firstItemIndex = -1;
		lastItemIndex = -1;
		firstItemIndexPosition = Vector3.zero;
		lastItemIndexPosition = Vector3.zero;
		
		buttonCreatedGroup.Clear();
		
		int totalCount = 0;
		bool isRememberFirstIndex = false;
		
		// Friends with data come first, then invitable friends, with at most 50 buttons in all. If
		// 50 or more friends have data, no invitable button is built here.
		for(int i = 0; i < friendHasData.Count; i ++)
		{
			
			
			if(totalCount >= MAXIMUM_CREATE_BUTTON)
			{
				break;
			}
			
			Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
			
			// insert button from previous position.x
			lastItemIndexPosition += new Vector3(180, 0, 0);
			
			
			// The first button records firstItemIndex and pulls the position back to zero, undoing
			// the +180 just added. Positions therefore run 0, 180, 360, and so on.
			if(!isRememberFirstIndex)
			{
				isRememberFirstIndex = true;
				firstItemIndex = i;
				
				lastItemIndexPosition = Vector3.zero;
				
			}
			
			GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
			
			// The 'A' prefix marks an unfiltered strip. FinishCenter passes this name to
			// GenerateAnotherFBButton, which checks its first character.
			tempObj.name = "A" + tempFriend["name"];
			tempObj.transform.parent = centerOnChild.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = lastItemIndexPosition;
			
			EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
			// The invite label is hidden for friends with data and shown for invitable ones.
			NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
			
			eggGenButtonReference.facebookID = tempFriend["id"].ToString();
			eggGenButtonReference.label.text = tempFriend["name"].ToString();
			// For friends with data the picture URL is built from the id; invitable entries supply
			// their own URL.
			eggGenButtonReference.urlPic = 
			"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
			
			// Stores the combined index so FinishCenter can compare the centered button with
			// firstItemIndex and lastItemIndex.
			eggGenButtonReference.inFriendArrayIndex = i;
			
			buttonCreatedGroup.Add(tempObj);
			// Updated on every button, so it ends as the index of the rightmost one.
			lastItemIndex = i;
			
			totalCount++;
		}
		
		for(int i = 0; i < friendNoData.Count; i++)
		{
			
			
			if(totalCount >= MAXIMUM_CREATE_BUTTON)
			{
				break;
			}
			
			Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
			
			// insert button from previous position.x
			lastItemIndexPosition += new Vector3(180, 0, 0);
			
			
			if(!isRememberFirstIndex)
			{
				isRememberFirstIndex = true;
				// Combined index for an invitable entry; with 30 friends with data,
				// friendNoData[2] is 32.
				firstItemIndex = friendHasData.Count + i;
				
				// Reached only when no friend with data made a button, so nothing has been placed
				// yet and the position restarts at zero.
				if(totalCount == 0)
				{
					lastItemIndexPosition = Vector3.zero;
				}
				
			}
			
			GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
			
			tempObj.name = "A" + tempFriend["name"];
			tempObj.transform.parent = centerOnChild.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = lastItemIndexPosition;
			
			EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
			NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
			
			eggGenButtonReference.facebookID = tempFriend["id"].ToString();
			eggGenButtonReference.label.text = tempFriend["name"].ToString();
			eggGenButtonReference.urlPic = 
				((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
			
			eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
			
			buttonCreatedGroup.Add(tempObj);
			lastItemIndex = friendHasData.Count + i;
			
			totalCount++;
		}
		
		// Hides the connecting wall again at the end of generation.
		NGUITools.SetActiveSelf(connectingWall, false);
	}

	// generate button from fb data
	// firstIndexString - Input for "all": All, "#": Symbol, "a("%alphabet%")": Sort by first character of name
	public IEnumerator GenerateFBButton(string firstIndexString)
	{
		// Filtered rebuild. Unlike the parameterless version, it does not sort the lists, check
		// the achievement or hide the connecting wall, so it relies on the lists already being
		// sorted. It resets the window state just as the other version does.
		for(int childTempIndex = centerOnChild.transform.childCount - 1; childTempIndex >= 0; childTempIndex--)
		{
			Destroy(centerOnChild.transform.GetChild(childTempIndex).gameObject);
		}
		yield return null;
		
		firstItemIndex = -1;
		lastItemIndex = -1;
		firstItemIndexPosition = Vector3.zero;
		lastItemIndexPosition = Vector3.zero;
		
		buttonCreatedGroup.Clear();
		
		int totalCount = 0;
		
		bool isRememberFirstIndex = false;
			
		// "all" is matched case-insensitively and rebuilds the unfiltered strip with 'A' names, so
		// later sliding walks both lists without a filter.
		if(firstIndexString.ToLower() == "all")
		{
			for(int i = 0; i < friendHasData.Count; i ++)
			{
				
				
				if(totalCount >= MAXIMUM_CREATE_BUTTON)
				{
					break;
				}
				
				Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
				
				// insert button from previous position.x
				lastItemIndexPosition += new Vector3(180, 0, 0);
				
				
				if(!isRememberFirstIndex)
				{
					isRememberFirstIndex = true;
					firstItemIndex = i;
					
					lastItemIndexPosition = Vector3.zero;
					
				}
				
				GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
				
				tempObj.name = "A" + tempFriend["name"];
				tempObj.transform.parent = centerOnChild.transform;
				tempObj.transform.localScale = Vector3.one;
				tempObj.transform.localPosition = lastItemIndexPosition;
				
				EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
				NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
				
				eggGenButtonReference.facebookID = tempFriend["id"].ToString();
				eggGenButtonReference.label.text = tempFriend["name"].ToString();
				eggGenButtonReference.urlPic = 
					"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
				
				eggGenButtonReference.inFriendArrayIndex = i;
				
				buttonCreatedGroup.Add(tempObj);
				lastItemIndex = i;
				
				totalCount++;
			}
			
			for(int i = 0; i < friendNoData.Count; i++)
			{
				
				
				if(totalCount >= MAXIMUM_CREATE_BUTTON)
				{
					break;
				}
				
				Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
				
				// insert button from previous position.x
				lastItemIndexPosition += new Vector3(180, 0, 0);
				
				
				if(!isRememberFirstIndex)
				{
					isRememberFirstIndex = true;
					firstItemIndex = friendHasData.Count + i;
					
					if(totalCount == 0)
					{
						lastItemIndexPosition = Vector3.zero;
					}
					
				}
				
				GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
				
				tempObj.name = "A" + tempFriend["name"];
				tempObj.transform.parent = centerOnChild.transform;
				tempObj.transform.localScale = Vector3.one;
				tempObj.transform.localPosition = lastItemIndexPosition;
				
				EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
				NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
				
				eggGenButtonReference.facebookID = tempFriend["id"].ToString();
				eggGenButtonReference.label.text = tempFriend["name"].ToString();
				eggGenButtonReference.urlPic = 
					((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
				
				eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
				
				buttonCreatedGroup.Add(tempObj);
				lastItemIndex = friendHasData.Count + i;
				
				totalCount++;
			}
		}
		else
		{
			// Any other argument filters. A leading ASCII letter keeps names whose lowercased
			// first character equals that letter. Anything else, such as "#", keeps names that do
			// not start with an ASCII letter. Matching names can sit anywhere in the list, so the
			// loop scans every entry until 50 buttons exist.
			for(int i = 0; i < friendHasData.Count; i ++)
			{
				
				
				if(totalCount >= MAXIMUM_CREATE_BUTTON)
				{
					break;
				}
				
				Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
				// Lowercased first character of the name; requires a non-empty name.
				char firstCharName = tempFriend["name"].ToString().ToLower()[0];
				
				// Argument "B" keeps "bob" and "Bea". Argument "#" keeps "3po" and "Élan". A
				// letter argument never keeps a name that starts with a non-letter.
				if((Regex.IsMatch(firstIndexString, @"^[a-zA-Z]") && firstCharName == firstIndexString.ToLower()[0]) ||
					(!Regex.IsMatch(firstIndexString, @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
				{
					
					// insert button from previous position.x
					lastItemIndexPosition += new Vector3(180, 0, 0);
					
					
					if(!isRememberFirstIndex)
					{
						isRememberFirstIndex = true;
						firstItemIndex = i;
						
						lastItemIndexPosition = Vector3.zero;
						
					}
					
					GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
					
					// The 'S' prefix lets GenerateAnotherFBButton rebuild the filter from the
					// name's character after 'S'. "SBob" means letter b, and "S3po" means the
					// non-letter group.
					tempObj.name = "S" + tempFriend["name"];
					tempObj.transform.parent = centerOnChild.transform;
					tempObj.transform.localScale = Vector3.one;
					tempObj.transform.localPosition = lastItemIndexPosition;
					
					EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
					NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
					
					eggGenButtonReference.facebookID = tempFriend["id"].ToString();
					eggGenButtonReference.label.text = tempFriend["name"].ToString();
					eggGenButtonReference.urlPic = 
					"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
					
					// Stores the true combined index even though filtered buttons skip entries, so
					// sliding resumes from the right list position.
					eggGenButtonReference.inFriendArrayIndex = i;
					
					buttonCreatedGroup.Add(tempObj);
					lastItemIndex = i;
					
					totalCount++;
				}
			}
			
			for(int i = 0; i < friendNoData.Count; i++)
			{
				
				
				if(totalCount >= MAXIMUM_CREATE_BUTTON)
				{
					break;
				}
				
				Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
				char firstCharName = tempFriend["name"].ToString().ToLower()[0];
				
				if((Regex.IsMatch(firstIndexString, @"^[a-zA-Z]") && firstCharName == firstIndexString.ToLower()[0]) ||
					(!Regex.IsMatch(firstIndexString, @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
				{
					
					// insert button from previous position.x
					lastItemIndexPosition += new Vector3(180, 0, 0);
					
					
					if(!isRememberFirstIndex)
					{
						isRememberFirstIndex = true;
						// Same combined-index rule as the unfiltered branch; with no matching
						// friend with data, the first invitable match becomes the leftmost button.
						firstItemIndex = friendHasData.Count + i;
						
						if(totalCount == 0)
						{
							lastItemIndexPosition = Vector3.zero;
						}
						
					}
					
					GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
					
					// Invitable filtered buttons also use 'S', so sliding keeps the filter when
					// the rightmost button is an invitable one.
					tempObj.name = "S" + tempFriend["name"];
					tempObj.transform.parent = centerOnChild.transform;
					tempObj.transform.localScale = Vector3.one;
					tempObj.transform.localPosition = lastItemIndexPosition;
					
					EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
					NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
					
					eggGenButtonReference.facebookID = tempFriend["id"].ToString();
					eggGenButtonReference.label.text = tempFriend["name"].ToString();
					eggGenButtonReference.urlPic = 
						((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
					
					eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
					
					buttonCreatedGroup.Add(tempObj);
					lastItemIndex = friendHasData.Count + i;
					
					totalCount++;
				}
			}
			
		}
		
		
		
	}
	
	// generate button again (one time)
	public void GenerateAnotherFBButton(bool isFromLastIndex, string firstString)
	{
		
		
		
		// Counts buttons added in this call, capped at 25. Forward mode adds after lastItemIndex
		// and destroys from the left; backward mode adds before firstItemIndex and destroys from
		// the right. firstString is the centered button's name: 'A' walks every entry, and any
		// other first character applies the 'S' filter.
		int forCheckCountLoop = 0;
		
		if(isFromLastIndex)
		{
			// Unfiltered forward slide.
			if(firstString[0] == 'A')
			{
				// A lastItemIndex below Count means the rightmost button is a friend with data. In
				// that case the rest of friendHasData is walked, then friendNoData from 0.
				// Otherwise the walk continues inside friendNoData at lastItemIndex + 1 - Count:
				// with Count 30 and lastItemIndex 34, it starts at friendNoData[5].
				if(lastItemIndex < friendHasData.Count)
				{
					for(int i = lastItemIndex + 1; i < friendHasData.Count; i++)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
						
						// insert button from previous position.x
						lastItemIndexPosition += new Vector3(180, 0, 0);
						// Both positions move right by 180. firstItemIndexPosition then keeps
						// matching the leftmost survivor after each removal at index 0.
						firstItemIndexPosition += new Vector3(180, 0, 0);
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						
						tempObj.name = "A" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = lastItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
						NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
						
						eggGenButtonReference.facebookID = tempFriend["id"].ToString();
						eggGenButtonReference.label.text = tempFriend["name"].ToString();
						eggGenButtonReference.urlPic = 
						"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
						
						eggGenButtonReference.inFriendArrayIndex = i;
						
						buttonCreatedGroup.Add(tempObj);
						lastItemIndex = i;
						
						// After the add, entry 1 becomes the leftmost once entry 0 is removed
						// below, so its index is the new firstItemIndex.
						firstItemIndex = buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject deleteTempGameObject = buttonCreatedGroup[0];
						// Destroys the leftmost button, keeping the strip size fixed.
						Destroy(deleteTempGameObject);
						
						buttonCreatedGroup.RemoveAt(0);
						
						forCheckCountLoop++;
					}
					
					// Continues into invitable friends from the start of the list. Example: 50
					// buttons show 0..49 and 60 friends have data. Reaching 49 adds 50..59, then
					// friendNoData[0..14], for 25 buttons in all. The window becomes 25..74, and
					// firstItemIndexPosition moves from 0 to 4500.
					for(int i = 0; i < friendNoData.Count; i++)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
						
						// insert button from previous position.x
						lastItemIndexPosition += new Vector3(180, 0, 0);
						firstItemIndexPosition += new Vector3(180, 0, 0);
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						
						tempObj.name = "A" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = lastItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
						NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
						
						eggGenButtonReference.facebookID = tempFriend["id"].ToString();
						eggGenButtonReference.label.text = tempFriend["name"].ToString();
						eggGenButtonReference.urlPic = 
							((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
						
						eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
						
						buttonCreatedGroup.Add(tempObj);
						lastItemIndex = friendHasData.Count + i;
						
						// Same shift as above: entry 1 is the next leftmost before entry 0 is
						// destroyed.
						firstItemIndex = buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject deleteTempGameObject = buttonCreatedGroup[0];
						Destroy(deleteTempGameObject);
						
						buttonCreatedGroup.RemoveAt(0);
						
						forCheckCountLoop++;
					}
				}
				else
				{
					// The rightmost button is already invitable, so only friendNoData remains to
					// the right.
					for(int i = lastItemIndex + 1 - friendHasData.Count; i < friendNoData.Count; i++)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
						
						// insert button from previous position.x
						lastItemIndexPosition += new Vector3(180, 0, 0);
						firstItemIndexPosition += new Vector3(180, 0, 0);
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						
						tempObj.name = "A" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = lastItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
						NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
						
						eggGenButtonReference.facebookID = tempFriend["id"].ToString();
						eggGenButtonReference.label.text = tempFriend["name"].ToString();
						eggGenButtonReference.urlPic = 
							((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
						
						eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
						
						buttonCreatedGroup.Add(tempObj);
						lastItemIndex = friendHasData.Count + i;
						
						firstItemIndex = buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject deleteTempGameObject = buttonCreatedGroup[0];
						Destroy(deleteTempGameObject);
						
						buttonCreatedGroup.RemoveAt(0);
						
						forCheckCountLoop++;
					}
					
				}
			}
			else
			{
				
				// Filtered forward slide. The same list walk applies, but only entries passing the
				// filter are built, move the positions or count toward 25.
				if(lastItemIndex < friendHasData.Count)
				{
					for(int i = lastItemIndex + 1; i < friendHasData.Count; i++)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
						char firstCharName = tempFriend["name"].ToString().ToLower()[0];
						
						// Rebuilds the filter from the centered name. "SBob" matches ^S[a-zA-Z],
						// so names whose lowercased first character is 'b' pass. "S3po" has a
						// non-letter after 'S', so names not starting with an ASCII letter pass.
						if((Regex.IsMatch(firstString, @"^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1]) ||
							(firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
						{
							
							// insert button from previous position.x
							lastItemIndexPosition += new Vector3(180, 0, 0);
							firstItemIndexPosition += new Vector3(180, 0, 0);
							
							GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
							
							tempObj.name = "S" + tempFriend["name"];
							tempObj.transform.parent = centerOnChild.transform;
							tempObj.transform.localScale = Vector3.one;
							tempObj.transform.localPosition = lastItemIndexPosition;
							
							EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
							NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
							
							eggGenButtonReference.facebookID = tempFriend["id"].ToString();
							eggGenButtonReference.label.text = tempFriend["name"].ToString();
							eggGenButtonReference.urlPic = 
							"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
							
							eggGenButtonReference.inFriendArrayIndex = i;
							
							buttonCreatedGroup.Add(tempObj);
							lastItemIndex = i;
							
							// Entry 1 becomes the leftmost after the removal below.
							firstItemIndex = buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
							
							GameObject deleteTempGameObject = buttonCreatedGroup[0];
							Destroy(deleteTempGameObject);
							
							buttonCreatedGroup.RemoveAt(0);
						
							forCheckCountLoop++;
						}
					}
					
					// After friendHasData, the filtered walk continues through friendNoData from
					// index 0.
					for(int i = 0; i < friendNoData.Count; i++)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
						char firstCharName = tempFriend["name"].ToString().ToLower()[0];
						
						if((Regex.IsMatch(firstString, @"^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1]) ||
							(firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
						{
							
							// insert button from previous position.x
							lastItemIndexPosition += new Vector3(180, 0, 0);
							firstItemIndexPosition += new Vector3(180, 0, 0);
							
							GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
							
							tempObj.name = "S" + tempFriend["name"];
							tempObj.transform.parent = centerOnChild.transform;
							tempObj.transform.localScale = Vector3.one;
							tempObj.transform.localPosition = lastItemIndexPosition;
							
							EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
							NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
							
							eggGenButtonReference.facebookID = tempFriend["id"].ToString();
							eggGenButtonReference.label.text = tempFriend["name"].ToString();
							eggGenButtonReference.urlPic = 
								((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
							
							eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
							
							buttonCreatedGroup.Add(tempObj);
							lastItemIndex = friendHasData.Count + i;
							
							firstItemIndex = buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
							
							GameObject deleteTempGameObject = buttonCreatedGroup[0];
							Destroy(deleteTempGameObject);
							
							buttonCreatedGroup.RemoveAt(0);
							
							forCheckCountLoop++;
						}
					}
				}
				else
				{
					// The rightmost button is invitable, so the filtered walk continues inside
					// friendNoData only.
					for(int i = lastItemIndex + 1 - friendHasData.Count; i < friendNoData.Count; i++)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
						char firstCharName = tempFriend["name"].ToString().ToLower()[0];
						
						if((Regex.IsMatch(firstString, @"^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1]) ||
							(firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
						{
							
							// insert button from previous position.x
							lastItemIndexPosition += new Vector3(180, 0, 0);
							firstItemIndexPosition += new Vector3(180, 0, 0);
							
							GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
							
							tempObj.name = "S" + tempFriend["name"];
							tempObj.transform.parent = centerOnChild.transform;
							tempObj.transform.localScale = Vector3.one;
							tempObj.transform.localPosition = lastItemIndexPosition;
							
							EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
							NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
							
							eggGenButtonReference.facebookID = tempFriend["id"].ToString();
							eggGenButtonReference.label.text = tempFriend["name"].ToString();
							eggGenButtonReference.urlPic = 
									((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
							
							eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
							
							buttonCreatedGroup.Add(tempObj);
							lastItemIndex = friendHasData.Count + i;
							
							firstItemIndex = buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
							
							GameObject deleteTempGameObject = buttonCreatedGroup[0];
							Destroy(deleteTempGameObject);
							
							buttonCreatedGroup.RemoveAt(0);
							
							forCheckCountLoop++;
						}
					}
					
				}
			}
			
			
		}
		else
		{
			// Backward slide, mirroring the forward one.
			if(firstString[0] == 'A')
			{
				// A firstItemIndex at or above Count means the leftmost button is invitable. The
				// walk then goes back through friendNoData from firstItemIndex - 1 - Count, then
				// through friendHasData from its last entry. With Count 30 and firstItemIndex 32,
				// it visits friendNoData[1], friendNoData[0], then friendHasData[29] and so on, up
				// to 25 buttons.
				if(firstItemIndex >= friendHasData.Count)
				{
					for(int i = firstItemIndex - 1 - friendHasData.Count; i >= 0; i--)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
						
						// insert button from previous position.x
						firstItemIndexPosition -= new Vector3(180, 0, 0);
						lastItemIndexPosition -= new Vector3(180, 0, 0);
						
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						
						tempObj.name = "A" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = firstItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
						NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
						
						eggGenButtonReference.facebookID = tempFriend["id"].ToString();
						eggGenButtonReference.label.text = tempFriend["name"].ToString();
						eggGenButtonReference.urlPic = 
							((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
						
						eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
						
						// Inserting at 0 keeps buttonCreatedGroup in left-to-right order.
						buttonCreatedGroup.Insert(0, tempObj);
						
						firstItemIndex = friendHasData.Count + i;
						
						// Entry Count - 2 becomes the rightmost once the last entry is removed
						// below, so it gives the new lastItemIndex.
						lastItemIndex = buttonCreatedGroup[buttonCreatedGroup.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject deleteTempGameObject = buttonCreatedGroup[buttonCreatedGroup.Count - 1];
						// Destroys the rightmost button, keeping the strip size fixed.
						Destroy(deleteTempGameObject);
						
						buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count - 1);
						
						forCheckCountLoop++;
					}
					
					// Once friendNoData is exhausted going left, friendHasData continues from its
					// last entry, which comes just before friendNoData[0] in combined order.
					for(int i = friendHasData.Count - 1; i >= 0; i--)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
						
						// insert button from previous position.x
						firstItemIndexPosition -= new Vector3(180, 0, 0);
						lastItemIndexPosition -= new Vector3(180, 0, 0);
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						
						tempObj.name = "A" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = firstItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
						NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
						
						eggGenButtonReference.facebookID = tempFriend["id"].ToString();
						eggGenButtonReference.label.text = tempFriend["name"].ToString();
						eggGenButtonReference.urlPic = 
						"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
						
						eggGenButtonReference.inFriendArrayIndex = i;
						
						buttonCreatedGroup.Insert(0, tempObj);
						
						firstItemIndex = i;
						
						lastItemIndex = buttonCreatedGroup[buttonCreatedGroup.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject deleteTempGameObject = buttonCreatedGroup[buttonCreatedGroup.Count - 1];
						Destroy(deleteTempGameObject);
						
						buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count - 1);
						
						forCheckCountLoop++;
					}
				}
				else
				{
					// The leftmost button is a friend with data, so only friendHasData lies to the
					// left.
					for(int i = firstItemIndex - 1; i >= 0; i--)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
						
						// insert button from previous position.x
						firstItemIndexPosition -= new Vector3(180, 0, 0);
						lastItemIndexPosition -= new Vector3(180, 0, 0);
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						
						tempObj.name = "A" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = firstItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
						NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
						
						eggGenButtonReference.facebookID = tempFriend["id"].ToString();
						eggGenButtonReference.label.text = tempFriend["name"].ToString();
						eggGenButtonReference.urlPic = 
						"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
						
						eggGenButtonReference.inFriendArrayIndex = i;
						
						buttonCreatedGroup.Insert(0, tempObj);
						
						firstItemIndex = i;
						
						lastItemIndex = buttonCreatedGroup[buttonCreatedGroup.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject deleteTempGameObject = buttonCreatedGroup[buttonCreatedGroup.Count - 1];
						Destroy(deleteTempGameObject);
						
						buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count - 1);
						
						forCheckCountLoop++;
					}
				}
			}
			else
			{
				// Filtered backward slide. Only matching entries are built, shift positions or
				// count toward 25.
				if(firstItemIndex >= friendHasData.Count)
				{
					for(int i = firstItemIndex - 1 - friendHasData.Count; i >= 0; i--)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendNoData[i];
						char firstCharName = tempFriend["name"].ToString().ToLower()[0];
						
						// Same filter reconstruction from the centered button's name as in the
						// forward direction.
						if((Regex.IsMatch(firstString, @"^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1]) ||
							(firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
						{
							// insert button from previous position.x
							firstItemIndexPosition -= new Vector3(180, 0, 0);
							lastItemIndexPosition -= new Vector3(180, 0, 0);
							
							
							GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
							
							tempObj.name = "S" + tempFriend["name"];
							tempObj.transform.parent = centerOnChild.transform;
							tempObj.transform.localScale = Vector3.one;
							tempObj.transform.localPosition = firstItemIndexPosition;
							
							EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
							NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, true);
							
							eggGenButtonReference.facebookID = tempFriend["id"].ToString();
							eggGenButtonReference.label.text = tempFriend["name"].ToString();
							eggGenButtonReference.urlPic = 
								((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
							
							eggGenButtonReference.inFriendArrayIndex = friendHasData.Count + i;
							
							buttonCreatedGroup.Insert(0, tempObj);

							firstItemIndex = friendHasData.Count + i;
							
							// Entry Count - 2 becomes the rightmost after the removal below.
							lastItemIndex = buttonCreatedGroup[buttonCreatedGroup.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
							
							GameObject deleteTempGameObject = buttonCreatedGroup[buttonCreatedGroup.Count - 1];
							Destroy(deleteTempGameObject);
							
							buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count - 1);
							
							forCheckCountLoop++;
						}
					}
					
					// Continues the filtered walk into friendHasData from its last entry.
					for(int i = friendHasData.Count - 1; i >= 0; i--)
					{
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
						char firstCharName = tempFriend["name"].ToString().ToLower()[0];
						
						if((Regex.IsMatch(firstString, @"^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1]) ||
							(firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
						{
							// insert button from previous position.x
							firstItemIndexPosition -= new Vector3(180, 0, 0);
							lastItemIndexPosition -= new Vector3(180, 0, 0);
							
							GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
							
							tempObj.name = "S" + tempFriend["name"];
							tempObj.transform.parent = centerOnChild.transform;
							tempObj.transform.localScale = Vector3.one;
							tempObj.transform.localPosition = firstItemIndexPosition;
							
							EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
							NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
							
							eggGenButtonReference.facebookID = tempFriend["id"].ToString();
							eggGenButtonReference.label.text = tempFriend["name"].ToString();
							eggGenButtonReference.urlPic = 									
							"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
							
							eggGenButtonReference.inFriendArrayIndex = i;

							buttonCreatedGroup.Insert(0, tempObj);
							
							firstItemIndex = i;
							
							lastItemIndex = buttonCreatedGroup[buttonCreatedGroup.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
							
							GameObject deleteTempGameObject = buttonCreatedGroup[buttonCreatedGroup.Count - 1];
							Destroy(deleteTempGameObject);
							
							buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count - 1);
							
							forCheckCountLoop++;
						}
					}
				}
				else
				{
					// Filtered walk back through friendHasData only, from the entry just left of
					// the current leftmost.
					for(int i = firstItemIndex - 1; i >= 0; i--)
					{
						
						
						if(forCheckCountLoop >= MAXIMUM_CREATE_ANOTHER_BUTTON)
						{
							break;
						}
						
						Dictionary<string, object> tempFriend = (Dictionary<string, object>)friendHasData[i];
						char firstCharName = tempFriend["name"].ToString().ToLower()[0];
						
						if((Regex.IsMatch(firstString, @"^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1]) ||
							(firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), @"^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), @"^[a-zA-Z]")))
						{
							// insert button from previous position.x
							firstItemIndexPosition -= new Vector3(180, 0, 0);
							lastItemIndexPosition -= new Vector3(180, 0, 0);
							
							GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
							
							tempObj.name = "S" + tempFriend["name"];
							tempObj.transform.parent = centerOnChild.transform;
							tempObj.transform.localScale = Vector3.one;
							tempObj.transform.localPosition = firstItemIndexPosition;
							
							EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
							NGUITools.SetActiveSelf(eggGenButtonReference.inviteLabel, false);
							
							eggGenButtonReference.facebookID = tempFriend["id"].ToString();
							eggGenButtonReference.label.text = tempFriend["name"].ToString();
							eggGenButtonReference.urlPic = 
							"http://graph.facebook.com/" + eggGenButtonReference.facebookID + "/picture";
							
							eggGenButtonReference.inFriendArrayIndex = i;
							
							buttonCreatedGroup.Insert(0, tempObj);
							
							firstItemIndex = i;
							
							lastItemIndex = buttonCreatedGroup[buttonCreatedGroup.Count - 2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
							
							GameObject deleteTempGameObject = buttonCreatedGroup[buttonCreatedGroup.Count - 1];
							Destroy(deleteTempGameObject);
							
							buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count - 1);
							
							forCheckCountLoop++;
						}
					}
				}
				
			}
			
		}
	}
	
	#endregion setFBButton

	/// <summary>
	/// Shows the full-screen blocker and settles any monster-tap session in progress, then starts
	/// loading the FarmFriend scene asynchronously.
	/// </summary>
	public void VisitFriendHome()
	{

		NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall, true);


		// The tap flag is checked first, then whether PlayerLocalData has a live instance.
		if (FarmManager.Instance.hasTapMonster && PlayerLocalData.Instance)
		{
			// Elapsed seconds are measured against UtcNow shifted by serverDateTimeDiff. If that
			// shifted time is 8 seconds past startTapTime, 8 is passed.
			float deltTimeTapMonster = (float)((System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - FarmManager.Instance.startTapTime).TotalSeconds);
			PlayerLocalData.Instance.PlayWithMonster(FarmManager.Instance.targetCameraMonster, deltTimeTapMonster, FarmManager.Instance.tapCount);
			
			// Cleared after recording so the same session is not recorded twice.
			FarmManager.Instance.hasTapMonster = false;
		}

		// The blocker stays up while the scene loads.
		Application.LoadLevelAsync("FarmFriend");
	}
	
	#region InviteFriend
	/// <summary>
	/// Sends an app request to the single centered friend's id and shows loadScenePanel until
	/// inviteCallBack handles the result.
	/// </summary>
	public void sendInvite()
	{
		string[] tempString = {centerOnChild.centeredObject.GetComponent<EggGenButtonReference>().facebookID};
		Debug.Log(tempString[0]);
		
		// Passes the message, a recipients array of one id, and a title string, with
		// inviteCallBack on completion.
		FB.AppRequest("Come and see what monsters will you get!", tempString, null, null, null, string.Empty, "Let's play Monster Nursery", inviteCallBack);
		NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, true);
	}
	
	/// <summary>
	/// Counts the invite only when there is no error and the response text has no "cancel". Any
	/// text containing "cancel" counts as cancelled. Otherwise loadScenePanel is hidden, and the
	/// warning appears only for an error, so a cancel just closes. On success the panel is not
	/// hidden here.
	/// </summary>
	public void inviteCallBack(FBResult result)
	{
		if(result.Error == null && !result.Text.Contains("cancel"))
		{
			PlayerLocalData.Instance.inviteFriends();
		}
		else
		{
			if(result.Error != null)
			{
				FarmManager.Instance.showWarningUI("Invite fail. Please try again later.");
			}
			NGUITools.SetActiveSelf(FarmReference.Instance.loadScenePanel, false);
		}
	}
	#endregion
	
	/// <summary>
	/// Shows progress toward 20 for a count from 1 to 20. Child sprites before the current slot are
	/// shown, the slot itself is shown and animated, and later ones are hidden. After 2 seconds, a
	/// count of 20 also shows the new-egg display until OK is pressed. Then, after half a second,
	/// any screen touch closes the panel.
	/// </summary>
	public IEnumerator PlayKappapagosAnim(int kappapagoscountData)
	{
		// A count of 5 gives slot 4: children 0 to 3 are shown, child 4 is shown and animated, the
		// rest are hidden, and both labels read 15.
		int slotNumber = kappapagoscountData - 1;

		
		KappapagosRemainingToGetLabel.text = (20 - kappapagoscountData).ToString();
		KappapagosRemainingOutsideLabel.text = (20 - kappapagoscountData).ToString();
		if(kappapagoscountData == 20)
		{
			NGUITools.SetActiveSelf(KappapagosRemainingToGetLabel.gameObject, false);
			NGUITools.SetActiveSelf(GetNewKappaEggLabel.gameObject, true);
			// At 20 the outside label is set to "20" rather than the 0 computed above.
			KappapagosRemainingOutsideLabel.text = "20";
		}
		else
		{
			NGUITools.SetActiveSelf(KappapagosRemainingToGetLabel.gameObject, true);
			NGUITools.SetActiveSelf(GetNewKappaEggLabel.gameObject, false);
		}
		NGUITools.SetActiveSelf(KappapagosPanel, true);
		
		for(int i = 0; i < KappapagosAnimParent.childCount ; i++)
		{
			if(i < slotNumber)
			{
				KappapagosAnimParent.GetChild(i).GetComponent<UISprite>().enabled = true;
			}
			else if(i == slotNumber)
			{
				KappapagosAnimParent.GetChild(i).GetComponent<UISprite>().enabled = true;
				KappapagosAnimParent.GetChild(i).animation.Play();
				
			}
			else
			{
				KappapagosAnimParent.GetChild(i).GetComponent<UISprite>().enabled = false;
			}
		}


		
		yield return new WaitForSeconds(2);
		// Cleared only after the 2-second wait, so an OK press before this point cannot end the
		// egg prompt below.
		isOkFromKappaEgg = false;
		
		if(kappapagoscountData == 20)
		{
			// Brightness-adjusted white goes on the egg material, and only if that material has a
			// _Color property.
			Color baseColorTemp = HelperClass.AdjustColorBrightness(new Color(1f, 1f, 1f, 1f));
			if(KappapagosEggMat.material.HasProperty("_Color"))
			{
				KappapagosEggMat.material.SetColor ("_Color", baseColorTemp);
			}
			NGUITools.SetActiveSelf(GetNewEggAnimParent, true);
			yield return new WaitForSeconds(1);
			
			// Polls once per frame until OnClickOkKappaEgg sets the flag.
			while(true)
			{
				if(isOkFromKappaEgg)
				{
					break;
				}
				yield return null;
			}
			
			NGUITools.SetActiveSelf(GetNewEggAnimParent, false);
			
			
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Polls once per frame until CustomTouchHandle reports a screen touch, then hides the
		// panel.
		while(true)
		{
			if(CustomTouchHandle.IsTouchScreen)
			{
				break;
			}
			yield return null;
		}
		
		NGUITools.SetActiveSelf(KappapagosPanel, false);

	}
	
	/// <summary>
	/// Ends the OK wait in PlayKappapagosAnim; it has effect only at a count of 20, and a press in
	/// the first 2 seconds is discarded.
	/// </summary>
	public void OnClickOkKappaEgg()
	{
		isOkFromKappaEgg = true;
	}
	
	
}
