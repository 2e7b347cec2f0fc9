/*
 * Sets up the test scene. After one frame it starts the camera, aims it at the first child of
 * monsterInFarm whose name contains "CamAim", and moves the monster onto the "RaycastHitLayer"
 * layer. It then replays the monster's animation whenever it stops.
 */
using UnityEngine;
using System.Collections;

public class TestModelManager : MonoBehaviour 
{	
	public TestModelCamera mainCameraScript;
	public GameObject monsterInFarm;
	
	IEnumerator Start()
	{
		// Multi Touch Enabled
		Input.multiTouchEnabled = true;
		
		yield return null;
		
		// Manual Start For Main Camera
		mainCameraScript.ManualStart();		
		
		// If no child matches, the target stays set, but the camera is neither placed nor made to
		// track.
		mainCameraScript.targetMonster = monsterInFarm.transform;
		
		// Setting Main Camera Last Position
		for(int i=0; i < monsterInFarm.transform.childCount; i ++ )
		{
			if(monsterInFarm.transform.GetChild(i).name.Contains("CamAim"))
			{
				mainCameraScript.SetPosition(monsterInFarm.transform.GetChild(i));
				break;
			}
			
		}
		
		monsterInFarm.layer = LayerMask.NameToLayer("RaycastHitLayer");
				
		while(true)
		{
			if(!monsterInFarm.animation.isPlaying)
			{
				monsterInFarm.animation.Play();
			}
			yield return null;
		}
	}
}
