/*
 * Drives one farm monster's idle behaviour and its reactions to taps and feeding, choosing what to
 * do from the loaded scene's name. Start caches the NavMeshAgent and CustomAnimation, collects
 * named child anchors, and launches two coroutines. ControlMonster is a per-frame loop that picks
 * random idle, walk, lie-down and waiting actions, and aborts them when it sees a tap, a manager
 * emotion flag or, on the farm, an open UI. CountdownTapMonster ends a tap session and reports it
 * to PlayerLocalData. tapMonster handles a tap: it counts taps in the scene manager, adjusts
 * happiness and a daily-capped friendship through addHappiness and addFriendship, and shows the
 * outcome with PlayMonsterHappyEmotion; isTapPlaying and allowToMove are the flags these paths
 * share with outside callers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterFarmControl : MonoBehaviour {
	
	/// <summary>
	/// Every child transform whose name contains emotion_emit in any letter case. Each emotion
	/// effect is spawned once per entry, so an empty list means no effects appear.
	/// </summary>
	private List<Transform> emoTransform = new List<Transform>();
	
	/// <summary>
	/// Seconds left in the current tap session. tapMonster sets it to 10 on each tap made while
	/// idle, and CountdownTapMonster counts it down in the Farm scene and closes the session once
	/// it is zero or below.
	/// </summary>
	public float countdownTapTime{get;set;}
	
	const float TIMEIDLESCREEN = 5;
	/// <summary>
	/// Only reset to zero when ControlMonster starts.
	/// </summary>
	public float timeIdleScreenCount = 0;
	
	/// <summary>
	/// Last child whose name contains BodyAttack (case-sensitive match). The food and potion icon
	/// effects are parented here, so it must be found before those coroutines run.
	/// </summary>
	Transform bodyAtkTransform;
	/// <summary>
	/// Last child whose name contains CamAim (case-sensitive match); the item use effects are
	/// parented here.
	/// </summary>
	Transform camAimTransform;

    public NavMeshAgent navMeshAgent { get; private set; }
    public CustomAnimation cAnimation { get; set; }

    /// <summary>
    /// Movement gate read by ControlMonster. StopMoving clears it and StartMoving sets it again
    /// after a one second delay; while it is false, a walk is paused with its path kept rather than
    /// cancelled.
    /// </summary>
    public bool allowToMove { get; set; }

    /// <summary>
    /// Top walk speed, and also the squared threshold used by the arrival test in ControlMonster.
    /// </summary>
    const float WALKSPEED = 1.0f;

    /// <summary>
    /// Set by every tapMonster call and cleared by CountdownTapMonster. While it is set,
    /// ControlMonster stops walking and cuts its timed waits short.
    /// </summary>
    public bool isTapPlaying { get; set; }

    void Start()
    {
        countdownTapTime = 0;
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        navMeshAgent.enabled = true;

        cAnimation = gameObject.GetComponent<CustomAnimation>();
        cAnimation.CrossFade(ClipName.Idle);

        // StartCoroutine runs each coroutine up to its first yield at once. ControlMonster yields
        // before it ever reads emoTransform, and CountdownTapMonster never reads it, so the anchor
        // scan below finishes before either coroutine needs it.
        StartCoroutine(ControlMonster());
        StartCoroutine(CountdownTapMonster());

        // GetComponentsInChildren also returns this object's own transform, and a single transform
        // can match more than one of the tests.
        foreach (Transform t in this.GetComponentsInChildren<Transform>())
        {
            if (t.name.ToLower().Contains("emotion_emit")) emoTransform.Add(t);
            if (t.name.Contains("BodyAttack")) bodyAtkTransform = t;
            if (t.name.Contains("CamAim")) camAimTransform = t;
        }
    }

    /// <summary>
    /// Runs for the object's lifetime: every scene branch loops forever, and each outer iteration
    /// yields at least once, so no frame is blocked.
    /// </summary>
    IEnumerator ControlMonster()
    {
        timeIdleScreenCount = 0;

        float waitTime = 0.0f;
        float nowTime = 0.0f;

        allowToMove = true;

        yield return null;

        // Walk speed grows with age: below 1 it is 0.7, below 2 it is 0.85, and otherwise it is
        // WALKSPEED (1.0). For example, age 1 gives 0.85.
        if (GetComponent<Monster>().age < 1)
        {
            navMeshAgent.speed = 0.7f;
        }
        else if (GetComponent<Monster>().age < 2)
        {
            navMeshAgent.speed = 0.85f;
        }
        else
        {
            navMeshAgent.speed = WALKSPEED;
        }

        // Scene choice by name. A name containing Friend is tested first, so it wins even if it
        // also contains Start. A Start scene only idles, and every other scene uses FarmManager
        // and also pauses while its UI is open.
        if (Application.loadedLevelName.Contains("Friend"))
        {
            while (true)
            {
                // Drawn on every iteration but only read when the monster is free and has no path.
                // Below 0.35 it idles (35%), below 0.65 it walks (30%), below 0.70 it lies down
                // (5%), below 0.85 it plays Waiting1 (15%), and otherwise Waiting2 (15%).
                float tempRand = Random.value;

                // A clip name of None is treated as nothing playing, so Idle is started whenever
                // no clip is reported.
                if (cAnimation.currentPlayingAnimationName == ClipName.None) { cAnimation.CrossFade(ClipName.Idle); }

                if (allowToMove == false)
                {
                    while (allowToMove == false) { yield return null; }
                }

                // While a tap reaction or a manager-driven emotion is active, the loop only keeps
                // Idle going and starts no new action.
                if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster)
                {
                    if (cAnimation.currentPlayingAnimationName == ClipName.None) { cAnimation.CrossFade(ClipName.Idle); }
                }
                else
                {
                    // A path that already exists when the iteration begins is walked to its end
                    // before any random action is chosen.
                    if (navMeshAgent.hasPath)
                    {
                        while (navMeshAgent.hasPath)
                        {
                            // A tap or emotion cancels the walk. Stop halts the agent, and
                            // ResetPath clears hasPath, which is the loop's exit condition.
                            if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster)
                            {
                                navMeshAgent.Stop();
                                navMeshAgent.ResetPath();
                                break;
                            }

                            // Pausing keeps the path: the agent is only stopped. Once allowToMove
                            // returns, it waits one more second and then resumes on the same
                            // route.
                            if (allowToMove == false)
                            {
                                navMeshAgent.Stop();
                                cAnimation.CrossFade(ClipName.Idle);

                                while (allowToMove == false) { yield return null; }

                                yield return new WaitForSeconds(1.0f);

                                navMeshAgent.Resume();
                                cAnimation.CrossFade(ClipName.WalkSlow);
                            }

                            yield return null;

                            // Arrival test. Both values are squared, so with WALKSPEED 1 this
                            // means speed below 1 and distance to the destination below 1. For
                            // example, 0.8 units away at speed 0.5 gives 0.64 and 0.25, both under
                            // 1, so the path is cleared and the loop ends.
                            if (navMeshAgent.velocity.sqrMagnitude < (WALKSPEED * 1.0f))
                            {
                                if ((navMeshAgent.destination - gameObject.transform.position).sqrMagnitude < (WALKSPEED * 1.0f))
                                {
                                    navMeshAgent.Stop();
                                    navMeshAgent.ResetPath();
                                }
                            }

                        }

                        // After a walk ends, whether it arrived or was cancelled, the monster
                        // idles for 1.2 seconds and leaves early on a tap or emotion.
                        cAnimation.CrossFade(ClipName.Idle);

                        waitTime = 1.2f;
                        nowTime = 0;
                        while (nowTime < waitTime)
                        {
                            if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster) { break; }

                            nowTime += Time.deltaTime;
                            yield return null;
                        }

                    }
                    else
                    {
                        if (tempRand < 0.35f)
                        {
                            cAnimation.CrossFade(ClipName.Idle);

                            // Timed waits add Time.deltaTime each frame, so they follow scaled
                            // game time, and they end early on a tap or emotion.
                            waitTime = UnityEngine.Random.Range(1.0f, 10.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }

                        }
                        else if (tempRand < 0.65f)
                        {
                            cAnimation.CrossFade(ClipName.WalkSlow);
                            // The target comes from the manager's random spawn-position helper.
                            navMeshAgent.SetDestination(FriendFarmManager.Instance.randomCreateMonsterPosition());
                            // Gives the agent time to compute the path. If hasPath were read right
                            // away it could still be false, and the walk loop would end before it
                            // starts.
                            yield return new WaitForSeconds(0.2f);
                            while (navMeshAgent.hasPath)
                            {
                                if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster)
                                {
                                    navMeshAgent.Stop();
                                    navMeshAgent.ResetPath();
                                    break;
                                }

                                if (allowToMove == false)
                                {
                                    navMeshAgent.Stop();
                                    cAnimation.CrossFade(ClipName.Idle);

                                    while (allowToMove == false) { yield return null; }

                                    // Unlike a path that existed before the iteration began, this
                                    // walk resumes immediately once movement is allowed again,
                                    // with no extra second.
                                    navMeshAgent.Resume();
                                    cAnimation.CrossFade(ClipName.WalkSlow);
                                }

                                yield return null;

                                if (navMeshAgent.velocity.sqrMagnitude < (WALKSPEED * 1.0f))
                                {
                                    if ((navMeshAgent.destination - gameObject.transform.position).sqrMagnitude < (WALKSPEED * 1.0f))
                                    {
                                        navMeshAgent.Stop();
                                        navMeshAgent.ResetPath();
                                    }
                                }
                            }
                            cAnimation.CrossFade(ClipName.Idle);
                            waitTime = 1.2f;
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }
                        }
                        else if (tempRand < 0.70f)
                        {
                            // Lying down plays in three stages: LayStart until the animation
                            // reports None, then looped Lay, then LayEnd until None is reported
                            // again.
                            cAnimation.CrossFade(ClipName.LayStart);
                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }

                            cAnimation.CrossFade(ClipName.Lay);

                            // Sleep effects are kept in a local list so they can be destroyed when
                            // the monster gets up; one is placed at each emotion anchor.
                            List<GameObject> layEmo = new List<GameObject>();
                            for (int i = 0; i < emoTransform.Count; i++)
                            {
                                GameObject layEmoTemp = (GameObject)Instantiate(FarmReference.Instance.emotionSleep);
                                layEmoTemp.transform.position = emoTransform[i].position;
                                layEmo.Add(layEmoTemp);
                            }

                            // Lies for 10 to 100 seconds, cut short by a tap or emotion.
                            waitTime = UnityEngine.Random.Range(10.0f, 100.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }

                            // A tap during Lay has already cross-faded to LayEnd in tapMonster and
                            // set isTapPlaying, which ends the wait above. LayEnd is then
                            // cross-faded again here.
                            cAnimation.CrossFade(ClipName.LayEnd);

                            // Sleep effects are destroyed as soon as LayEnd starts, not when it
                            // finishes.
                            for (int i = 0; i < layEmo.Count; i++) { Destroy(layEmo[i]); }

                            // Holds back the next action until LayEnd is reported done.
                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }
                        }
                        else if (tempRand < 0.85f)
                        {
                            // Waiting1 plays until the animation reports None, and then Idle holds
                            // for 1 to 5 seconds.
                            cAnimation.CrossFade(ClipName.Waiting1);
                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }
                            cAnimation.CrossFade(ClipName.Idle);

                            waitTime = UnityEngine.Random.Range(1.0f, 5.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }
                        }
                        else
                        {
                            // Same sequence as the branch above, using Waiting2.
                            cAnimation.CrossFade(ClipName.Waiting2);
                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }
                            cAnimation.CrossFade(ClipName.Idle);

                            waitTime = UnityEngine.Random.Range(1.0f, 5.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FriendFarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }
                        }
                    }
                }

                // Guarantees the iteration yields even when nothing was started, for instance
                // while a tap reaction is playing.
                yield return null;
            }
        }
        else if (Application.loadedLevelName.Contains("Start"))
        {
            // In a Start scene the monster never walks; it only keeps Idle playing whenever no
            // clip is reported.
            cAnimation.CrossFade(ClipName.Idle);

            while (true)
            {
                if (cAnimation.currentPlayingAnimationName == ClipName.None) { cAnimation.CrossFade(ClipName.Idle); }

                yield return null;
            }
        }
        else
        {
            while (true)
            {
                float tempRand = Random.value;

                if (cAnimation.currentPlayingAnimationName == ClipName.None) { cAnimation.CrossFade(ClipName.Idle); }

                if (allowToMove == false)
                {
                    while (allowToMove == false) { yield return null; }
                }

                if (isTapPlaying || FarmManager.Instance.isActingEmotionMonster)
                {
                    if (cAnimation.currentPlayingAnimationName == ClipName.None) { cAnimation.CrossFade(ClipName.Idle); }
                }
                else
                {
                    // An open farm UI holds the monster in Idle until the UI closes. The same flag
                    // is also checked inside every walk and wait below.
                    if (FarmManager.Instance.isUIDisplay)
                    {
                        cAnimation.CrossFade(ClipName.Idle);
                        while (FarmManager.Instance.isUIDisplay) { yield return null; }
                    }
                    else if (navMeshAgent.hasPath)
                    {
                        while (navMeshAgent.hasPath)
                        {
                            // Farm walks are also cancelled by an open UI, not only by a tap or
                            // emotion.
                            if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster)
                            {
                                navMeshAgent.Stop();
                                navMeshAgent.ResetPath();
                                break;
                            }

                            if (allowToMove == false)
                            {
                                navMeshAgent.Stop();
                                cAnimation.CrossFade(ClipName.Idle);

                                while (allowToMove == false) { yield return null; }

                                // No extra one second delay before resuming here, unlike the
                                // pre-existing path case in the Friend branch.
                                navMeshAgent.Resume();
                                cAnimation.CrossFade(ClipName.WalkSlow);
                            }

                            yield return null;

                            if (navMeshAgent.velocity.sqrMagnitude < (WALKSPEED * 1.0f))
                            {
                                if ((navMeshAgent.destination - gameObject.transform.position).sqrMagnitude < (WALKSPEED * 1.0f))
                                {
                                    navMeshAgent.Stop();
                                    navMeshAgent.ResetPath();
                                }
                            }

                        }

                        cAnimation.CrossFade(ClipName.Idle);

                        waitTime = 1.2f;
                        nowTime = 0;
                        while (nowTime < waitTime)
                        {
                            if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster) { break; }

                            nowTime += Time.deltaTime;
                            yield return null;
                        }

                    }
                    else
                    {
                        if (tempRand < 0.35f)
                        {
                            cAnimation.CrossFade(ClipName.Idle);

                            waitTime = UnityEngine.Random.Range(1.0f, 10.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }

                        }
                        else if (tempRand < 0.65f)
                        {
                            cAnimation.CrossFade(ClipName.WalkSlow);
                            navMeshAgent.SetDestination(FarmManager.Instance.randomCreateMonsterPosition());
                            yield return new WaitForSeconds(0.2f);
                            while (navMeshAgent.hasPath)
                            {
                                if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster)
                                {
                                    navMeshAgent.Stop();
                                    navMeshAgent.ResetPath();
                                    break;
                                }

                                if (allowToMove == false)
                                {
                                    navMeshAgent.Stop();
                                    cAnimation.CrossFade(ClipName.Idle);

                                    while (allowToMove == false) { yield return null; }

                                    navMeshAgent.Resume();
                                    cAnimation.CrossFade(ClipName.WalkSlow);
                                }

                                yield return null;

                                if (navMeshAgent.velocity.sqrMagnitude < (WALKSPEED * 1.0f))
                                {
                                    if ((navMeshAgent.destination - gameObject.transform.position).sqrMagnitude < (WALKSPEED * 1.0f))
                                    {
                                        navMeshAgent.Stop();
                                        navMeshAgent.ResetPath();
                                    }
                                }
                            }
                            cAnimation.CrossFade(ClipName.Idle);
                            waitTime = 1.2f;
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }
                        }
                        else if (tempRand < 0.70f)
                        {
                            cAnimation.CrossFade(ClipName.LayStart);
                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }

                            cAnimation.CrossFade(ClipName.Lay);

                            List<GameObject> layEmo = new List<GameObject>();
                            for (int i = 0; i < emoTransform.Count; i++)
                            {
                                GameObject layEmoTemp = (GameObject)Instantiate(FarmReference.Instance.emotionSleep);
                                layEmoTemp.transform.position = emoTransform[i].position;
                                layEmo.Add(layEmoTemp);
                            }

                            waitTime = UnityEngine.Random.Range(10.0f, 100.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                // Unlike the Friend branch, this wait also ends as soon as the
                                // clip is no longer Lay, for example when tapMonster has switched
                                // it to LayEnd.
                                if (cAnimation.currentPlayingAnimationName != ClipName.Lay) { break; }

                                if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }

                            // LayEnd is only started if it is not already playing, so a LayEnd
                            // begun by tapMonster is not restarted.
                            if (cAnimation.currentPlayingAnimationName != ClipName.LayEnd) { cAnimation.CrossFade(ClipName.LayEnd); }

                            for (int i = 0; i < layEmo.Count; i++) { Destroy(layEmo[i]); }

                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }
                        }
                        else if (tempRand < 0.85f)
                        {
                            cAnimation.CrossFade(ClipName.Waiting1);
                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }
                            cAnimation.CrossFade(ClipName.Idle);

                            waitTime = UnityEngine.Random.Range(1.0f, 5.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }
                        }
                        else
                        {
                            cAnimation.CrossFade(ClipName.Waiting2);
                            while (cAnimation.currentPlayingAnimationName != ClipName.None) { yield return null; }
                            cAnimation.CrossFade(ClipName.Idle);

                            waitTime = UnityEngine.Random.Range(1.0f, 5.0f);
                            nowTime = 0;
                            while (nowTime < waitTime)
                            {
                                if (isTapPlaying || FarmManager.Instance.isUIDisplay || FarmManager.Instance.isActingEmotionMonster) { break; }

                                nowTime += Time.deltaTime;
                                yield return null;
                            }
                        }
                    }
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// Takes effect at ControlMonster's next check; a walk in progress is paused with its path
    /// kept.
    /// </summary>
    public void StopMoving()
    {
        allowToMove = false;
    }

    /// <summary>
    /// Must be run through StartCoroutine; movement is allowed again one second after the call. A
    /// StopMoving made during that second is overwritten when the delay ends.
    /// </summary>
    public IEnumerator StartMoving()
    {
        yield return new WaitForSeconds(1.0f);

        allowToMove = true;
    }

    /// <summary>
    /// Reacts to a tap according to the current clip. While lying down, it wakes the monster. While
    /// idle, it starts or continues a tap session in the Farm or Start scene. While walking, it
    /// halts. isTapPlaying is set in every case, which pauses ControlMonster.
    /// </summary>
    public void tapMonster(int currentIndex)
    {
        if (cAnimation.currentPlayingAnimationName == ClipName.Lay || cAnimation.currentPlayingAnimationName == ClipName.LayStart)
        {
            // The waking message needs isShowViewMonster to be true in the Friend scene, but false
            // in other scenes.
            if (Application.loadedLevelName.Contains("Friend"))
            {
                if (FriendFarmManager.Instance.isShowViewMonster == true) { StartCoroutine(FriendFarmManager.Instance.showFeelingBar(FriendFarmManager.Instance.targetMonster.monsterName + " is waking up.")); }
            }
            else
            {
                if (FarmManager.Instance.isShowViewMonster == false) { StartCoroutine(FarmManager.Instance.showFeelingBar(FarmManager.Instance.targetMonster.monsterName + " is waking up.")); }
            }

            // Cross-fading to LayEnd, together with isTapPlaying, ends ControlMonster's Lay wait,
            // which then removes the sleep effects.
            cAnimation.CrossFade(ClipName.LayEnd);
        }
        else
        {
            if (cAnimation.currentPlayingAnimationName == ClipName.Idle)
            {
                // Every idle tap restarts the ten second session timer in every scene; only Farm
                // and Start then go on to count the tap.
                countdownTapTime = 10.0f;

                // Exact name match here, while the other scene tests use Contains.
                if (Application.loadedLevelName == "Farm")
                {
                    if (PlayerLocalData.Instance.isFinishRPC == true && FarmManager.Instance.isShowViewMonster == false)
                    {
                        // A touch effect is placed under the top UI at the point of the UI
                        // camera's last raycast hit.
                        GameObject t = NGUITools.AddChild(FarmReference.Instance.topUI, FarmReference.Instance.touchEffect);
                        t.transform.position = UICamera.lastHit.point;

                        // Tap session scoring: taps 1 to 9 add 5 happiness, tap 10 adds 20 and
                        // spawns the special effect, and tap 11 onward takes 5 away and shows
                        // annoyance. Arguments are evaluated first, so addHappiness runs before
                        // PlayMonsterHappyEmotion, and the friendship message already includes
                        // this tap's change.
                        if (FarmManager.Instance.hasTapMonster == true)
                        {
                            FarmManager.Instance.tapCount += 1;
                            if (FarmManager.Instance.tapCount < 10)
                            {
                                PlayMonsterHappyEmotion(true, addHappiness(currentIndex, 5), FarmManager.Instance.tapCount);
                            }
                            else if (FarmManager.Instance.tapCount == 10)
                            {
                                PlayMonsterHappyEmotion(true, addHappiness(currentIndex, 20), FarmManager.Instance.tapCount);
                            }
                            else
                            {
                                PlayMonsterHappyEmotion(false, addHappiness(currentIndex, -5), FarmManager.Instance.tapCount);
                            }
                        }
                        else
                        {
                            // The first tap opens a session. The monster index, the
                            // server-adjusted UTC start time and a count of 1 are stored for
                            // CountdownTapMonster to report.
                            FarmManager.Instance.hasTapMonster = true;
                            FarmManager.Instance.tapMonsterIndex = FarmManager.Instance.targetCameraMonster;
                            FarmManager.Instance.startTapTime = System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff);
                            FarmManager.Instance.tapCount = 1;

                            PlayMonsterHappyEmotion(true, addHappiness(currentIndex, 5), FarmManager.Instance.tapCount);
                        }
                    }
                }
                else if (Application.loadedLevelName.Contains("Start"))
                {
                    // The Start scene repeats the Farm scoring against FarmStartManager, gated by
                    // isAllowClickMonster instead of the RPC and view checks.
                    if (FarmStartManager.Instance.isAllowClickMonster == true)
                    {
                        GameObject t = NGUITools.AddChild(FarmReference.Instance.topUI, FarmReference.Instance.touchEffect);
                        t.transform.position = UICamera.lastHit.point;

                        if (FarmStartManager.Instance.hasTapMonster == true)
                        {
                            FarmStartManager.Instance.tapCount += 1;
                            if (FarmStartManager.Instance.tapCount < 10)
                            {
                                PlayMonsterHappyEmotion(true, addHappiness(currentIndex, 5), FarmStartManager.Instance.tapCount);
                            }
                            else if (FarmStartManager.Instance.tapCount == 10)
                            {
                                PlayMonsterHappyEmotion(true, addHappiness(currentIndex, 20), FarmStartManager.Instance.tapCount);
                            }
                            else
                            {
                                PlayMonsterHappyEmotion(false, addHappiness(currentIndex, -5), FarmStartManager.Instance.tapCount);
                            }
                        }
                        else
                        {
                            FarmStartManager.Instance.hasTapMonster = true;
                            FarmStartManager.Instance.tapMonsterIndex = FarmStartManager.Instance.targetCameraMonster;
                            FarmStartManager.Instance.startTapTime = System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff);
                            FarmStartManager.Instance.tapCount = 1;

                            PlayMonsterHappyEmotion(true, addHappiness(currentIndex, 5), FarmStartManager.Instance.tapCount);
                        }
                    }
                }
            }

            // Checked separately from the Idle test above: a tap on a walking monster stops it and
            // clears its path, so ControlMonster's walk loop ends.
            if (cAnimation.currentPlayingAnimationName == ClipName.WalkSlow)
            {
                navMeshAgent.Stop(); navMeshAgent.ResetPath();
            }
        }

        // Set even when nothing else happened, such as a tap during a clip not listed above.
        isTapPlaying = true;
    }

    /// <summary>
    /// Plays tap feedback. When happy: one of three tap sounds at roughly equal odds, an extra
    /// effect on the tenth tap, Waiting1 or Waiting2 at even odds, a message chosen by the target's
    /// friendship, and hearts if friendship rose or music notes if it did not. When not happy: an
    /// annoyed message, a sound and upset effects.
    /// </summary>
    public void PlayMonsterHappyEmotion(bool isHappy, bool isFriendshipIncrease, int countTap)
    {
        if (isHappy)
        {
            float tempRand = UnityEngine.Random.value;
            if (tempRand < 0.33f) { FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.tapMonsterClip01); }
            else if (tempRand < 0.66f) { FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.tapMonsterClip02); }
            else { FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.tapMonsterClip03); }

            if (countTap == 10)
            {
                for (int i = 0; i < emoTransform.Count; i++)
                {
                    GameObject tempEffect = (GameObject)Instantiate(FarmReference.Instance.emotionTapCount10);
                    tempEffect.transform.position = emoTransform[i].position;
                }
            }

            // When this clip ends and reports None, ControlMonster's loop cross-fades back to
            // Idle.
            if (UnityEngine.Random.value < 0.5f) { cAnimation.CrossFade(ClipName.Waiting1); }
            else { cAnimation.CrossFade(ClipName.Waiting2); }

            // Friendship bands are below 250, below 450, below 750, below 1000, and 1000 or more;
            // for example, friendship 600 shows the looks happy message. A scene containing Start
            // reads FarmStartManager, and any other scene reads FarmManager.
            if (Application.loadedLevelName.Contains("Start"))
            {
                if (FarmStartManager.Instance.targetMonster.friendship < 250) { StartCoroutine(FarmStartManager.Instance.showFeelingBar(FarmStartManager.Instance.targetMonster.monsterName + " is pretending to be happy.")); }
                else if (FarmStartManager.Instance.targetMonster.friendship < 450) { StartCoroutine(FarmStartManager.Instance.showFeelingBar(FarmStartManager.Instance.targetMonster.monsterName + " is enjoyed a little.")); }
                else if (FarmStartManager.Instance.targetMonster.friendship < 750) { StartCoroutine(FarmStartManager.Instance.showFeelingBar(FarmStartManager.Instance.targetMonster.monsterName + " looks happy.")); }
                else if (FarmStartManager.Instance.targetMonster.friendship < 1000) { StartCoroutine(FarmStartManager.Instance.showFeelingBar(FarmStartManager.Instance.targetMonster.monsterName + " looks very happy.")); }
                else { StartCoroutine(FarmStartManager.Instance.showFeelingBar(FarmStartManager.Instance.targetMonster.monsterName + " loves you.")); }
            }
            else
            {
                if (FarmManager.Instance.targetMonster.friendship < 250) { StartCoroutine(FarmManager.Instance.showFeelingBar(FarmManager.Instance.targetMonster.monsterName + " is pretending to be happy.")); }
                else if (FarmManager.Instance.targetMonster.friendship < 450) { StartCoroutine(FarmManager.Instance.showFeelingBar(FarmManager.Instance.targetMonster.monsterName + " is enjoyed a little.")); }
                else if (FarmManager.Instance.targetMonster.friendship < 750) { StartCoroutine(FarmManager.Instance.showFeelingBar(FarmManager.Instance.targetMonster.monsterName + " looks happy.")); }
                else if (FarmManager.Instance.targetMonster.friendship < 1000) { StartCoroutine(FarmManager.Instance.showFeelingBar(FarmManager.Instance.targetMonster.monsterName + " looks very happy.")); }
                else { StartCoroutine(FarmManager.Instance.showFeelingBar(FarmManager.Instance.targetMonster.monsterName + " loves you.")); }
            }

            // addFriendship returns false once today's friendship cap is reached, so capped taps
            // show music notes instead of hearts.
            if (isFriendshipIncrease)
            {
                for (int i = 0; i < emoTransform.Count; i++)
                {
                    GameObject tempEffect = (GameObject)Instantiate(FarmReference.Instance.emotionHeart);
                    tempEffect.transform.position = emoTransform[i].position;
                }
            }
            else
            {
                for (int i = 0; i < emoTransform.Count; i++)
                {
                    GameObject tempEffect = (GameObject)Instantiate(FarmReference.Instance.emotionMusic);
                    tempEffect.transform.position = emoTransform[i].position;
                }
            }

        }
        else
        {
            // The annoyed path ignores isFriendshipIncrease and countTap.
            if (Application.loadedLevelName.Contains("Start")) { StartCoroutine(FarmStartManager.Instance.showFeelingBar(FarmStartManager.Instance.targetMonster.monsterName + " is annoyed.")); }
            else { StartCoroutine(FarmManager.Instance.showFeelingBar(FarmManager.Instance.targetMonster.monsterName + " is annoyed.")); }

            FarmReference.Instance.sfxAudioSource.PlayOneShot(FarmReference.Instance.annoyClip);

            for (int i = 0; i < emoTransform.Count; i++)
            {
                GameObject tempEffect = (GameObject)Instantiate(FarmReference.Instance.emotionUpset);
                tempEffect.transform.position = emoTransform[i].position;
            }
        }
    }

    /// <summary>
    /// Adds value to the target monster's happiness, clamped to 0 to 1000, in Farm (showing a
    /// +value label for positive amounts) or Start scenes; other scenes leave happiness unchanged.
    /// Friendship then changes by value / 5 truncated toward zero: 5 gives 1, 20 gives 4 and -5
    /// gives -1. The return value is addFriendship's result.
    /// </summary>
    bool addHappiness(int currentIndex, int value)
    {
        if (Application.loadedLevelName == "Farm")
        {
            FarmManager.Instance.targetMonster.happiness = Mathf.Clamp(FarmManager.Instance.targetMonster.happiness + value, 0, 1000);

            if (value > 0)
            {
                // The label is added under the happiness label at local zero and shows the amount
                // formatted with group separators and no decimals.
                GameObject itemButton = NGUITools.AddChild(FarmReference.Instance.happinessLabel.gameObject, FarmReference.Instance.addValueLabel);
                itemButton.transform.localPosition = new Vector3(0, 0, 0);
                ItemButtonReference buttonRef = itemButton.GetComponent<ItemButtonReference>();
                buttonRef.itemAmountLabel.text = string.Format("{0:n0}", value);
            }
        }
        else if (Application.loadedLevelName.Contains("Start"))
        {
            FarmStartManager.Instance.targetMonster.happiness = Mathf.Clamp(FarmStartManager.Instance.targetMonster.happiness + value, 0, 1000);
        }

        return addFriendship(currentIndex, (int)(value / 5.0f));
    }

    /// <summary>
    /// Same pattern for stamina, clamped to 0 to 1000, with its label under the stamina label. It
    /// returns true in Farm and Start scenes, and false with nothing changed anywhere else.
    /// </summary>
    bool addStamina(int currentIndex, int value)
    {
        if (Application.loadedLevelName == "Farm")
        {
            FarmManager.Instance.targetMonster.stamina = Mathf.Clamp(FarmManager.Instance.targetMonster.stamina + value, 0, 1000);

            if (value > 0)
            {
                GameObject itemButton = NGUITools.AddChild(FarmReference.Instance.staminaLabel.gameObject, FarmReference.Instance.addValueLabel);
                itemButton.transform.localPosition = new Vector3(0, 0, 0);
                ItemButtonReference buttonRef = itemButton.GetComponent<ItemButtonReference>();
                buttonRef.itemAmountLabel.text = string.Format("{0:n0}", value);
            }

			return (true);
        }
        else if (Application.loadedLevelName.Contains("Start"))
        {
            FarmStartManager.Instance.targetMonster.stamina = Mathf.Clamp(FarmStartManager.Instance.targetMonster.stamina + value, 0, 1000);

            return (true);
        }

        return (false);
    }

    /// <summary>
    /// Applies a friendship change under a daily cap of 200. The daily counter belongs to the saved
    /// monster at currentIndex, while the friendship value itself is written to the scene manager's
    /// targetMonster.
    /// </summary>
    bool addFriendship(int currentIndex, int value)
    {
        // When the server-adjusted date differs from the monster's last interaction date, the
        // daily counter is reset. This method reads that date but does not write it.
        if (System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff).Date != PlayerLocalData.Instance.data.monster[currentIndex].lastTimeInteractWithMonster.Date)
        {
            PlayerLocalData.Instance.data.monster[currentIndex].friendshipAddToday = 0;
        }

        // Once the counter reaches 200, nothing changes and false is returned. Otherwise the
        // amount is trimmed to fit: at 198 today, a +4 becomes +2 and the counter ends at 200.
        // Negative amounts pass through untrimmed, lower the counter as well, and still return
        // true.
        if (PlayerLocalData.Instance.data.monster[currentIndex].friendshipAddToday < 200)
        {
            if (PlayerLocalData.Instance.data.monster[currentIndex].friendshipAddToday + value > 200) { value = 200 - PlayerLocalData.Instance.data.monster[currentIndex].friendshipAddToday; }

            PlayerLocalData.Instance.data.monster[currentIndex].friendshipAddToday += value;

            // Friendship is clamped to 0 to 1000 in Farm or Start scenes; in other scenes only the
            // daily counter changes.
            if (Application.loadedLevelName == "Farm")
            {
                FarmManager.Instance.targetMonster.friendship = Mathf.Clamp(FarmManager.Instance.targetMonster.friendship + value, 0, 1000);
            }
            else if (Application.loadedLevelName.Contains("Start"))
            {
                FarmStartManager.Instance.targetMonster.friendship = Mathf.Clamp(FarmStartManager.Instance.targetMonster.friendship + value, 0, 1000);
            }

            return (true);
        }

        return (false);
    }

    /// <summary>
    /// Shows the item icon near the body and the item's first use effect at CamAim, then an emotion
    /// chosen by isLikeFood: above 0 gives hearts, 0 gives music notes, and below 0 gives upset.
    /// Run it with StartCoroutine; after half a second the icon fades to transparent over one
    /// second.
    /// </summary>
    public IEnumerator PlayMonsterEatFoodEmotion(ItemData itemData, int isLikeFood)
    {
        GameObject eatingEff = (GameObject)Instantiate(FarmReference.Instance.eatingFood);
        // Assigning parent keeps the world position, so the local offset is applied after
        // parenting. The extra upward unit is added in world space, so it stays vertical whatever
        // the body's rotation.
        eatingEff.transform.parent = bodyAtkTransform;
        eatingEff.transform.localPosition = new Vector3(0, 0, 0.5f);
        eatingEff.transform.position += new Vector3(0, 1, 0);

        // The eating prefab must contain a UISprite, which is set to the item's icon and resized
        // to its native pixel size.
        UISprite sprite = eatingEff.GetComponentInChildren<UISprite>();
        sprite.atlas = itemData.iconAtlas;
        sprite.spriteName = itemData.spriteName;
        sprite.MakePixelPerfect();

        // Only the first entry of effectWhenUse is used, and an empty list spawns nothing.
        if (itemData.effectWhenUse.Count > 0)
        {
            GameObject eatingEffAtMon = (GameObject)Instantiate(itemData.effectWhenUse[0]);
            eatingEffAtMon.transform.parent = camAimTransform;
            eatingEffAtMon.transform.localPosition = Vector3.zero;
        }

        if (isLikeFood > 0)
        {
            for (int i = 0; i < emoTransform.Count; i++)
            {
                GameObject tempEffect = (GameObject)Instantiate(FarmReference.Instance.emotionHeart);
                tempEffect.transform.position = emoTransform[i].position;
            }
        }
        else if (isLikeFood == 0)
        {
            for (int i = 0; i < emoTransform.Count; i++)
            {
                GameObject tempEffect = (GameObject)Instantiate(FarmReference.Instance.emotionMusic);
                tempEffect.transform.position = emoTransform[i].position;
            }
        }
        else
        {
            for (int i = 0; i < emoTransform.Count; i++)
            {
                GameObject tempEffect = (GameObject)Instantiate(FarmReference.Instance.emotionUpset);
                tempEffect.transform.position = emoTransform[i].position;
            }
        }

        yield return new WaitForSeconds(0.5f);
        // Fades the icon's colour to white with zero alpha over one second.
        TweenColor.Begin(sprite.gameObject, 1.0f, new Color(1, 1, 1, 0));
    }

    /// <summary>
    /// Same icon display as the food coroutine but with no emotion; the use effect depends on the
    /// item's kind.
    /// </summary>
    public IEnumerator PlayMonsterEatPotionEmotion(ItemData itemData)
    {
        GameObject eatingEff = (GameObject)Instantiate(FarmReference.Instance.eatingPotion);
        eatingEff.transform.parent = bodyAtkTransform;
        eatingEff.transform.localPosition = new Vector3(0, 0, 0.5f);
        eatingEff.transform.position += new Vector3(0, 1, 0);

        UISprite sprite = eatingEff.GetComponentInChildren<UISprite>();
        sprite.atlas = itemData.iconAtlas;
        sprite.spriteName = itemData.spriteName;
        sprite.MakePixelPerfect();

        if (itemData.effectWhenUse.Count > 0)
        {
            // Gender-change items pick effect 1 when sex is true and effect 0 otherwise, so such
            // items need two entries.
            if (itemData.isChangeGender)
            {
                if (GetComponent<Monster>().sex == true)
                {
                    GameObject eatingEffAtMon = (GameObject)Instantiate(itemData.effectWhenUse[1]);
                    eatingEffAtMon.transform.parent = camAimTransform;
                    eatingEffAtMon.transform.localPosition = Vector3.zero;
                }
                else
                {
                    GameObject eatingEffAtMon = (GameObject)Instantiate(itemData.effectWhenUse[0]);
                    eatingEffAtMon.transform.parent = camAimTransform;
                    eatingEffAtMon.transform.localPosition = Vector3.zero;
                }
            }
            else if (itemData.isChangeAge)
            {
                // Age-change effects are placed under the top UI as an overlay instead of
                // following the monster.
                GameObject eatingEffAtMon = (GameObject)NGUITools.AddChild(FarmReference.Instance.topUI, itemData.effectWhenUse[0]);
                eatingEffAtMon.transform.localPosition = Vector3.zero;
            }
            else
            {
                GameObject eatingEffAtMon = (GameObject)Instantiate(itemData.effectWhenUse[0]);
                eatingEffAtMon.transform.parent = camAimTransform;
                eatingEffAtMon.transform.localPosition = Vector3.zero;
            }
        }

        yield return new WaitForSeconds(0.5f);
        TweenColor.Begin(sprite.gameObject, 1.0f, new Color(1, 1, 1, 0));
    }

    /// <summary>
    /// Closes tap sessions and reports each one through PlayerLocalData.PlayWithMonster with the
    /// monster index, the session length in seconds and the tap count. Each loop yields null and
    /// then waits for end of frame, so the body runs once per frame, near its end. In a scene that
    /// is neither Farm nor contains Start, it returns right after clearing isTapPlaying.
    /// </summary>
    IEnumerator CountdownTapMonster()
    {
        isTapPlaying = false;

        if (Application.loadedLevelName == "Farm")
        {
            while (true)
            {
                // Counts down by scaled frame time. A tap sets 10, so at 60 frames per second the
                // session closes about 600 frames later, unless another idle tap resets it.
                if (countdownTapTime > 0) { countdownTapTime -= Time.deltaTime; }

                if (countdownTapTime <= 0)
                {
                    if (FarmManager.Instance.hasTapMonster == true)
                    {
                        // Every monster runs this loop, but only the manager's current target
                        // closes the shared session, so other monsters' countdowns leave it alone.
                        if (FarmManager.Instance.targetMonster.gameObject == gameObject)
                        {
                            FarmManager.Instance.hasTapMonster = false;

                            isTapPlaying = false;

                            // The duration uses the same server-adjusted UTC clock as
                            // startTapTime; for example, a session started 14.5 seconds ago
                            // reports 14.5.
                            float timeFromStartTap = (float)(System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - FarmManager.Instance.startTapTime).TotalSeconds;
                            PlayerLocalData.Instance.PlayWithMonster(FarmManager.Instance.tapMonsterIndex, timeFromStartTap, FarmManager.Instance.tapCount);
                        }
                    }

                    // A monster that is not the target still drops its own tap flag once its
                    // countdown is done.
                    if (isTapPlaying == true) { isTapPlaying = false; }
                }

                yield return null;
                yield return new WaitForEndOfFrame();
            }
        }
        else if (Application.loadedLevelName.Contains("Start"))
        {
            while (true)
            {
                // Start scenes use no countdown. The first session seen is reported at the next
                // end-of-frame check, and the loop then breaks, so later sessions are not reported
                // by this coroutine.
                if (FarmStartManager.Instance.hasTapMonster == true)
                {
                    FarmStartManager.Instance.hasTapMonster = false;

                    isTapPlaying = false;

                    float timeFromStartTap = (float)(System.DateTime.UtcNow.AddSeconds(PlayerLocalData.Instance.serverDateTimeDiff) - FarmStartManager.Instance.startTapTime).TotalSeconds;
                    PlayerLocalData.Instance.PlayWithMonster(FarmStartManager.Instance.tapMonsterIndex, timeFromStartTap, FarmStartManager.Instance.tapCount);

                    break;
                }

                yield return null;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
