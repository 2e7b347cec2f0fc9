/*
 * Runs the startup login screen. Start resets billing state, measures how the display renders a
 * known grey, optionally fetches event data, and applies a theme. It then waits for Facebook to
 * initialise and either resumes the login choice stored in PlayerPrefs or shows the Facebook/guest
 * buttons. Guest and Facebook logins follow one pattern: start clientLogic's connection, poll
 * uLink's status each frame, call PlayerLocalData.LoginToServer with a prefixed ID once connected,
 * then wait for isFinishRPC or connectionTimeout. Failures go to errorText/errorPanel and bring
 * the choice buttons back, and LoginComplete picks the next scene from the tutorial step.
 */
using UnityEngine;
using System.Collections;

public class MainManager : MonoBehaviour
{
#region UI variable
    public UILabel gameVersionLabel;
    public GameObject errorPanel;
    public UILabel errorText;
	
	public GameObject askLoginGuestPanel;
	
	public GameObject facebookAndGuestUI;
	public GameObject firstStartUI;
	public GameObject loadingUI;
	
	public bool isRegisteringFB = false;

    public GameObject floorBG;
    public GameObject dirtBG;
    public Transform BGFarmParent;
    public GameObject BlackScreenObj;
    public GameObject BannerEventObj;
    public UILabel BannerEventHeadLabel,BannerEventRemainingTimeLabel;
    public GameObject checkMatColor;
    public UILabel ratioNumberLabel;
    /// <summary>
    /// Set by the event overloads of setThemeBG. While either is true, the parameterless setThemeBG
    /// only updates the version label and leaves the event look and banner alone.
    /// </summary>
    private bool _isFestivalEvent;
    private bool _isSaleEvent;
#endregion

#region Public properties
    public ClientLogic clientLogic{get; set;}
    public bool isLastTimeClickFB{get; set;}
#endregion
	
	/// <summary>
	/// Seconds that each wait for isFinishRPC may accumulate through Time.deltaTime before
	/// uLink.Network.Disconnect is called; at the 30 fps target the default 60 is about 1800
	/// frames.
	/// </summary>
	public float connectionTimeout = 60f;
	
	/// <summary>
	/// Publishes the static instance in Awake, which Unity runs before any Start, so other scripts
	/// can reach this manager from their own Start.
	/// </summary>
	void Awake(){
		instance = this;
	}
	
