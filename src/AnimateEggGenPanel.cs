/*
 * Builds a horizontal strip of Facebook friend buttons, one of which is picked to generate an egg,
 * and then runs the new-egg, hatch, naming and sharing sequences for the result. Start fetches the
 * friend and invitable-friend lists page by page into the shared friend list, sorts it and creates
 * at most 50 buttons under the centering grid. When centering lands on the first or last button, a
 * sliding window adds up to 25 neighbours on that side and destroys as many on the other. The
 * centered button is cached in eggGenButtonReference and later supplies the default monster name.
 * Hatching and the share preview each build a display copy of the monster model with species
 * textures and colours.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook;
using Facebook.MiniJSON;

public class AnimateEggGenPanel : MonoBehaviour {
	
	/// <summary>
	/// Upper bound on the buttons created by one full rebuild in either GenerateFBButton overload;
	/// buttons past it are reached only through GenerateAnotherFBButton.
	/// </summary>
	public const int MAXIMUM_CREATE_BUTTON = 50;
	/// <summary>
	/// Upper bound on the buttons added by one GenerateAnotherFBButton call, each matched by one
	/// removed from the opposite end.
	/// </summary>
	public const int MAXIMUM_CREATE_ANOTHER_BUTTON = 25;
	
	public GameObject InputWall;
	
	/// <summary>
	/// Its onFinished callback is wired to FinishCenter in Start, and every friend button is
	/// parented to its transform, so its child list is what the rebuilds clear.
	/// </summary>
	public UICenterOnChild centerOnChild;
	/// <summary>
	/// Set by FinishCenter to the component on the centered button. HatchEggControl reads its label
	/// for the default name, so a centering must have finished before hatching.
	/// </summary>
	public EggGenButtonReference eggGenButtonReference { get; set; }
	
	public GameObject confirmPanel;
	public UILabel confirmTextLabel;
	
	public GameObject askVisitEggTrayPanel;
	public GameObject askHatchPanel;
	
	public GameObject buttonPrefabs;
	public static AnimateEggGenPanel Instance;
	public GameObject selectedFrameAlphabet;
	public GameObject connectingWall;
	
	public GameObject EggGenAnimationPopUp;
	public Renderer eggGenMat;
	
	public GameObject eggHatchParent;
	public Renderer eggHatchMaterial;
	public Transform monsterShowParent;
	
	public GameObject inputNameUIPanel;
	public GameObject wallWhiteHatching;
	
	public GameObject confirmNamePanel;
	public UILabel confirmNameLabel;
	
	public GameObject errorNamePanel;
	
	//for hide show FBButton optimization.
	public int firstItemIndex;
	/// <summary>
	/// firstItemIndex and lastItemIndex are the friend-list indices of the leftmost and rightmost
	/// live buttons, reset to -1 on rebuild. The two positions are those buttons' local offsets,
	/// and buttonCreatedGroup holds the live buttons in screen order; the sliding window keeps all
	/// five in step.
	/// </summary>
	public Vector3 firstItemIndexPosition;
	public int lastItemIndex;
	public Vector3 lastItemIndexPosition;
	public List<GameObject> buttonCreatedGroup;
	
	/// <summary>
	/// Deserialized Graph API entries, each a dictionary with "name", "id" and optionally "picture"
	/// → "data" → "url". Both callbacks append to it, and GenerateFBButton sorts it, after which
	/// each button's inFriendArrayIndex points into it.
	/// </summary>
	public List<object> friend = new List<object>();
	
	public UILabel genusHatchLabel;
	public UILabel speciesHatchLabel;
	public UISprite sexHatchSprite;
	
	public GameObject showEggGenSendToTrayTutorialPanel;
	
	public List<Material> eggRarityMat;
	
	public GameObject shareButton;
	
	void Awake() {
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// Registered before any button exists, so the first centering after a rebuild already
		// drives the sliding window.
		centerOnChild.onFinished = FinishCenter;
		
		StartSetupButton();
	}
	
	private void StartSetupButton() {
		// Without a Facebook session no friend list is requested, and the uLink network connection
		// is closed instead.
		if(FB.IsLoggedIn){
			setFBFriendButton();
		}
		else{
			uLink.Network.Disconnect();
		}
	}
	
	private void FinishCenter() {
		// centeredObject can be null, and in that case only the screen wall is hidden.
		if(centerOnChild.centeredObject != null){
			eggGenButtonReference = centerOnChild.centeredObject.GetComponent<EggGenButtonReference>();
			
			// A centered button at either end of the window triggers an extension on that side.
			// With a single live button both tests hold and both directions run. The object name's
			// first character ('A' or 'S') tells GenerateAnotherFBButton which list mode created
			// the button.
			if(eggGenButtonReference.inFriendArrayIndex == lastItemIndex){
				GenerateAnotherFBButton(true, centerOnChild.centeredObject.name);
			}
			if(eggGenButtonReference.inFriendArrayIndex == firstItemIndex){
				GenerateAnotherFBButton(false, centerOnChild.centeredObject.name);
			}
		}
		
		FarmReference.Instance.allScreenWall.SetActive(false);
	}
	
	public void showConfirmPanel() {
		NGUITools.SetActiveSelf(confirmPanel, true);
		// Reads the label of whatever is centered now, not the cached eggGenButtonReference.
		confirmTextLabel.text = "Do you want to generate an egg from " + centerOnChild.centeredObject.GetComponent<EggGenButtonReference>().label.text;
	}
	
	public void showAskVisitEggTray() {
		NGUITools.SetActiveSelf(askVisitEggTrayPanel, true);
	}
	
	public void showEggTrayPanel() {
		FarmManager.Instance.switchEggGenToEggTray();
	}
	
	public void setFBFriendButton() {
		// connectingWall stays up through all paging requests and is lowered once the
		// invitable-friend phase ends and buttons are built.
		NGUITools.SetActiveSelf(connectingWall, true);
		// Cleared so that a repeated call does not append the same friends a second time.
		friend.Clear();
		FB.API("/me/friends?limit=500", HttpMethod.GET, CallBackGetFriends);
	}
	
	/// <summary>
	/// Appends this page's "data" entries to friend and, while paging has a "next" link, requests
	/// that page back into this callback. An error, unparsable text, or a missing key ends the
	/// friend phase and moves on to the invitable-friends request rather than stopping the chain.
	/// </summary>
	public void CallBackGetFriends(FBResult result) {
		if (result.Error == null){
			Dictionary<string, object> allData = Json.Deserialize(result.Text) as Dictionary<string, object>;
			if(allData != null){
				if(allData.ContainsKey("data")){
					List<object> tempFriend = (List<object>)allData["data"];
					
					foreach (object v in tempFriend){
						friend.Add(v);
					}
					
					if(allData.ContainsKey("paging")){
						Dictionary<string, object> paging = (Dictionary<string, object>)allData["paging"];	
						
						if(paging.ContainsKey("next")){
							setFBFriendButtonContinue(paging);
						}
						else{
							FB.API("/me/invitable_friends?limit=500", HttpMethod.GET, CallBackGetInviteFriends);
						}
					}
					else{
						FB.API("/me/invitable_friends?limit=500", HttpMethod.GET, CallBackGetInviteFriends);
					}
				}
				else{
					FB.API("/me/invitable_friends?limit=500", HttpMethod.GET, CallBackGetInviteFriends);
				}
			}
			else{
				FB.API("/me/invitable_friends?limit=500", HttpMethod.GET, CallBackGetInviteFriends);
			}
		}
		else{
			FB.API("/me/invitable_friends?limit=500", HttpMethod.GET, CallBackGetInviteFriends);
		}
	}
	
	/// <summary>
	/// Runs the same paging walk for invitable friends, whose entries land in the same list after
	/// the regular friends. When no further page exists, or a response fails, it colours the
	/// alphabet labels, starts the full rebuild and lowers connectingWall.
	/// </summary>
	public void CallBackGetInviteFriends(FBResult result) {
		if (result.Error == null){
			Dictionary<string, object> allData = Json.Deserialize(result.Text) as Dictionary<string, object>;
			if(allData != null){
				if(allData.ContainsKey("data")){
					List<object> tempFriend = (List<object>)allData["data"];
					
					foreach (object v in tempFriend){
						friend.Add(v);
					}
					
					if(allData.ContainsKey("paging")){
						Dictionary<string, object> paging = (Dictionary<string, object>)allData["paging"];	
						
						if(paging.ContainsKey("next")){
							setFBInviteFriendButtonContinue(paging);
						}
						else{
							setColorAlphabetLabel();
							StartCoroutine(GenerateFBButton());
							NGUITools.SetActiveSelf(connectingWall, false);
						}
					}
					else{
						setColorAlphabetLabel();
						StartCoroutine(GenerateFBButton());
						NGUITools.SetActiveSelf(connectingWall, false);
					}
				}
				else{
					setColorAlphabetLabel();
					StartCoroutine(GenerateFBButton());
					NGUITools.SetActiveSelf(connectingWall, false);
				}
			}
			else{
				setColorAlphabetLabel();
				StartCoroutine(GenerateFBButton());
				NGUITools.SetActiveSelf(connectingWall, false);
			}
		}
		else{
			setColorAlphabetLabel();
			StartCoroutine(GenerateFBButton());
			NGUITools.SetActiveSelf(connectingWall, false);
		}
	}
	
	private void setFBFriendButtonContinue(Dictionary<string, object> nextPage) {
		// The next link is a full URL. Removing the host-and-version prefix leaves the relative
		// path and query that FB.API takes; a link with any other prefix passes through unchanged.
		FB.API(nextPage["next"].ToString().Replace("https://graph.facebook.com/v2.0", string.Empty), HttpMethod.GET, CallBackGetFriends);
	}
	
	private void setFBInviteFriendButtonContinue(Dictionary<string, object> nextPage) {
		FB.API(nextPage["next"].ToString().Replace("https://graph.facebook.com/v2.0", string.Empty), HttpMethod.GET, CallBackGetInviteFriends);
	}
	
	/// <summary>
	/// Collects the lowercased first character of every friend name, then colours each alphabet
	/// filter label. "all" is white; a label containing "#" is white only if some name starts with
	/// a character outside a-z/A-Z; a letter label is white only if some name starts with that
	/// letter in either case; all others are gray. Example: names "Bob" and "9lives" light B and #,
	/// and leave A gray.
	/// </summary>
	public void setColorAlphabetLabel() {
		List<string> availableChar = new List<string>();
		
		for(int i=0; i<friend.Count; i++){
			// Requires every name to be non-empty, since it indexes the first character.
			availableChar.Add(((Dictionary<string, object>)friend[i])["name"].ToString()[0].ToString().ToLower());
		}
		
		foreach(AnotherFBAlphabetButtonClick v in transform.GetComponentsInChildren<AnotherFBAlphabetButtonClick>()){
			if(v.firstCharacter.ToLower() == "all"){
				v.GetComponent<UILabel>().color = Color.white;
			}
			else if(v.firstCharacter.Contains("#")){
				bool numberIsExist = false;
				for(int i=0; i<availableChar.Count; i++){
					if(!Regex.IsMatch(availableChar[i], "^[a-zA-Z]")){
						numberIsExist = true;
					}
				}
				
				if(numberIsExist){
					v.GetComponent<UILabel>().color = Color.white;
				}
				else{
					v.GetComponent<UILabel>().color = Color.gray;
				}
				
			}
			else if(availableChar.Contains(v.firstCharacter.ToLower()[0].ToString())){
				v.GetComponent<UILabel>().color = Color.white;
			}
			else{
				v.GetComponent<UILabel>().color = Color.gray;
			}
		}
	}
	
	
	/// <summary>
	/// Full rebuild in "all" mode. Destroy takes effect only at the end of the frame, so the
	/// one-frame yield lets the old children leave before new ones are added.
	/// </summary>
	public IEnumerator GenerateFBButton() {
		for(int i=centerOnChild.transform.childCount-1; i>=0; i--){
			Destroy(centerOnChild.transform.GetChild(i).gameObject);
		}
		
		yield return null;
		
		// Ordinal comparison orders by character code, so uppercase sorts before lowercase: "Zoe"
		// precedes "adam". The sort reorders friend itself, so indices stored on buttons, and the
		// filtered overload, rely on this order.
		friend.Sort((x, y) => String.Compare(((Dictionary<string, object>)x)["name"].ToString(), ((Dictionary<string, object>)y)["name"].ToString(), StringComparison.Ordinal));
		
		// Window bookkeeping is reset before any button exists.
		firstItemIndex = -1;
		lastItemIndex = -1;
		firstItemIndexPosition = Vector3.zero;
		lastItemIndexPosition = Vector3.zero;
		buttonCreatedGroup.Clear();
		
		int totalCount = 0;
		
		bool isRememberFirstIndex = false;
		
		// With no friends, a single placeholder button is made at the origin. firstItemIndex
		// becomes 0, lastItemIndex stays -1, and the button is not added to buttonCreatedGroup.
		if(friend.Count == 0){
			GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
			tempObj.name = "AMonster Nursery";
			tempObj.transform.parent = centerOnChild.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = lastItemIndexPosition;
			
			EggGenButtonReference eggGenButtonReference = tempObj.GetComponent<EggGenButtonReference>();
			eggGenButtonReference.facebookID = "Monster Nursery";
			eggGenButtonReference.urlPic = "http://www.assets.example/icmon50x50.png";
			eggGenButtonReference.label.text = "Monster Nursery";
			
			isRememberFirstIndex = true;
			firstItemIndex = 0;
			lastItemIndexPosition = Vector3.zero;
		}
		
		for(int i=0; i<friend.Count; i++){
			// Stops at MAXIMUM_CREATE_BUTTON; the remaining friends stay reachable through the
			// sliding window.
			if(totalCount >= MAXIMUM_CREATE_BUTTON){
				break;
			}
			
			Dictionary<string, object> tempFriend = (Dictionary<string, object>)friend[i];
			// Each button sits 180 units right of the previous one. The first button resets the
			// offset, so buttons land at x = 0, 180, 360 and so on.
			lastItemIndexPosition += new Vector3(180, 0, 0);
			
			//for the hide/show optimization
			if(!isRememberFirstIndex){
				isRememberFirstIndex = true;
				firstItemIndex = i;
				lastItemIndexPosition = Vector3.zero;
			}
			
			GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
			// The "A" prefix marks all-mode buttons; GenerateAnotherFBButton reads it from the
			// centered object's name.
			tempObj.name = "A" + tempFriend["name"];
			tempObj.transform.parent = centerOnChild.transform;
			tempObj.transform.localScale = Vector3.one;
			tempObj.transform.localPosition = lastItemIndexPosition;
			
			EggGenButtonReference eggGenButtonReferenceButton = tempObj.GetComponent<EggGenButtonReference>();
			
			// facebookID holds the friend's display name.
			eggGenButtonReferenceButton.facebookID = tempFriend["name"].ToString();
			
			// Uses the nested picture URL when the entry has one; otherwise it builds a Graph
			// picture path from the "id" field.
			if(tempFriend.ContainsKey("picture")){
				eggGenButtonReferenceButton.urlPic = ((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
			}
			else{
				eggGenButtonReferenceButton.urlPic = "http://graph.facebook.com/" + tempFriend["id"] + "/picture";
			}
			
			eggGenButtonReferenceButton.label.text = tempFriend["name"].ToString();
			// This is an index into the sorted friend list, which FinishCenter compares with
			// firstItemIndex and lastItemIndex.
			eggGenButtonReferenceButton.inFriendArrayIndex = i;
			
			//for the hide/show optimization
			buttonCreatedGroup.Add(tempObj);
			// After the loop this is the friend index of the rightmost button.
			lastItemIndex = i;
			
			totalCount++;
		}
		
		NGUITools.SetActiveSelf(connectingWall, false);
	}
	
	/// <summary>
	/// Filtered rebuild driven by an alphabet label. "all" lists everyone, a leading ASCII letter
	/// keeps names starting with that letter in either case, and anything else keeps names that do
	/// not start with an ASCII letter. It does not sort, so it relies on the order left by the full
	/// rebuild; positions and bookkeeping follow the same rules as there.
	/// </summary>
	public IEnumerator GenerateFBButton(string firstIndexString) {
		for(int i=centerOnChild.transform.childCount-1; i>=0; i--){
			Destroy(centerOnChild.transform.GetChild(i).gameObject);
		}
		
		yield return null;
		
		firstItemIndex = -1;
		lastItemIndex = -1;
		firstItemIndexPosition = Vector3.zero;
		lastItemIndexPosition = Vector3.zero;
		buttonCreatedGroup.Clear();
		
		int totalCount = 0;
		
		bool isRememberFirstIndex = false;
		
		if(firstIndexString.ToLower() == "all"){
			for(int i=0; i<friend.Count; i++){
				if(totalCount >= MAXIMUM_CREATE_BUTTON){
					break;
				}
				
				Dictionary<string, object> tempFriend = (Dictionary<string, object>)friend[i];
				lastItemIndexPosition += new Vector3(180, 0, 0);
				
				//for the hide/show optimization
				if(!isRememberFirstIndex){
					isRememberFirstIndex = true;
					firstItemIndex = i;
					lastItemIndexPosition = Vector3.zero;
				}
				
				GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
				tempObj.name = "A" + tempFriend["name"];
				tempObj.transform.parent = centerOnChild.transform;
				tempObj.transform.localScale = Vector3.one;
				tempObj.transform.localPosition = lastItemIndexPosition;
				
				EggGenButtonReference eggGenButtonReferenceButton = tempObj.GetComponent<EggGenButtonReference>();
				
				eggGenButtonReferenceButton.facebookID = tempFriend["name"].ToString();
				
				if(tempFriend.ContainsKey("picture")){
					eggGenButtonReferenceButton.urlPic = ((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
				}
				else{
					eggGenButtonReferenceButton.urlPic = "http://graph.facebook.com/" + tempFriend["id"] + "/picture";
				}
				
				eggGenButtonReferenceButton.label.text = tempFriend["name"].ToString();
				eggGenButtonReferenceButton.inFriendArrayIndex = i;
				
				//for the hide/show optimization
				buttonCreatedGroup.Add(tempObj);
				lastItemIndex = i;
				
				totalCount++;
			}
		}
		else{
			for(int i=0; i<friend.Count; i++){
				if(totalCount >= MAXIMUM_CREATE_BUTTON){
					break;
				}
				
				Dictionary<string, object> tempFriend = (Dictionary<string, object>)friend[i];
				char firstCharName = tempFriend["name"].ToString().ToLower()[0];
				
				// Example: "b" keeps "Bob" and "bea", while "#" keeps "9lives" and "Élise", since
				// É lies outside [a-zA-Z].
				if((Regex.IsMatch(firstIndexString, "^[a-zA-Z]") && firstCharName == firstIndexString.ToLower()[0])
					|| (!Regex.IsMatch(firstIndexString, "^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), "^[a-zA-Z]"))
				){
					lastItemIndexPosition += new Vector3(180, 0, 0);
					
					//for the hide/show optimization
					if(!isRememberFirstIndex){
						isRememberFirstIndex = true;
						firstItemIndex = i;
						lastItemIndexPosition = Vector3.zero;
					}
					
					GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
					// "S" marks filtered buttons so the sliding window keeps applying the same
					// filter. The name's second character is the friend's first character, which
					// carries the active letter.
					tempObj.name = "S" + tempFriend["name"];
					tempObj.transform.parent = centerOnChild.transform;
					tempObj.transform.localScale = Vector3.one;
					tempObj.transform.localPosition = lastItemIndexPosition;
					
					EggGenButtonReference eggGenButtonReferenceButton = tempObj.GetComponent<EggGenButtonReference>();
					
					eggGenButtonReferenceButton.facebookID = tempFriend["name"].ToString();
					
					if(tempFriend.ContainsKey("picture")){
						eggGenButtonReferenceButton.urlPic = ((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
					}
					else{
						eggGenButtonReferenceButton.urlPic = "http://graph.facebook.com/" + tempFriend["id"] + "/picture";
					}
					eggGenButtonReferenceButton.label.text = tempFriend["name"].ToString();
					
					eggGenButtonReferenceButton.inFriendArrayIndex = i;
					
					//for the hide/show optimization
					buttonCreatedGroup.Add(tempObj);
					lastItemIndex = i;
					
					totalCount++;
				}
			}
		}
	}
	
	/// <summary>
	/// Slides the window by up to MAXIMUM_CREATE_ANOTHER_BUTTON buttons in one direction, creating
	/// each new button beyond the current end and destroying one at the opposite end, so the live
	/// count does not change. firstString is the centered button's name: a leading 'A' walks every
	/// friend, and anything else walks only names that match the filter encoded after the "S". It
	/// needs at least one live button in buttonCreatedGroup.
	/// </summary>
	public void GenerateAnotherFBButton(bool isFromLastIndex, string firstString) {
		int tempCounter = 0;
		
		if(isFromLastIndex){
			if(firstString[0] == 'A'){
				// Starts just past the current right end; if lastItemIndex is already the final
				// friend, the loop does not run.
				for(int i=lastItemIndex+1; i<friend.Count; i++){
					if(tempCounter >= MAXIMUM_CREATE_ANOTHER_BUTTON){
						break;
					}
					
					Dictionary<string, object> tempFriend = (Dictionary<string, object>)friend[i];
					// Both positions advance 180. The new button takes the slot right of the old
					// last, and once the leftmost button is removed its neighbour, 180 further
					// right, becomes first.
					lastItemIndexPosition += new Vector3(180, 0, 0);
					firstItemIndexPosition += new Vector3(180, 0, 0);
					
					GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
					tempObj.name = "A" + tempFriend["name"];
					tempObj.transform.parent = centerOnChild.transform;
					tempObj.transform.localScale = Vector3.one;
					tempObj.transform.localPosition = lastItemIndexPosition;
					
					EggGenButtonReference eggGenButtonReferenceButton = tempObj.GetComponent<EggGenButtonReference>();
					
					eggGenButtonReferenceButton.facebookID = tempFriend["name"].ToString();				
					if(tempFriend.ContainsKey("picture")){
						eggGenButtonReferenceButton.urlPic = ((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
					}
					else{
						eggGenButtonReferenceButton.urlPic = "http://graph.facebook.com/" + tempFriend["id"] + "/picture";
					}
					eggGenButtonReferenceButton.label.text = tempFriend["name"].ToString();
					
					eggGenButtonReferenceButton.inFriendArrayIndex = i;
					
					buttonCreatedGroup.Add(tempObj);
					lastItemIndex = i;
					
					// Element 1 becomes element 0 after the RemoveAt below, so its index is the
					// new firstItemIndex. In a one-button window, element 1 is the button just
					// added.
					firstItemIndex = (int)buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
					
					GameObject temp = (GameObject)buttonCreatedGroup[0];
					// Example: with friends 0..49 live and 49 centered, this loop adds 50..74 and
					// removes 0..24, leaving 25..74.
					Destroy(temp);
					buttonCreatedGroup.RemoveAt(0);
					tempCounter++;
				}
			}
			else{
				for(int i=lastItemIndex+1; i<friend.Count; i++){
					if(tempCounter >= MAXIMUM_CREATE_ANOTHER_BUTTON){
						break;
					}
					
					Dictionary<string, object> tempFriend = (Dictionary<string, object>)friend[i];
					char firstCharName = tempFriend["name"].ToString().ToLower()[0];
					
					// "^S[a-zA-Z]" marks a letter filter, which matches friends whose lowercased
					// first character equals the lowercased character after "S". An "S" name
					// followed by a non-letter is the "#" group, which matches names not starting
					// with an ASCII letter. Friends that fail are skipped and do not count toward
					// the limit.
					if((Regex.IsMatch(firstString, "^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1])
						|| (firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), "^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), "^[a-zA-Z]"))
					){
						lastItemIndexPosition += new Vector3(180, 0, 0);
						firstItemIndexPosition += new Vector3(180, 0, 0);
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						tempObj.name = "S" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = lastItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReferenceButton = tempObj.GetComponent<EggGenButtonReference>();
						
						eggGenButtonReferenceButton.facebookID = tempFriend["name"].ToString();					
						if(tempFriend.ContainsKey("picture")){
							eggGenButtonReferenceButton.urlPic = ((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
						}
						else{
							eggGenButtonReferenceButton.urlPic = "http://graph.facebook.com/" + tempFriend["id"] + "/picture";
						}
						eggGenButtonReferenceButton.label.text = tempFriend["name"].ToString();
						
						eggGenButtonReferenceButton.inFriendArrayIndex = i;
						
						buttonCreatedGroup.Add(tempObj);
						lastItemIndex = i;
						
						firstItemIndex = (int)buttonCreatedGroup[1].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject temp = (GameObject)buttonCreatedGroup[0];
						Destroy(temp);
						buttonCreatedGroup.RemoveAt(0);
						tempCounter++;
					}
				}
			}
		}
		else{
			if(firstString[0] == 'A'){
				// Walks left from the slot before the current first button down to index 0.
				for(int i=firstItemIndex-1; i>=0; i--){
					if(tempCounter >= MAXIMUM_CREATE_ANOTHER_BUTTON){
						break;
					}
					
					Dictionary<string, object> tempFriend = (Dictionary<string, object>)friend[i];
					
					// Both positions move 180 left. The new button takes the slot left of the old
					// first, and removing the rightmost button makes its left neighbour the new
					// last.
					firstItemIndexPosition -= new Vector3(180, 0, 0);
					lastItemIndexPosition -= new Vector3(180, 0, 0);
					
					GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
					tempObj.name = "A" + tempFriend["name"];
					tempObj.transform.parent = centerOnChild.transform;
					tempObj.transform.localScale = Vector3.one;
					tempObj.transform.localPosition = firstItemIndexPosition;
					
					EggGenButtonReference eggGenButtonReferenceButton = tempObj.GetComponent<EggGenButtonReference>();
					
					eggGenButtonReferenceButton.facebookID = tempFriend["name"].ToString();
					
					if(tempFriend.ContainsKey("picture")){
						eggGenButtonReferenceButton.urlPic = ((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
					}
					else{
						eggGenButtonReferenceButton.urlPic = "http://graph.facebook.com/" + tempFriend["id"] + "/picture";
					}
					eggGenButtonReferenceButton.label.text = tempFriend["name"].ToString();
					
					eggGenButtonReferenceButton.inFriendArrayIndex = i;
					
					// Inserted at the front so buttonCreatedGroup stays in screen order.
					buttonCreatedGroup.Insert(0, tempObj);
					firstItemIndex = i;
					
					// Count-2 is the element that becomes last once Count-1 is removed below.
					lastItemIndex = (int)buttonCreatedGroup[buttonCreatedGroup.Count-2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
					
					GameObject temp = (GameObject)buttonCreatedGroup[buttonCreatedGroup.Count-1];
					Destroy(temp);
					buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count-1);
					tempCounter++;
				}
			}
			else{
				// Applies the same filter test as the forward filtered branch, walking left.
				for(int i=firstItemIndex-1; i>=0; i--){
					if(tempCounter >= MAXIMUM_CREATE_ANOTHER_BUTTON){
						break;
					}
					
					Dictionary<string, object> tempFriend = (Dictionary<string, object>)friend[i];
					char firstCharName = tempFriend["name"].ToString().ToLower()[0];
					
					if((Regex.IsMatch(firstString, "^S[a-zA-Z]") && firstCharName == firstString.ToLower()[1])
						|| (firstString.StartsWith("S") && !Regex.IsMatch(firstString.Substring(1), "^[a-zA-Z]") && !Regex.IsMatch(tempFriend["name"].ToString(), "^[a-zA-Z]"))
					){
						firstItemIndexPosition -= new Vector3(180, 0, 0);
						lastItemIndexPosition -= new Vector3(180, 0, 0);
						
						GameObject tempObj = (GameObject)Instantiate(buttonPrefabs);
						tempObj.name = "S" + tempFriend["name"];
						tempObj.transform.parent = centerOnChild.transform;
						tempObj.transform.localScale = Vector3.one;
						tempObj.transform.localPosition = firstItemIndexPosition;
						
						EggGenButtonReference eggGenButtonReferenceButton = tempObj.GetComponent<EggGenButtonReference>();
						
						eggGenButtonReferenceButton.facebookID = tempFriend["name"].ToString();
						
						if(tempFriend.ContainsKey("picture")){
							eggGenButtonReferenceButton.urlPic = ((Dictionary<string, object>)((Dictionary<string, object>)tempFriend["picture"])["data"])["url"].ToString();
						}
						else{
							eggGenButtonReferenceButton.urlPic = "http://graph.facebook.com/" + tempFriend["id"] + "/picture";
						}
						eggGenButtonReferenceButton.label.text = tempFriend["name"].ToString();
						
						eggGenButtonReferenceButton.inFriendArrayIndex = i;
						
						buttonCreatedGroup.Insert(0, tempObj);
						firstItemIndex = i;
						
						lastItemIndex = (int)buttonCreatedGroup[buttonCreatedGroup.Count-2].GetComponent<EggGenButtonReference>().inFriendArrayIndex;
						
						GameObject temp = (GameObject)buttonCreatedGroup[buttonCreatedGroup.Count-1];
						Destroy(temp);
						buttonCreatedGroup.RemoveAt(buttonCreatedGroup.Count-1);
						tempCounter++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the new-egg popup for 3.5 seconds with both egg renderers using the material for the
	/// egg's rarity, then refreshes hatch energy and picks the follow-up. Outside the "Start"
	/// scene, with energy left and fewer than 10 monsters, it asks to hatch. In the "Start" scene
	/// it shows the tray tutorial, and otherwise a sent-to-tray warning.
	/// </summary>
	public IEnumerator GotNewEggAnimation(MonsterEgg monEgg) {
		// The rarity value indexes eggRarityMat, so the list order must follow that enum and cover
		// every value returned.
		eggHatchMaterial.material = eggRarityMat[(int)HelperClass.GetMonsterRarity(monEgg.genus, monEgg.species)];
		eggGenMat.material = eggRarityMat[(int)HelperClass.GetMonsterRarity(monEgg.genus, monEgg.species)];
		
		// White passed through the shared brightness adjustment, applied only to materials that
		// expose _Color.
		Color baseColorTemp = HelperClass.AdjustColorBrightness(new Color(1f, 1f, 1f, 1f));
		
		if(eggHatchMaterial.material.HasProperty("_Color")){
			eggHatchMaterial.material.SetColor("_Color", baseColorTemp);
		}
		
		if(eggGenMat.material.HasProperty("_Color")){
			eggGenMat.material.SetColor("_Color", baseColorTemp);
		}
		
		NGUITools.SetActiveSelf(EggGenAnimationPopUp, true);
		yield return new WaitForSeconds(3.5f);
		NGUITools.SetActiveSelf(EggGenAnimationPopUp, false);
		
		updateEnergy();
		
		if(PlayerLocalData.Instance.data.eggHatchEnergy > 0 && PlayerLocalData.Instance.data.monster.Count < 10 && !Application.loadedLevelName.Contains("Start")){
			NGUITools.SetActiveSelf(askHatchPanel, true);
		}
		else{
			if(Application.loadedLevelName.Contains("Start")){
				NGUITools.SetActiveSelf(showEggGenSendToTrayTutorialPanel, true);
			}
			else{
				FarmManager.Instance.showWarningUI("The egg has been sent to Egg Tray.");
			}
		}
	}
	
	/// <summary>
	/// Runs the same sequence as the single-parameter overload.
	/// </summary>
	public IEnumerator GotNewEggAnimation(MonsterEgg monEgg, int kappapagosCount) {
		eggHatchMaterial.material = eggRarityMat[(int)HelperClass.GetMonsterRarity(monEgg.genus, monEgg.species)];
		eggGenMat.material = eggRarityMat[(int)HelperClass.GetMonsterRarity(monEgg.genus, monEgg.species)];
		
		Color baseColorTemp = HelperClass.AdjustColorBrightness(new Color(1f, 1f, 1f, 1f));
		
		if(eggHatchMaterial.material.HasProperty("_Color")){
			eggHatchMaterial.material.SetColor("_Color", baseColorTemp);
		}
		
		if(eggGenMat.material.HasProperty("_Color")){
			eggGenMat.material.SetColor("_Color", baseColorTemp);
		}
		
		NGUITools.SetActiveSelf(EggGenAnimationPopUp, true);
		yield return new WaitForSeconds(3.5f);
		NGUITools.SetActiveSelf(EggGenAnimationPopUp, false);
		
		updateEnergy();
		
		if(PlayerLocalData.Instance.data.eggHatchEnergy > 0 && PlayerLocalData.Instance.data.monster.Count < 10 && !Application.loadedLevelName.Contains("Start")){
			NGUITools.SetActiveSelf(askHatchPanel, true);
		}
		else{
			if(Application.loadedLevelName.Contains("Start")){
				NGUITools.SetActiveSelf(showEggGenSendToTrayTutorialPanel, true);
			}
			else{
				FarmManager.Instance.showWarningUI("The egg has been sent to Egg Tray.");
			}
		}
	}
	
	private void updateEnergy() {
		// Time elapsed since the last refill on the server clock, which is local UTC shifted by
		// serverDateTimeDiff seconds.
		TimeSpan diffTime = DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - PlayerLocalData.Instance.data.eggHatchEnergyRefilTime;
		// Grants one point per full 30 minutes, capped at 10, and only once more than 30 minutes
		// have passed. The refill time is set back by the leftover seconds so partial progress
		// carries over. Example: 75 minutes elapsed gives +2 and a refill time 900 seconds before
		// now.
		if(diffTime.TotalMinutes > 30){
			int tempIncEnergy = (int)(diffTime.TotalMinutes / 30);
			PlayerLocalData.Instance.data.eggHatchEnergy = Mathf.Clamp(PlayerLocalData.Instance.data.eggHatchEnergy + tempIncEnergy, 0, 10);
			PlayerLocalData.Instance.data.eggHatchEnergyRefilTime = DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff).AddSeconds(-(diffTime.TotalSeconds % 1800));
		}
	}
	
	public void hatchEgg(MonsterData monData) {
		// Runs as a coroutine so the hatch sequence's waits do not block the caller.
		StartCoroutine(HatchEggControl(monData));
	}
	
	private IEnumerator HatchEggControl(MonsterData monData) {
		NGUITools.SetActiveSelf(eggHatchParent, true);
		
		if(OptionSetting.Instance.isLoginWithFB){
			NGUITools.SetActiveSelf(shareButton, true);
		}
		else{
			NGUITools.SetActiveSelf(shareButton, false);
		}
		
		// Placeholder text and a blank sex sprite show while the white wall covers the 5-second
		// wait.
		genusHatchLabel.text = "Genus";
		speciesHatchLabel.text = "Species";
		sexHatchSprite.spriteName = string.Empty;
		
		NGUITools.SetActiveSelf(wallWhiteHatching, true);
		
		// Removes any model left from a previous hatch.
		if(monsterShowParent.childCount > 0){
			for(int i=monsterShowParent.childCount-1; i>=0; i--){
				Destroy(monsterShowParent.GetChild(i).gameObject);
			}
		}
		
		yield return new WaitForSeconds(5f);
		
		// The genus entry gives scale and display angles; species entries supply the textures and
		// outline colour.
		MonsterAttribute monsterAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, (int)monData.genus);
		
		GameObject monsterShow = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[0]);
		// Reading Renderer.material gives each renderer its own material instance, so these edits
		// do not change the prefab's shared materials.
		Renderer[] childrenModel = monsterShow.transform.GetComponentsInChildren<Renderer>();
		
		for(int i=0; i<childrenModel.Length; i++){
			// Renderers named shadow_prefab keep their original material.
			if(childrenModel[i].name.Contains("shadow_prefab")){
				continue;
			}
			
			childrenModel[i].material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineTexture);
			childrenModel[i].material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).skinTexture);
			if(childrenModel[i].material.HasProperty("_Color")){
				Color tempColor = childrenModel[i].material.GetColor("_Color");
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				// These eight species get half the alpha; Literati is fixed at 0.3, and Nova keeps
				// two thirds (a / 1.5).
				if(monData.species == MonsterSpecies.Gelata
					|| monData.species == MonsterSpecies.Fervidus
					|| monData.species == MonsterSpecies.Fumus
					|| monData.species == MonsterSpecies.Spiritus
					|| monData.species == MonsterSpecies.Electrica
					|| monData.species == MonsterSpecies.Ion
					|| monData.species == MonsterSpecies.Neon
					|| monData.species == MonsterSpecies.Plasma){
					tempColor.a = tempColor.a / 2f;
				}
				if(monData.species == MonsterSpecies.Literati){
					tempColor.a = 0.3f;	
				}
				if(monData.species == MonsterSpecies.Nova){
					tempColor.a = tempColor.a / 1.5f;
				}
				
				childrenModel[i].material.SetColor("_Color", tempColor);
			}
			if(childrenModel[i].material.HasProperty("_OutlineColor")){
				// The outline colour comes from species data; the four listed species halve its
				// alpha, and Nova divides it by 1.5.
				Color tempColor = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor;
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				if(monData.species == MonsterSpecies.Electrica
					|| monData.species == MonsterSpecies.Ion
					|| monData.species == MonsterSpecies.Neon
					|| monData.species == MonsterSpecies.Plasma){
					tempColor.a = tempColor.a / 2f;
				}
				if(monData.species == MonsterSpecies.Nova){
					tempColor.a = tempColor.a / 1.5f;
				}
				
				childrenModel[i].material.SetColor("_OutlineColor", tempColor);
			}
			// Outline width is 0.02; for Literati it is doubled to 0.04 when the shader has the
			// property.
			childrenModel[i].material.SetFloat("_Outline", 0.02f);
			if(monData.species == MonsterSpecies.Literati && childrenModel[i].material.HasProperty("_Outline")){
				childrenModel[i].material.SetFloat("_Outline", (float)childrenModel[i].material.GetFloat("_Outline") * 2);
			}
		}
		
		// Strips navigation, behaviour and collision components so the copy serves only as a
		// display model.
		Destroy(monsterShow.GetComponent<NavMeshAgent>());
		Destroy(monsterShow.GetComponent<Monster>());
		Destroy(monsterShow.collider);
		
		monsterShow.transform.parent = monsterShowParent;
		
		Vector3 tempVec3 = Vector3.zero;
		// The first child named CamAim is the anchor. Its local position, scaled by monsterRatio
		// and negated, places the anchor on the parent origin. Example: CamAim at (0, 1, 0) with
		// ratio 2 gives a local position of (0, -2, 0); without such a child the model stays at
		// the origin.
		for(int i=0; i<monsterShow.transform.childCount; i++){
			if(monsterShow.transform.GetChild(i).name.Contains("CamAim")){
				tempVec3 = -(monsterShow.transform.GetChild(i).localPosition * monsterAttribute.monsterRatio);
				break;
			}
		}
		
		monsterShow.transform.localPosition = tempVec3;
		monsterShow.transform.localEulerAngles = monsterAttribute.eulerAngleShow;
		
		monsterShow.transform.localScale = Vector3.one * monsterAttribute.monsterRatio;
		
		HelperClass.AssignMonsterParticle(monsterShow, monData.species);
		
		yield return null;	//yield this lines, because animation will only working for one frame
		
		monsterShow.GetComponent<CustomAnimation>().Play(ClipName.Idle);
		
		// Layer 10 here and layer 11 in the share preview put the two copies on separate layers.
		NGUITools.SetLayer(monsterShow, 10);
		
		genusHatchLabel.text = monData.genus.ToString();
		speciesHatchLabel.text = monData.species.ToString();
		
		// true shows "male" tilted -45 degrees, and false shows "female" turned 180 degrees.
		if(monData.sex){
			sexHatchSprite.spriteName = "male";
			sexHatchSprite.transform.eulerAngles = new Vector3(0, 0, -45);
		}
		else{
			sexHatchSprite.spriteName = "female";
			sexHatchSprite.transform.eulerAngles = new Vector3(0, 0, 180);
		}
		
		// After 3 more seconds the white wall lifts and the naming panel opens.
		yield return new WaitForSeconds(3f);
		
		NGUITools.SetActiveSelf(wallWhiteHatching, false);
		
		NGUITools.SetActiveSelf(inputNameUIPanel.transform.parent.gameObject, true);
		
		// The default name is the centered friend's label cut to 20 characters, the upper limit
		// OnSubmitInput accepts.
		string inputValue = eggGenButtonReference.label.text;
		
		if(inputValue.Length > 20){
			inputValue = inputValue.Substring(0, 20);
		}
		
		inputNameUIPanel.GetComponent<UIInput>().value = inputValue;
		
		if(OptionSetting.Instance.isLoginWithFB){
			FarmReference.Instance.shareInterfaceGenusSpecies.text = monData.genus + " " + monData.species;
			FarmReference.Instance.shareInterfaceName.text = "Created from " + inputValue + ".";
		}
		
		NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall, false);
	}
	
	/// <summary>
	/// Writes the typed name into targetMonster of the Start-scene manager or the farm manager,
	/// chosen by whether the scene name contains "Start". It then clears and hides the input and
	/// hands control back to the bottom UI.
	/// </summary>
	public void finishNamingMonster() {
		NGUITools.SetActiveSelf(eggHatchParent, false);
		
		if(Application.loadedLevelName.Contains("Start")){
			FarmStartManager.Instance.targetMonster.monsterName = inputNameUIPanel.GetComponent<UIInput>().value;
		}
		else{
			FarmManager.Instance.targetMonster.monsterName = inputNameUIPanel.GetComponent<UIInput>().value;
		}
		
		inputNameUIPanel.GetComponent<UIInput>().value = string.Empty;
		
		NGUITools.SetActiveSelf(inputNameUIPanel.transform.parent.gameObject, false);
		
		if(Application.loadedLevelName.Contains("Start")){
			StartCoroutine(FarmStartManager.Instance.ShowOtherUI(gameObject, FarmReference.Instance.bottomUI));
		}
		else{
			StartCoroutine(FarmManager.Instance.ShowOtherUI(gameObject, FarmReference.Instance.bottomUI));
		}
	}
	
	public void OnSubmitInput() {
		string tempString = inputNameUIPanel.GetComponent<UIInput>().value;
		
		// Accepts 2 to 20 characters inclusive: "Al" goes on to confirmation, while "A" or a
		// 21-character name shows the error panel.
		if(tempString.Length < 2 || tempString.Length > 20){
			NGUITools.SetActiveSelf(errorNamePanel, true);
		}
		else{
			NGUITools.SetActiveSelf(confirmNamePanel, true);
			confirmNameLabel.text = "Do you want to name you pet '" + inputNameUIPanel.GetComponent<UIInput>().value + "'?";
		}
	}
	
	public void OnTutorailConfirmClick() {
		FarmStartManager.Instance.hideUITutorial(gameObject);
		
		// Clears the tutorial's generation-step flag after hiding the tutorial UI.
		FarmStartManager.Instance.isGenStep = false;
	}
	
	public void shareButtonClick() {
		// InputWall stays up until PostCallback runs.
		NGUITools.SetActiveSelf(InputWall, true);
		
		string link = FarmManager.Instance.fbCanvasUrl;
		string name = genusHatchLabel.text + " " + speciesHatchLabel.text;
		string caption = "Monster Nursery";
		string description = "I got " + genusHatchLabel.text + " " + speciesHatchLabel.text + " from my new egg! Let's discover new monsters together!";
		// The picture URL is scoreUrl + genus id + "_" + species id + ".jpg". The ids come from
		// parsing the hatch labels back into enums, so the labels must hold enum member names, as
		// HatchEggControl sets them after its 5-second wait.
		string picture = FarmManager.Instance.scoreUrl + MonsterParameterLocalData.Instance.GetLocalData(true, ((int)(MonsterGenus)Enum.Parse(typeof(MonsterGenus), genusHatchLabel.text))).id + "_" + MonsterParameterLocalData.Instance.GetLocalData(false, ((int)(MonsterSpecies)Enum.Parse(typeof(MonsterSpecies), speciesHatchLabel.text))).id + ".jpg";
		string actionName = "";
		string actionLink = "";
		string reference = "";
		string mediaSource = "";
		
		FB.Feed(
			toId: string.Empty,
			link: link,
			linkName: name,
			linkCaption: caption,
			linkDescription: description,
			picture: picture,
			mediaSource: mediaSource,
			actionName: actionName,
			actionLink: actionLink,
			reference: reference,
			properties: null,
			callback: PostCallback);
	}
	
	/// <summary>
	/// Opens the share overlay and builds the monster display copy under its parent, with the same
	/// materials, placement and idle animation as hatching but on layer 11. It then waits for the
	/// screenshot upload coroutine to finish.
	/// </summary>
	public IEnumerator showShareInterface(MonsterData monData) {
		NGUITools.SetActiveSelf(FarmReference.Instance.shareInterface, true);
		
		for(int i=FarmReference.Instance.shareInterfaceMonsterParent.childCount-1; i>=0; i--){
			Destroy(FarmReference.Instance.shareInterfaceMonsterParent.GetChild(i).gameObject);
		}
		
		// Lets the destroyed previous preview leave the hierarchy before the new one is added.
		yield return null;
		
		MonsterAttribute monsterAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, (int)monData.genus);
		
		GameObject monsterShow = (GameObject)Instantiate(MonsterPrefabsLocalData.Instance.GetLocalData(monData.genus.ToString()).prefab[0]);
		Renderer[] childrenModel = monsterShow.transform.GetComponentsInChildren<Renderer>();
		
		for(int i=0; i<childrenModel.Length; i++){
			if(childrenModel[i].name.Contains("shadow_prefab")){
				continue;
			}
			
			childrenModel[i].material.SetTexture("_ToonShade", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineTexture);
			childrenModel[i].material.SetTexture("_MainTex", MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).skinTexture);
			if(childrenModel[i].material.HasProperty("_Color")){
				Color tempColor = childrenModel[i].material.GetColor("_Color");
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				if(monData.species == MonsterSpecies.Gelata
					|| monData.species == MonsterSpecies.Fervidus
					|| monData.species == MonsterSpecies.Fumus
					|| monData.species == MonsterSpecies.Spiritus
					|| monData.species == MonsterSpecies.Electrica
					|| monData.species == MonsterSpecies.Ion
					|| monData.species == MonsterSpecies.Neon
					|| monData.species == MonsterSpecies.Plasma){
					tempColor.a = tempColor.a / 2f;
				}
				if(monData.species == MonsterSpecies.Literati){
					tempColor.a = 0.3f;	
				}
				if(monData.species == MonsterSpecies.Nova){
					tempColor.a = tempColor.a / 1.5f;
				}
				
				childrenModel[i].material.SetColor("_Color", tempColor);
			}
			if(childrenModel[i].material.HasProperty("_OutlineColor")){
				Color tempColor = MonsterParameterLocalData.Instance.GetLocalData(false, (int)monData.species).outlineColor;
				tempColor = HelperClass.AdjustColorBrightness(tempColor);
				
				if(monData.species == MonsterSpecies.Electrica
					|| monData.species == MonsterSpecies.Ion
					|| monData.species == MonsterSpecies.Neon
					|| monData.species == MonsterSpecies.Plasma){
					tempColor.a = tempColor.a / 2f;
				}
				if(monData.species == MonsterSpecies.Nova){
					tempColor.a = tempColor.a / 1.5f;
				}
				
				childrenModel[i].material.SetColor("_OutlineColor", tempColor);
			}
			childrenModel[i].material.SetFloat("_Outline", 0.02f);
			if(monData.species == MonsterSpecies.Literati && childrenModel[i].material.HasProperty("_Outline")){
				childrenModel[i].material.SetFloat("_Outline", (float)childrenModel[i].material.GetFloat("_Outline") * 2);
			}
		}
		
		Destroy(monsterShow.GetComponent<NavMeshAgent>());
		Destroy(monsterShow.GetComponent<Monster>());
		Destroy(monsterShow.collider);
		
		monsterShow.transform.parent = FarmReference.Instance.shareInterfaceMonsterParent;
		
		Vector3 tempVec3 = Vector3.zero;
		for(int i=0; i<monsterShow.transform.childCount; i++){
			if(monsterShow.transform.GetChild(i).name.Contains("CamAim")){
				tempVec3 = -(monsterShow.transform.GetChild(i).localPosition * monsterAttribute.monsterRatio);
				break;
			}
		}
		
		monsterShow.transform.localPosition = tempVec3;
		monsterShow.transform.localEulerAngles = monsterAttribute.eulerAngleShow;
		
		monsterShow.transform.localScale = Vector3.one * monsterAttribute.monsterRatio;
		
		HelperClass.AssignMonsterParticle(monsterShow, monData.species);
		
		yield return null;	//yield this lines, because animation will only working for one frame
		
		monsterShow.GetComponent<CustomAnimation>().Play(ClipName.Idle);
		
		NGUITools.SetLayer(monsterShow, 11);
		
		yield return StartCoroutine(TakeScreenshot());
	}
	
	private IEnumerator TakeScreenshot() {
		// Waiting for end of frame lets rendering finish, so ReadPixels copies the completed
		// screen with the preview in it.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		byte[] screenshot = tex.EncodeToPNG();
		
		WWWForm wwwForm = new WWWForm();
		// The full-screen RGB capture is sent as PNG bytes in the form field "image", which the
		// POST to me/photos carries.
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		
		FB.API("me/photos", HttpMethod.POST, CallbackAfterTakeScreenshot, wwwForm);
	}
	
	public void CallbackAfterTakeScreenshot(FBResult result) {
		// Closes the overlay regardless of the upload result.
		NGUITools.SetActiveSelf(FarmReference.Instance.shareInterface, false);
	}
	
	public void PostCallback(FBResult result) {
		// Lowers the input wall raised by shareButtonClick, then logs the response text.
		NGUITools.SetActiveSelf(InputWall, false);
		
		Debug.Log("Post callback " + result.Text);
	}
}
