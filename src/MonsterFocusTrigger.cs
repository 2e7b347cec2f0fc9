/*
 * When another farm monster enters this trigger, stops that monster's navigation and cross-fades
 * it to Idle, so it does not walk into the focused target monster. The scene name decides which
 * manager supplies that target: FriendFarmManager in Friend scenes, FarmStartManager in Start
 * scenes, and FarmManager otherwise.
 */
using UnityEngine;
using System.Collections;

public class MonsterFocusTrigger : MonoBehaviour {


    public Transform myTransform{get;private set;}
    public CameraScript cameraScript;

    public float avoidRadius;

	void Start () {
        myTransform = transform;
	}
	
    /// <summary>
    /// Because it returns IEnumerator, Unity runs this as a coroutine, which lets the Idle
    /// cross-fade wait one frame after the path is reset.
    /// </summary>
    IEnumerator OnTriggerEnter (Collider other) 
    {
        if (other == null)
        {
            yield break;
        }
        
        MonsterFarmControl mon = other.GetComponent<MonsterFarmControl>();
        if (Application.loadedLevelName.Contains("Friend"))
        {
            if (mon == null ||  mon.gameObject == FriendFarmManager.Instance.targetMonster.gameObject)
            {
                yield break;
            }
        }
        else if (Application.loadedLevelName.Contains("Start"))
        {
            if (mon == null || mon.gameObject == FarmStartManager.Instance.targetMonster.gameObject)
            {
                yield break;
            }
        }
        else
        {
            if (mon == null || mon.gameObject == FarmManager.Instance.targetMonster.gameObject)
            {
                yield break;
            }
        }
        
        if (cameraScript.targetMonster == null)
        {
            yield break;
        }

        //Stop the monster from navigating so it does not overlap with the target monster.
        if (!mon.navMeshAgent.hasPath || mon.cAnimation.currentPlayingAnimationName == ClipName.WalkSlow || mon.cAnimation.currentPlayingAnimationName == ClipName.Lay)
        {
            // Only monsters with no path, or ones playing WalkSlow or Lay, are stopped.
            mon.navMeshAgent.Stop();
            mon.navMeshAgent.ResetPath();
            mon.isTapPlaying = true;
            yield return null;
            mon.cAnimation.CrossFade(ClipName.Idle);
        }
    }

    /// <summary>
    /// Keeps x and z and drops the height, so (1, 2, 3) becomes (1, 3).
    /// </summary>
    public Vector2 ConvertVector3ToVector2(Vector3 vec3)
    {
        return new Vector2(vec3.x, vec3.z);
    }
}