	/// <summary>
	/// Coroutine Start: each step below waits for the previous one, so the screen measurement,
	/// event check and theme all finish before any login begins.
	/// </summary>
	IEnumerator Start(){
        // Clears the billing listener's product list, processing flags and pending purchase count
        // every time this scene starts.
        InAppBillingEventListener.Instance.productID = new string[]{};
        InAppBillingEventListener.Instance.isProcessingIAB = false;
        InAppBillingEventListener.Instance.isProcessingPlayerPrefIAB = false;
        InAppBillingEventListener.Instance.processingIABPurchaseEventCount = 0;
        Application.targetFrameRate = 30;
        // WaitForSeconds below is scaled by timeScale, so with a leftover timeScale of 0 the
        // one-second wait would never end.
        Time.timeScale = 1f;
        // May be null if the scene has no ClientLogic; only the event check below is guarded
        // against that.
        clientLogic = FindObjectOfType(typeof(ClientLogic)) as ClientLogic;

        // Runs before the theme and any other look change, so the sampled pixel reflects the plain
        // grey test material.
        yield return StartCoroutine(this.takeScreenShotAndCompare());

        if(clientLogic != null){
            // Waits until the event request finishes, times out or disconnects before the theme is
            // applied.
            yield return StartCoroutine(this.CheckEventData());
        }
        // Returns early without touching the scene if an event overload already set its flag.
        setThemeBG();
        // One frame passes so the new theme is drawn before BlackScreenObj is hidden.
        yield return null;
        NGUITools.SetActiveSelf(BlackScreenObj,false);
		
		// Guest accounts are keyed by "G" plus the device identifier, so the same device always
		// logs in as the same guest.
		guestLoginString = "G"+ SystemInfo.deviceUniqueIdentifier;
        CallFBInit();
        // Polls the flag that OnInitComplete sets; if Facebook was already initialised, CallFBInit
        // does nothing and this exits on the first pass.
        while(true){
            if(OptionSetting.Instance.isInitFB){
                break;
            }
            yield return null;
        }
		
		yield return new WaitForSeconds(1.0f);
		
		// Stored value 1 resumes Facebook: it logs in if needed, otherwise connects directly.
		// Value 2 replays the guest button, and any other value shows the choice buttons. With no
		// key, the buttons are shown and the duplicate-login message is added when OptionSetting
		// reports one.
		if( PlayerPrefs.HasKey( "FBLOGINBF" ) ){
			if( PlayerPrefs.GetInt( "FBLOGINBF" ) == 1 ){
				if( !FB.IsLoggedIn ){
					this.CallFBLoginFromStart();
				}else{
					StartCoroutine( this.ConnectToServerWithFBFromStart() );
				}
			}else if( PlayerPrefs.GetInt( "FBLOGINBF" ) == 2 ){
				clickButtonRoutine(1);
			}
			else{
				NGUITools.SetActiveSelf(loadingUI,false);
            	NGUITools.SetActiveSelf(facebookAndGuestUI,true);
			}
		}else{
			NGUITools.SetActiveSelf(loadingUI,false);
            NGUITools.SetActiveSelf(facebookAndGuestUI,true);
			if(OptionSetting.Instance.isDuplicateLogin){
                errorText.text = "Another device has accessed your account recently. This device will automatically log out.";
				NGUITools.SetActiveSelf(errorPanel, true);
			}
		}
	}

	/// <summary>
	/// True from a FB.Login call until its callback runs; OnApplicationPause uses it to spot a
	/// login still pending when the app resumes.
	/// </summary>
	private bool isLogingFB = false;
	private string guestLoginString;

	/// <summary>
	/// Acts only on resume (pauseStatus false), and only when Facebook is not logged in and a login
	/// call is still pending.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus)
        {
            if (!FB.IsLoggedIn)
            {
                if (isLogingFB)
                {
                    StartCoroutine(CheckAfterPause());
                }
            }
        }
    }

	/// <summary>
	/// Gives the login callback two seconds to arrive. If the login is still pending and not logged
	/// in, it restores the choice buttons, leaving isLogingFB set.
	/// </summary>
	private IEnumerator CheckAfterPause() {
        yield return new WaitForSeconds(2f);
        Debug.Log(FB.IsLoggedIn + " " + isLogingFB);
        if (!FB.IsLoggedIn && isLogingFB)
        {
            NGUITools.SetActiveSelf(loadingUI, false);
            NGUITools.SetActiveSelf(facebookAndGuestUI, true);
        }
    }

