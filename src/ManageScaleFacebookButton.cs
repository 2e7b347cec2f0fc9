/*
 * Drives one item in an NGUI scroll list of friend buttons. Each frame it measures how close the
 * item sits to the scroll view's center, shifted by drag momentum, and tweens its first child
 * larger and higher when near, or smaller and lower when far. It also times how long the parent
 * UICenterOnChild keeps the same centered object; after two seconds it loads the button's picture
 * into a UITexture when the item is near, or removes that texture when it is far. Start caches the
 * parent and grandparent components that Update and OnClick use, so the item must sit under a
 * UICenterOnChild parent inside a UIScrollView grandparent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManageScaleFacebookButton : MonoBehaviour {

	private UIScrollView mDrag;
	
	private Transform _myTransform;
	private UICenterOnChild centerOnChild;
	private Transform _myChildTransform;
	/// <summary>
	/// Child scale while the item is near the momentum-adjusted center; NormalScale is used
	/// otherwise and at start.
	/// </summary>
	private static readonly Vector3 BigScale = new Vector3(0.8f,0.8f,1f);
	private static readonly Vector3 NormalScale = new Vector3(0.6f,0.6f,1f);
	
	/// <summary>
	/// Centered object seen on the previous frame; when the current one differs, idleTime restarts
	/// so the picture step waits for the list to settle.
	/// </summary>
	private GameObject centerObject;
	/// <summary>
	/// Seconds the centered object has stayed the same. The picture step sets it to 100, and it
	/// only grows from there, so the step runs once per settle until the centered object changes.
	/// </summary>
	private float idleTime;
	private GameObject _myEggGenButtonReferenceSpriteObject;
	/// <summary>
	/// Looked up once in Awake so the picture coroutine can build materials; it applies nothing
	/// while this is null.
	/// </summary>
	private Shader shader; // Unlit/Transparent Colored
	
	private void Awake(){
		shader = Shader.Find("Unlit/Transparent Colored");
	}
	private void Start(){
		_myTransform = transform;
		// Requires an EggGenButtonReference on this object; its sprite object is what later
		// receives the UITexture.
		_myEggGenButtonReferenceSpriteObject = _myTransform.GetComponent<EggGenButtonReference>().sprite;
		_myChildTransform = _myTransform.GetChild(0);
		
		// These depend on a fixed hierarchy, and Update dereferences both every frame.
		centerOnChild = _myTransform.parent.GetComponent<UICenterOnChild>();
		mDrag = _myTransform.parent.parent.GetComponent<UIScrollView>();
		centerOnChild.Recenter();
		
		// Starts in the normal, lowered pose (y = -20) over 0.1 s; Update then retargets the pose
		// each frame.
		TweenScale.Begin(_myChildTransform.gameObject, 0.1f,NormalScale);	
		Vector3 LocalPosition = _myChildTransform.localPosition;
		LocalPosition.y = -20;
		TweenPosition.Begin(_myChildTransform.gameObject, 0.1f,LocalPosition);
		
		
		
		// Outside scenes whose name contains "Start", and only while the worldwide UI is shown,
		// the label is filled with the friend's name.
		if(!Application.loadedLevelName.Contains("Start")){
			if(FarmReference.Instance.worldwideUI.activeSelf){
				setTextToButton();
			}
		}
		
	}
	
	private void Update(){
		// Calculate the scroll view's center. This is slightly incorrect as it doesn't
		// take rounded corners into consideration, but it will work rather well
		Vector3[] corners = mDrag.panel.worldCorners;
		Vector3 center = corners[2]*0.5f + corners[0]*0.5f;

		// Moves the center against the current momentum so the item enlarges for where the scroll
		// is heading. For example, a momentumAmount of 35 scales currentMomentum by 3.5.
		Vector3 worldMomentumCenter = center - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		// This is a squared distance, so the 0.08 threshold is a radius of about 0.28 world units
		// and the 5 threshold a radius of about 2.24.
		float offset = Vector3.SqrMagnitude(_myTransform.position - worldMomentumCenter);
		// The tweens restart every frame with a target that depends on the current distance, which
		// keeps the child easing toward the matching pose.
		if(offset < 0.08){
			TweenScale.Begin(_myChildTransform.gameObject, 0.1f,BigScale);
			Vector3 LocalPosition = _myChildTransform.localPosition;
			LocalPosition.y = 0;
			TweenPosition.Begin(_myChildTransform.gameObject, 0.1f,LocalPosition);
			
		}else{
			TweenScale.Begin(_myChildTransform.gameObject, 0.1f,NormalScale);
			Vector3 LocalPosition = _myChildTransform.localPosition;
			LocalPosition.y = -20;
			TweenPosition.Begin(_myChildTransform.gameObject, 0.1f,LocalPosition);
			
		}
		
		if(centerObject == centerOnChild.centeredObject){
			if(idleTime >= 2 && idleTime < 100){
				if(offset < 5){
					// Adding the texture only when none exists keeps a second download from
					// starting for the same button.
					if(_myEggGenButtonReferenceSpriteObject.GetComponent<UITexture>() == null){
						_myEggGenButtonReferenceSpriteObject.AddComponent<UITexture>();
						StartCoroutine(SetPictureToButtonTaggableFriend(_myEggGenButtonReferenceSpriteObject.GetComponent<UITexture>(),_myTransform.GetComponent<EggGenButtonReference>().urlPic));
					}
				}else{
					if(_myEggGenButtonReferenceSpriteObject.GetComponent<UITexture>() != null){
						Destroy(_myEggGenButtonReferenceSpriteObject.GetComponent<UITexture>());
					}
				}
				// Moves idleTime past the 2–100 window so this branch doesn't repeat until the
				// centered object changes.
				idleTime = 100;
			}else{
				idleTime += Time.deltaTime;
			}
		}else{
			idleTime = 0;
			centerObject = centerOnChild.centeredObject;
		}
	}

	/// <summary>
	/// Acts only when this item is already centered. Otherwise it shows allScreenWall and centers
	/// on the item, so a first click centers it and a later click opens a panel.
	/// </summary>
	void OnClick () {
		if(centerOnChild.centeredObject == gameObject){
			centerOnChild.CenterOn(_myTransform);
			
			// Panels are picked by which farm UI is active. In a scene whose name contains
			// "Start", only the egg generation panel is handled.
			if(!Application.loadedLevelName.Contains("Start")){
				if(FarmReference.Instance.eggGenUI.activeSelf){
					// Each tray holds 12 eggs. With 2 trays and 24 eggs the limit is reached, so
					// the player is asked to visit the egg tray instead of confirming.
					if(PlayerLocalData.Instance.data.monsterEggs.Count < PlayerLocalData.Instance.data.maximumEggTrays*12){
						AnimateEggGenPanel.Instance.showConfirmPanel();
					}else{
						AnimateEggGenPanel.Instance.showAskVisitEggTray();
					}
				}
				if(FarmReference.Instance.friendUI.activeSelf){
					// A visible invite label selects the invite panel over the confirm panel.
					if(GetComponent<EggGenButtonReference>().inviteLabel.activeSelf){
						AnimateFriendPanel.Instance.showInvitePanel();
					}else{
						AnimateFriendPanel.Instance.showConfirmPanel();	
					}
				}
				if(FarmReference.Instance.worldwideUI.activeSelf){
					AnimateWorldwidePanel.Instance.showConfirmPanel();
				}
			}else{
				if(FarmReference.Instance.eggGenUI.activeSelf){
					if(PlayerLocalData.Instance.data.monsterEggs.Count < PlayerLocalData.Instance.data.maximumEggTrays*12){
						AnimateEggGenPanel.Instance.showConfirmPanel();
					}else{
						AnimateEggGenPanel.Instance.showAskVisitEggTray();
					}
				}
			}
		}else{
			FarmReference.Instance.allScreenWall.SetActive(true);
			centerOnChild.CenterOn(_myTransform);
		}
	}
	
	private IEnumerator SetPictureToButton(UITexture sprite,string friendID){
		WWW loader = new WWW("http://graph.facebook.com/"+ friendID + "/picture");
		yield return loader;
		if(loader.error != null){
			loader.Dispose();
			yield break;
		}
		
		Texture2D texture = loader.texture;
		if(shader != null && sprite != null && texture != null){
			Material material = new Material(shader);
			material.mainTexture = texture;
			sprite.material = material;
			
			loader.Dispose();
			
			sprite.depth = 4;
			sprite.width = 150;
			sprite.height = 150;
		}
		
	}
	
	/// <summary>
	/// Downloads urlPic with WWW and, on success, wraps the texture in a new material built on the
	/// cached shader, then sizes the UITexture to 150×150 at depth 4. On a download error it
	/// disposes the loader and stops, leaving the UITexture without this material.
	/// </summary>
	private IEnumerator SetPictureToButtonTaggableFriend(UITexture sprite,string urlPic){
		WWW loader = new WWW(urlPic);
		yield return loader;
		if(loader.error != null){
			loader.Dispose();
			yield break;
		}
		
		Texture2D texture = loader.texture;
		if(shader != null && sprite != null){
			Material material = new Material(shader);
			material.mainTexture = texture;
			sprite.material = material;
			
			loader.Dispose();
			
			sprite.depth = 4;
			sprite.width = 150;
			sprite.height = 150;
		}
		
	}
	
	
	/// <summary>
	/// Requests only the name field for the button's facebookID; CallBackGetFriends fills the label
	/// when the reply arrives.
	/// </summary>
	private void setTextToButton(){
		FB.API("/"+GetComponent<EggGenButtonReference>().facebookID+"?fields=name", Facebook.HttpMethod.GET, CallBackGetFriends,(Dictionary<string,string>)null);
	}
	
	/// <summary>
	/// On an error the label gets fixed fallback text. On success it reads the "name" key of the
	/// parsed JSON, and it leaves the label unchanged when parsing yields no dictionary.
	/// </summary>
	private void CallBackGetFriends(FBResult result){
	if (!string.IsNullOrEmpty(result.Error))
        {
		   GetComponent<EggGenButtonReference>().label.text = "ไม่มี ชื่อ";
        }
        else
        {
		Dictionary<string,object> DataResult = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string,object>;	
			if(DataResult != null){
				GetComponent<EggGenButtonReference>().label.text = DataResult["name"].ToString();
			}
        }
	}
}
