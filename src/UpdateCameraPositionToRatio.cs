using UnityEngine;

public class UpdateCameraPositionToRatio : MonoBehaviour {

	private Transform cameraTransform;
	public float BaseDistance = 2.5f;
	public float RatioParameter = 1;
	public Transform MonParent;
	
	// Use this for initialization
	void Start () {
		cameraTransform = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Forces z every frame, e.g. 2.5 / 1 gives -2.5, ratio 2 gives -1.25; zero is skipped.
		if(RatioParameter != 0)
		{
			Vector3 cameraPosition = new Vector3(cameraTransform.position.x, cameraTransform.position.y, -BaseDistance/RatioParameter);
			cameraTransform.position = cameraPosition;
		}
		
		// Move the camera in front of the monster's camera aim point
		if(Input.GetKeyUp(KeyCode.A) )
		{
			Vector3 cameraPosition = cameraTransform.position;
			// Only MonParent's first child is searched; z is left unchanged.
			for(int  i=0; i < MonParent.GetChild(0).childCount;i++)
			{
				if(MonParent.GetChild(0).GetChild(i).name.Contains("CamAim"))
				{
					cameraPosition.x = MonParent.GetChild(0).GetChild(i).position.x;
					cameraPosition.y = MonParent.GetChild(0).GetChild(i).position.y;
					break;
				}
			}
			cameraTransform.position = cameraPosition;
		}
	}
}