#region Button funcion
    /// <summary>
    /// Entry point for the UI buttons: 1 guest, 2 Facebook, 3 Facebook logout, 4 Facebook with the
    /// other login callback. Any other number only shows the loading UI.
    /// </summary>
    public void clickButtonRoutine(int buttonNumber){
        StartCoroutine(ClickButton(buttonNumber));
	}
	
	IEnumerator ClickButton(int buttonNumber){
        // Loading is shown first; each failure branch below hides it again and re-enables the
        // choice buttons.
        NGUITools.SetActive(loadingUI,true);
		float countTimeout = 0.0f;
		if(buttonNumber == 1){//guest play
			// The connection runs as its own coroutine without being awaited. The loop polls every
			// frame and keeps waiting while the status is neither Disconnected nor Connected.
			StartCoroutine(clientLogic.ConnectToServer() );
			while(true){
				yield return null;
				if(uLink.Network.status == uLink.NetworkStatus.Disconnected){
					break;
				}
				else if(uLink.Network.status == uLink.NetworkStatus.Connected){
					while(true){
						// Waits frame by frame for PlayerLocalData to exist, since it may appear
						// only after the connection is up.
						if(PlayerLocalData.Instance != null){
                            OptionSetting.Instance.isLoginWithFB = false;
							yield return StartCoroutine(PlayerLocalData.Instance.LoginToServer(guestLoginString));
							while(true){
								if(PlayerLocalData.Instance.isFinishRPC){
									break;
								}
								// The timeout counts only the frames spent waiting for isFinishRPC
								// after LoginToServer returns.
								countTimeout+=Time.deltaTime;
								if(countTimeout >= connectionTimeout){
									uLink.Network.Disconnect();
									break;
								}
								yield return null;
							}
							break;
						}
						yield return null;
					}
					break;
				}
			}
			// Success is judged only by data.isLoginComplete, and a successful login leaves the
			// loading UI up. An empty errorStatus gives the generic connection message; otherwise
			// the status is appended to "Error occur : ".
			if(PlayerLocalData.Instance != null){
				if(!PlayerLocalData.Instance.data.isLoginComplete){
					if(string.IsNullOrEmpty(PlayerLocalData.Instance.data.errorStatus)){
						errorText.text = "Cannot connect to server. Please check your internet condition.";
					}else{
						errorText.text = "Error occur : " + PlayerLocalData.Instance.data.errorStatus;
					}
					NGUITools.SetActive(errorPanel, true);
                    NGUITools.SetActiveSelf(facebookAndGuestUI,true);
					NGUITools.SetActive(loadingUI,false);
				}
			}
			else{
				errorText.text = "Cannot connect to server. Please check your internet condition.";
				NGUITools.SetActive(errorPanel, true);
                NGUITools.SetActiveSelf(facebookAndGuestUI,true);
				NGUITools.SetActive(loadingUI,false);
			}
		}
		// Buttons 2 and 4 differ only in the callback handed to FB.Login; if already logged in,
		// both connect straight away.
		if(buttonNumber == 2){//Play with FB.
			if(FB.IsLoggedIn){
				StartCoroutine( ConnectToServerWithFBInner() );
			}
			else{
				CallFBLoginInner( false );
			}
		}
		if(buttonNumber == 3){
			LogoutCurrentFacebook();
			NGUITools.SetActiveSelf(loadingUI,false);
		}
		if(buttonNumber == 4){
			if(FB.IsLoggedIn){
				StartCoroutine( ConnectToServerWithFBInner() );
			}
			else{
				CallFBLoginInner( true );
			}
		}
	}
#endregion
	
#region Facebook Part	
	private void LogoutCurrentFacebook(){
		FB.Logout();
	}
	
#region Facebook Part

	/// <summary>
	/// Guarded by OptionSetting.isInitFB, so FB.Init runs at most once while that flag stays set.
	/// </summary>
	private void CallFBInit() {
		if( !OptionSetting.Instance.isInitFB ){
			FB.Init(OnInitComplete, OnHideUnity);
		}
	}

	void OnInitComplete() {
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		// Releases the wait loop in Start.
		OptionSetting.Instance.isInitFB = true;
	}

	void OnHideUnity(bool isGameShown) {
		Debug.Log("Is game showing? " + isGameShown);
	}
