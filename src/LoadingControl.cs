/*
 * Shows a running monster model on the loading screen each time the object is enabled. OnEnable
 * clears monParent and picks a genus, from the player's books or else a fixed range.
 * SetMonsterPrefab then builds a display-only copy and keeps its CustomAnimation, which is played
 * right away and stopped on disable.
 */
using UnityEngine;

public class LoadingControl : MonoBehaviour {

	public Transform monParent;
	private CustomAnimation monAnim;
	public Material monMat;

	void OnEnable()	{
		// Removes any model left from an earlier enable so only one model is shown.
		for(int i=monParent.childCount-1; i>=0; i--)	{
			Destroy(monParent.GetChild(i).gameObject);
		}
		if(PlayerLocalData.Instance && PlayerLocalData.Instance.data.books.Count > 0)	{
			// Picks a random owned book; an empty book list takes the fallback branch below.
			int rndIndex= UnityEngine.Random.Range(0,PlayerLocalData.Instance.data.books.Count);
			string rndGenus = PlayerLocalData.Instance.data.books[rndIndex].genusID;
			SetMonsterPrefab(rndGenus);
		}
		else	{
			// Without player data or owned books, picks a genus ID from "1001" to "1008" (Range max is
			// exclusive).
			int rndGenus= UnityEngine.Random.Range(1,9);
			string fakeID = "100"+rndGenus;
			SetMonsterPrefab(fakeID);

		}

		ManageLoadingLabel();
	}
	
	void ManageLoadingLabel()	{
		monAnim.Play(ClipName.RunForward);
	}

	void SetMonsterPrefab(string genusString)	{
		MonsterGenus gen = (MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData (true, genusString);
	

		MonsterAttribute attribute = MonsterParameterLocalData.Instance.GetLocalData (true, genusString);

		// Uses the third prefab of the genus; the base scale of 100 is multiplied by the genus's
		// monsterRatio.
		GameObject loadMon = (GameObject)Instantiate (MonsterPrefabsLocalData.Instance.GetLocalData (gen.ToString ()).prefab[2], Vector3.zero, Quaternion.identity) as GameObject;
		loadMon.transform.parent = monParent;
		loadMon.transform.localScale = new Vector3 (100, 100, 100) * attribute.monsterRatio;
		
		// Strips the collider, navigation agent and Monster script. Shadow objects are destroyed,
		// and every other renderer gets monMat.
		Destroy (loadMon.GetComponent<BoxCollider> ());
		Destroy (loadMon.GetComponent<NavMeshAgent> ());
		Destroy (loadMon.GetComponent<Monster> ());
		foreach (Renderer ren in loadMon.transform.GetComponentsInChildren<Renderer>()) {
			if (ren.name.Contains ("shadow_prefab")) {
				Destroy (ren.transform.parent.gameObject);
			} else {
				ren.material = monMat;
			}
		}
		monAnim = loadMon.GetComponent<CustomAnimation> ();
		
		Vector3 monCamAim = Vector3.zero;
		for (int i = 0; i < loadMon.transform.childCount; i++) {
			if (loadMon.transform.GetChild (i).name.Contains ("CamAim")) {
				// Offsets the model by its negated, scaled CamAim child position so that point
				// sits at monParent's origin; with no CamAim child, the model stays at the origin.
				monCamAim = -loadMon.transform.GetChild (i).localPosition * attribute.monsterRatio * 100;
				break;
			}
		}
		loadMon.transform.localPosition = monCamAim;
		loadMon.transform.localEulerAngles = attribute.eulerAngleShow;
		
		NGUITools.SetLayer (loadMon, 8);
	}

	void OnDisable()	{
		monAnim.Stop();
	}
}
