/*
 * Keeps a monster idling, and after a random wait of 1 to 20 seconds cross-fades to Waiting1 or
 * Waiting2 with equal odds, then draws a new wait.
 */
using UnityEngine;

public class PlayRandomAnimMonster : MonoBehaviour {
	private CustomAnimation cAnim;
	private float waitingTime;
	private float countTime;

	void Start () {
		cAnim = GetComponent<CustomAnimation>();
		cAnim.CrossFade(ClipName.Idle);
		waitingTime = Random.Range(1f, 20f);
		countTime = 0;
	}

	void Update () {
		// Returns to Idle whenever CustomAnimation reports that no clip is playing.
		if(cAnim.currentPlayingAnimationName == ClipName.None)
		{
			cAnim.CrossFade(ClipName.Idle);
		}

		if(countTime > waitingTime)
		{
			waitingTime = Random.Range(1f, 20f);
			countTime = 0;

			bool isWaiting1 = true;
			if(Random.value > 0.5f)
				isWaiting1 = false;

			if(isWaiting1)
				cAnim.CrossFade(ClipName.Waiting1);
			else
				cAnim.CrossFade(ClipName.Waiting2);
		}

		countTime += Time.deltaTime;
	}
}