#endregion


	/// <summary>
	/// Requests the email, public_profile and user_friends permissions. The callback either
	/// connects or returns to the choice buttons.
	/// </summary>
	public void CallFBLoginFromStart() {
        isLogingFB = true;
        try
        {
            FB.Login("email,public_profile,user_friends", CallbackFBLoginFromStart);
        }
        catch (System.Exception)
        {

            throw;
        }
	}

	/// <summary>
	/// Clears the pending flag before checking the result, so a later resume no longer treats the
	/// login as outstanding.
	/// </summary>
	void CallbackFBLoginFromStart(FBResult result) {
        isLogingFB = false;
		if (FB.IsLoggedIn) {
			StartCoroutine( ConnectToServerWithFBFromStart() );
		}
		else{
			NGUITools.SetActiveSelf(facebookAndGuestUI,true);
			NGUITools.SetActiveSelf(loadingUI,false);
		}
	}

	/// <summary>
	/// Same flow as the guest login, but the ID is "F" plus the Facebook user ID. An empty user ID
	/// aborts, disconnects the connection just started and shows the buttons.
	/// ConnectToServerWithFBInner repeats this logic, so changes belong in both.
	/// </summary>
	IEnumerator ConnectToServerWithFBFromStart(){
		NGUITools.SetActive(loadingUI,true);
		StartCoroutine( clientLogic.ConnectToServer() );
		string userId = FB.UserId;
		if(userId == string.Empty){
			NGUITools.SetActiveSelf(facebookAndGuestUI,true);
			NGUITools.SetActiveSelf(loadingUI,false);
			uLink.Network.Disconnect();
			Debug.Log("Not login...");
		}
		else{
			string fbID = "F" + userId;
			while(true){
				if(uLink.Network.status == uLink.NetworkStatus.Connected){
					while(true){
						if(PlayerLocalData.Instance != null){
                            OptionSetting.Instance.isLoginWithFB = true;
							yield return StartCoroutine(PlayerLocalData.Instance.LoginToServer(fbID));
							// Restarted at zero for this login attempt, and counted only after
							// LoginToServer has returned.
							float countTimeout = 0.0f;
							while(true){
								if(PlayerLocalData.Instance.isFinishRPC) break;
								countTimeout+=Time.deltaTime;
								if(countTimeout >= connectionTimeout){
									uLink.Network.Disconnect();
									break;
								}
								yield return null;
							}
							break;
						}
						yield return null;
					}
					break;
				}
				else if(uLink.Network.status == uLink.NetworkStatus.Disconnected){
					break;
				}
				yield return null;
			}
			
			// Set after the wait ends, whether or not the login succeeded.
			OptionSetting.Instance.isAlreadyLoginGame = true;
			
			if(PlayerLocalData.Instance != null){
				if(!PlayerLocalData.Instance.data.isLoginComplete){
					if(string.IsNullOrEmpty(PlayerLocalData.Instance.data.errorStatus)){
						errorText.text = "Cannot connect to server. Please check your internet condition.";
					}else{
						errorText.text = "Error occur : " + PlayerLocalData.Instance.data.errorStatus;
					}
					NGUITools.SetActive(errorPanel, true);
                        NGUITools.SetActiveSelf(facebookAndGuestUI,true);
					NGUITools.SetActive(loadingUI,false);
				}
			}
			else{
				errorText.text = "Cannot connect to server. Please check your internet condition.";
				NGUITools.SetActive(errorPanel, true);
                        NGUITools.SetActiveSelf(facebookAndGuestUI,true);
				NGUITools.SetActive(loadingUI,false);
			}
		}
	}
	
	/// <summary>
	/// isRegis only chooses which of the two callbacks FB.Login reports to.
	/// </summary>
	public void CallFBLoginInner(bool isRegis) {
        isLogingFB = true;
		if( isRegis ){
			FB.Login("email,public_profile,user_friends", CallbackFBLoginInnerRegis);
		}else{
			FB.Login("email,public_profile,user_friends", CallbackFBLoginInnerNotRegis);
		}
	}

	void CallbackFBLoginInnerRegis(FBResult result) {
        isLogingFB = false;
		if (FB.IsLoggedIn) {
			StartCoroutine( ConnectToServerWithFBInner() );
		}
		else{
			NGUITools.SetActiveSelf(facebookAndGuestUI,true);
			NGUITools.SetActiveSelf(loadingUI,false);
		}
	}
	
	void CallbackFBLoginInnerNotRegis(FBResult result) {
        isLogingFB = false;
		if (FB.IsLoggedIn) {
			StartCoroutine( ConnectToServerWithFBInner() );
		}
		else{
			NGUITools.SetActiveSelf(facebookAndGuestUI,true);
			NGUITools.SetActiveSelf(loadingUI,false);
		}
	}
	
	/// <summary>
	/// Mirrors ConnectToServerWithFBFromStart, including setting isAlreadyLoginGame regardless of
	/// the outcome; only the debug log differs.
	/// </summary>
	IEnumerator ConnectToServerWithFBInner(){
		NGUITools.SetActive(loadingUI,true);
		StartCoroutine( clientLogic.ConnectToServer() );
		string userId = FB.UserId;
		if(userId == string.Empty){
			NGUITools.SetActiveSelf(facebookAndGuestUI,true);
			NGUITools.SetActiveSelf(loadingUI,false);
			uLink.Network.Disconnect();
		}
		else{
			string fbID = "F" + userId;
			while(true){
				if(uLink.Network.status == uLink.NetworkStatus.Connected){
					while(true){
						if(PlayerLocalData.Instance != null){
                            OptionSetting.Instance.isLoginWithFB = true;
							yield return StartCoroutine(PlayerLocalData.Instance.LoginToServer(fbID));
							float countTimeout = 0.0f;
							while(true){
								if(PlayerLocalData.Instance.isFinishRPC) break;
								countTimeout+=Time.deltaTime;
								if(countTimeout >= connectionTimeout){
									uLink.Network.Disconnect();
									break;
								}
								yield return null;
							}
							break;
						}
						yield return null;
					}
					break;
				}
				else if(uLink.Network.status == uLink.NetworkStatus.Disconnected){
					break;
				}
				yield return null;
			}
			
			OptionSetting.Instance.isAlreadyLoginGame = true;
			
			if(PlayerLocalData.Instance != null){
				if(!PlayerLocalData.Instance.data.isLoginComplete){
					if(string.IsNullOrEmpty(PlayerLocalData.Instance.data.errorStatus)){
						errorText.text = "Cannot connect to server. Please check your internet condition.";
					}else{
						errorText.text = "Error occur : " + PlayerLocalData.Instance.data.errorStatus;
					}
					NGUITools.SetActive(errorPanel, true);
                        NGUITools.SetActiveSelf(facebookAndGuestUI,true);
					NGUITools.SetActive(loadingUI,false);
				}
			}
			else{
				errorText.text = "Cannot connect to server. Please check your internet condition.";
				NGUITools.SetActive(errorPanel, true);
                        NGUITools.SetActiveSelf(facebookAndGuestUI,true);
				NGUITools.SetActive(loadingUI,false);
			}
		}
	}

#endregion
	
	/// <summary>
	/// Starts the scene switch as a coroutine so callers need not be coroutines themselves.
	/// </summary>
	public void LoginComplete(){
		StartCoroutine( LoginCompleteLoadlevel() );
	}
	
	/// <summary>
	/// Does nothing if PlayerLocalData is missing. Otherwise it waits for isFinishRPC, then picks
	/// the scene by tutorialStep: above 4 loads "Farm", 1 to 4 loads "FarmStart", and 0 or below
	/// loads "NewGameScene". For example, step 3 loads "FarmStart".
	/// </summary>
	public IEnumerator LoginCompleteLoadlevel(){
		if(PlayerLocalData.Instance != null){
			while(true){
				if(PlayerLocalData.Instance.isFinishRPC){
					break;
				}
				yield return null;
			}
			if(PlayerLocalData.Instance.data.tutorialStep > 4){
				AsyncOperation async = Application.LoadLevelAsync("Farm");
				while (!async.isDone)
				{				
					yield return null;
				}
				Debug.Log("Load level complete");
			}else if(PlayerLocalData.Instance.data.tutorialStep > 0){
				AsyncOperation async = Application.LoadLevelAsync("FarmStart");
				while (!async.isDone)
				{				
					yield return null;
				}
				Debug.Log("Load level complete");
			}else{
				AsyncOperation async = Application.LoadLevelAsync("NewGameScene");
				while (!async.isDone)
				{				
					yield return null;
				}
				Debug.Log("Load level complete");
			}
		}
	}

    /// <summary>
    /// Always refreshes the version label. Without an event, it applies the theme whose ID is saved
    /// under "CurrentThemeID" and hides the event banner. With no saved ID, only the banner is
    /// hidden.
    /// </summary>
    public void setThemeBG()
    {
        gameVersionLabel.text = "GameVersion : " + OptionSetting.Instance.gameVersion;
        if (_isFestivalEvent || _isSaleEvent) return;

        if(PlayerPrefs.HasKey("CurrentThemeID")){
            string _currentThemeid = PlayerPrefs.GetString("CurrentThemeID");
                    // Every property is fetched through a fresh GetLocalData call with the same
                    // ID, so each value comes from one theme.
                    RenderSettings.skybox = ThemeLocalData.Instance.GetLocalData(_currentThemeid).skybox;
                    RenderSettings.fogColor = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogColor;
                    RenderSettings.fogDensity = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogDensity;
                    RenderSettings.fogStartDistance = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogStart;
                    RenderSettings.fogEndDistance = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogEnd;

                    floorBG.renderer.material = ThemeLocalData.Instance.GetLocalData(_currentThemeid).floorBattleMaterial;
                    Renderer[] dirtBGarray = dirtBG.GetComponentsInChildren<Renderer>();
                    foreach(Renderer r in dirtBGarray){
                        r.material = ThemeLocalData.Instance.GetLocalData(_currentThemeid).floorDirtMaterial;
                    }

                    // Atlases whose name contains " 1" switch to iconAtlasUnfog and the rest to
                    // iconAtlas. Each sprite keeps the part of its name after the last underscore
                    // behind the theme's prefix. With prefix P, "A_B_rock" becomes "P_rock", and a
                    // name with no underscore is kept whole behind "P_".
                    UISprite[] spriteArray = BGFarmParent.GetComponentsInChildren<UISprite>();
                    foreach(UISprite uisp in spriteArray){
                        if(uisp.atlas.name.Contains(" 1")){
                            uisp.atlas = ThemeLocalData.Instance.GetLocalData(_currentThemeid).iconAtlasUnfog;
                            string[] nameArray = uisp.spriteName.Split(new char[]{'_'});
                            string temp = nameArray[nameArray.Length-1];
                            uisp.spriteName = ThemeLocalData.Instance.GetLocalData(_currentThemeid).spritePrefix + '_' + temp;
                            uisp.MakePixelPerfect();
                        }else{
                            uisp.atlas = ThemeLocalData.Instance.GetLocalData(_currentThemeid).iconAtlas;
                            string[] nameArray = uisp.spriteName.Split(new char[]{'_'});
                            string temp = nameArray[nameArray.Length-1];
                            uisp.spriteName = ThemeLocalData.Instance.GetLocalData(_currentThemeid).spritePrefix + '_' + temp;
                            uisp.MakePixelPerfect();
                        }
                    }

                    // Every call instantiates another copy of the theme particle. Prefabs whose
                    // name contains "camera" in any case are parented to the main camera at the
                    // prefab's local offset; others stay where the prefab places them.
                    GameObject particleObj = ThemeLocalData.Instance.GetLocalData(_currentThemeid).particle;
                    if(particleObj != null)
                    {
                        GameObject particle = (GameObject)Instantiate(particleObj);
                        if(particleObj.name.ToLower().Contains("camera"))
                        {
                            particle.transform.parent = Camera.main.transform;
                            particle.transform.localPosition = particleObj.transform.localPosition;
                        }
                    }
        }
        NGUITools.SetActiveSelf(BannerEventObj, false);
    }

    /// <summary>
    /// Shows the banner only and leaves the scene theme untouched. Setting _isSaleEvent stops a
    /// later parameterless call from hiding the banner or restyling the scene.
    /// </summary>
    public void setThemeBG(SaleEventData saleData)
    {
        BannerEventHeadLabel.text = saleData.eventName;
        // endDate is subtracted from UtcNow, so it is treated as a UTC time.
        System.TimeSpan remainingTime = saleData.endDate - System.DateTime.UtcNow;
        // Each unit is truncated. 1 day 20 hours shows "1 day left", 5 hours 30 minutes shows "5
        // hours left", and 45 minutes shows "45 minutes left". One minute or less, including a
        // passed end date, shows "N minute left", such as "0 minute left".
        if ((int) remainingTime.TotalDays > 0)
        {
            if((int)remainingTime.TotalDays > 1)
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalDays + " days left";
            }
            else
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalDays + " day left";
            }
        }
        else if ((int)remainingTime.TotalHours > 0)
        {
            if ((int)remainingTime.TotalHours > 1)
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalHours + " hours left";
            }
            else
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalHours + " hour left";
            }
        }
        else
        {
            if ((int)remainingTime.TotalMinutes > 1)
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalMinutes + " minutes left";
            }
            else
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalMinutes + " minute left";
            }
        }
        NGUITools.SetActiveSelf(BannerEventObj, true);
        _isSaleEvent = true;
    }
    /// <summary>
    /// Applies the festival's own theme with the same steps as the saved-theme path, then fills the
    /// countdown banner. It sets _isFestivalEvent so a later parameterless call keeps this look.
    /// </summary>
    public void setThemeBG(FestivalEventData festivalData){
        string _currentThemeid = festivalData.themeID;
                    RenderSettings.skybox = ThemeLocalData.Instance.GetLocalData(_currentThemeid).skybox;
                    RenderSettings.fogColor = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogColor;
                    RenderSettings.fogDensity = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogDensity;
                    RenderSettings.fogStartDistance = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogStart;
                    RenderSettings.fogEndDistance = ThemeLocalData.Instance.GetLocalData(_currentThemeid).fogEnd;

                    floorBG.renderer.material = ThemeLocalData.Instance.GetLocalData(_currentThemeid).floorBattleMaterial;
                    Renderer[] dirtBGarray = dirtBG.GetComponentsInChildren<Renderer>();
                    foreach(Renderer r in dirtBGarray){
                        r.material = ThemeLocalData.Instance.GetLocalData(_currentThemeid).floorDirtMaterial;
                    }

                    UISprite[] spriteArray = BGFarmParent.GetComponentsInChildren<UISprite>();
                    foreach(UISprite uisp in spriteArray){
                        if(uisp.atlas.name.Contains(" 1")){
                            uisp.atlas = ThemeLocalData.Instance.GetLocalData(_currentThemeid).iconAtlasUnfog;
                            string[] nameArray = uisp.spriteName.Split(new char[]{'_'});
                            string temp = nameArray[nameArray.Length-1];
                            uisp.spriteName = ThemeLocalData.Instance.GetLocalData(_currentThemeid).spritePrefix + '_' + temp;
                            uisp.MakePixelPerfect();
                        }else{
                            uisp.atlas = ThemeLocalData.Instance.GetLocalData(_currentThemeid).iconAtlas;
                            string[] nameArray = uisp.spriteName.Split(new char[]{'_'});
                            string temp = nameArray[nameArray.Length-1];
                            uisp.spriteName = ThemeLocalData.Instance.GetLocalData(_currentThemeid).spritePrefix + '_' + temp;
                            uisp.MakePixelPerfect();
                        }
                    }

                    GameObject particleObj = ThemeLocalData.Instance.GetLocalData(_currentThemeid).particle;
                        if(particleObj != null)
                        {
                            GameObject particle = (GameObject)Instantiate(particleObj);
                            if(particleObj.name.ToLower().Contains("camera"))
                            {
                                particle.transform.parent = Camera.main.transform;
                                particle.transform.localPosition = particleObj.transform.localPosition;
                            }
                        }

        BannerEventHeadLabel.text = festivalData.eventName;
        System.TimeSpan remainingTime = festivalData.endDate - System.DateTime.UtcNow;
        if ((int) remainingTime.TotalDays > 0)
        {
            if((int)remainingTime.TotalDays > 1)
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalDays + " days left";
            }
            else
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalDays + " day left";
            }
        }
        else if ((int)remainingTime.TotalHours > 0)
        {
            if ((int)remainingTime.TotalHours > 1)
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalHours + " hours left";
            }
            else
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalHours + " hour left";
            }
        }
        else
        {
            if ((int)remainingTime.TotalMinutes > 1)
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalMinutes + " minutes left";
            }
            else
            {
                BannerEventRemainingTimeLabel.text = (int) remainingTime.TotalMinutes + " minute left";
            }
        }
        NGUITools.SetActiveSelf(BannerEventObj, true);
        _isFestivalEvent = true;
    }

    /// <summary>
    /// Uses ConnectToCheckEvent instead of the login connection, and the connection is not closed
    /// here on success. One timeout counter covers the whole wait for isFinishRPC.
    /// </summary>
    private IEnumerator CheckEventData(){
        float countTimeout = 0.0f;
        StartCoroutine(clientLogic.ConnectToCheckEvent());
        while (true)
        {
            yield return null;
            if (uLink.Network.status == uLink.NetworkStatus.Disconnected)
            {
                break;
            }
            else if (uLink.Network.status == uLink.NetworkStatus.Connected)
            {
                while (true)
                {
                    if (PlayerLocalData.Instance != null)
                    {
                        PlayerLocalData.Instance.GetEventData();
                        while (true)
                        {
                            if (PlayerLocalData.Instance.isFinishRPC) break;
                            countTimeout += Time.deltaTime;
                            if (countTimeout >= connectionTimeout)
                            {
                                uLink.Network.Disconnect();
                                break;
                            }
                            yield return null;
                        }
                        break;
                    }
                    yield return null;
                }
                break;
            }
        }
    }
	
#region singleton
	/// <summary>
	/// Assigned in Awake, so the most recently awoken MainManager wins.
	/// </summary>
	public static MainManager instance = null;
    #endregion

    /// <summary>
    /// Paints the test material mid-grey and waits for the end of the frame so ReadPixels copies
    /// the finished render.
    /// </summary>
    private IEnumerator takeScreenShotAndCompare(){
        checkMatColor.renderer.material.color = new Color(.5f, .5f, .5f, 1);
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // ReadPixels fills the texture from the bottom-left, so this samples the last column,
        // second row from the bottom.
        Color pixelColor = tex.GetPixel(width-1, 1);
        // The ratio of averaged channels is stored for other code. A pixel averaging 0.4 against
        // the 0.5 grey gives 0.8, and an exact match gives 1.
        float avgPixelColor = (pixelColor.r+pixelColor.g+pixelColor.b)/3.0f;

        Color tempColor = checkMatColor.renderer.material.color;
        float avgMatColor = (tempColor.r+tempColor.g+tempColor.b)/3.0f;

        ratioNumberLabel.text = "Color : "+pixelColor+" check mat color : "+tempColor+" ratio : "+avgPixelColor/avgMatColor;

        OptionSetting.Instance.differentShaderValue = avgPixelColor / avgMatColor;
    }

    void Update(){
        // Escape is also what Unity reports for the Android back key, so either quits the app.
        if(Input.GetKeyUp(KeyCode.Escape)){
            Application.Quit();
        }
    }
}
