/*
 * Drives the farm camera: it flies or snaps to a chosen monster, follows it every frame, and turns
 * one- and two-finger touches into orbiting, tap-to-play and pinch zoom. ManualStart must run
 * first, since it caches the transform, creates refAimPoint and launches the endless touch
 * coroutine. SetPosition computes the destination and either tweens there with iTween, whose
 * oncomplete calls CallUpdateRoutine, or snaps there; both routes end by starting UpdatePosition.
 * UpdatePosition keeps _targetPosition current, and the touch loop orbits around that point, while
 * the isCameraMoving flag on the scene's manager blocks touch handling during a flight. Which
 * manager is used depends on whether the loaded scene name contains "Friend", then "Start", and
 * otherwise falls back to FarmManager.
 */
using UnityEngine;
using System.Collections;

public class CameraScript : MonoBehaviour
{
    /// <summary>
    /// Its transform is moved onto the followed monster every frame by UpdatePosition.
    /// </summary>
    public MonsterFocusTrigger focusTrigger;
    /// <summary>
    /// Field of view set by ManualStart and again by every SetPosition call, so any pinch zoom is
    /// undone when a monster is focused.
    /// </summary>
    public float monsterDefaultFov;
    /// <summary>
    /// Lower bound for pinch zooming: spreading the fingers only narrows the view while the current
    /// field of view is above this value.
    /// </summary>
    public float monsterZoominFov;
    /// <summary>
    /// Upper bound for pinch zooming; the bound is checked before each step, so the field of view
    /// can end up one step past it.
    /// </summary>
    public float monsterZoomoutFov;
    /// <summary>
    /// Duration in seconds of the iTween flight to a monster.
    /// </summary>
    public float timeToMoveToTarget = 1f;
    public float speedToMoveToDefaultPosition = 40f;
    /// <summary>
    /// Degrees of orbit per pixel of horizontal drag; with 0.2, a 10-pixel drag turns the camera 2
    /// degrees around the monster.
    /// </summary>
    public float weightRotation = 0.2f;
    /// <summary>
    /// Field-of-view change per second while pinching, scaled by Time.deltaTime each frame.
    /// </summary>
    public float zoomSpeed;
    /// <summary>
    /// Distance kept from monsters whose size ratio exceeds 1; monsters with a ratio of 1 or less
    /// get this divided by their ratio, which places the camera farther back.
    /// </summary>
    public float monsterZoomDistance = 2.5f;
    /// <summary>
    /// Scratch transform used to compute the camera's destination before the camera moves;
    /// SetPosition repositions it on every call.
    /// </summary>
    public Transform refCameraAim;
    /// <summary>
    /// Distance from the monster computed in SetPosition; it stays zero until the first SetPosition
    /// gets past its wait loop.
    /// </summary>
    public float currentZoomOutDistance { get; set; }
    /// <summary>
    /// Empty object created in ManualStart that the tween looks at; it sits on the monster, or at
    /// half the monster's height when the farm UI is open.
    /// </summary>
    public Transform refAimPoint { get; set; }
    /// <summary>
    /// The monster being followed; UpdatePosition stops when it becomes null or is replaced, and
    /// touch input is ignored while it is null.
    /// </summary>
    public Transform targetMonster { get; set; }
    public static bool startZoomIn { get; set; }

    private Ray ray;
    private Transform _myTransform;
    /// <summary>
    /// Last known monster position: UpdatePosition moves the camera by the change in it, and the
    /// touch orbit uses it as the pivot.
    /// </summary>
    private Vector3 _targetPosition;

    /// <summary>
    /// Must run before SetPosition, because that path uses _myTransform and refAimPoint, which are
    /// only assigned here. Touch handling starts here and runs for as long as this component runs
    /// coroutines.
    /// </summary>
    public void ManualStart()
    {
        _myTransform = this.transform;
        Camera.main.fieldOfView = monsterDefaultFov;
        currentZoomOutDistance = 0f;
        StartCoroutine(CheckTouchRespond());
        refAimPoint = new GameObject().transform;
    }

    /// <summary>
    /// Keeps the camera's offset to the monster constant by shifting the camera by the monster's
    /// movement each frame. The target is captured once, so a later SetPosition, which starts its
    /// own follower, makes this one stop.
    /// </summary>
    IEnumerator UpdatePosition()
    {
        Transform currentFocusMonster = targetMonster;
        // Waiting for the end of the frame lets the monster's position for this frame settle
        // before it becomes the baseline.
        yield return new WaitForEndOfFrame();
        _targetPosition = currentFocusMonster.position;
        while (true)
        {
            if (targetMonster == null || currentFocusMonster != targetMonster)
            {
                break;
            }
            focusTrigger.myTransform.position = targetMonster.position;
            // Only x and y are compared, so a move purely along z is not followed until x or y
            // also changes; the full difference, z included, is then applied at once because the
            // baseline was not updated.
            if (_targetPosition.x != targetMonster.position.x || _targetPosition.y != targetMonster.position.y)
            {
                // Example: the monster goes from (0,0,5) to (1,0,5), so the camera moves by
                // (1,0,0) and the baseline becomes (1,0,5).
                Vector3 newPosition = targetMonster.position - _targetPosition;
                _myTransform.position += newPosition;
                _targetPosition = targetMonster.position;
            }

            yield return null;
        }


        // A replaced target simply ends this coroutine; a target that became null is swapped for
        // the scene manager's current target, and following restarts with a fresh baseline.
        if (targetMonster == null)
        {
            if (Application.loadedLevelName.Contains("Friend"))
            {
                targetMonster = FriendFarmManager.Instance.targetMonster.transform;
            }
            else if (Application.loadedLevelName.Contains("Start"))
            {
                targetMonster = FarmStartManager.Instance.targetMonster.transform;
            }
            else
            {
                targetMonster = FarmManager.Instance.targetMonster.transform;
            }
            StartCoroutine(UpdatePosition());
        }
    }

    /// <summary>
    /// Called by iTween by name when the flight started in SetPosition finishes. It resumes the
    /// monster movement that SetPosition stopped, clears the manager's isCameraMoving so touch
    /// input works again, clears the tap flag on the manager's target and starts following.
    /// </summary>
    void CallUpdateRoutine()
    {
        StartCoroutine(targetMonster.parent.GetComponent<MonsterFarmControl>().StartMoving());

        if (Application.loadedLevelName.Contains("Friend"))
        {
            FriendFarmManager.Instance.isCameraMoving = false;
            if (FriendFarmManager.Instance.targetMonster != null)
            {
                FriendFarmManager.Instance.targetMonster.GetComponent<MonsterFarmControl>().isTapPlaying = false;
            }
        }
        else if (Application.loadedLevelName.Contains("Start"))
        {
            FarmStartManager.Instance.isCameraMoving = false;
            if (FarmStartManager.Instance.targetMonster != null)
            {
                FarmStartManager.Instance.targetMonster.GetComponent<MonsterFarmControl>().isTapPlaying = false;
            }
        }
        else
        {
            FarmManager.Instance.isCameraMoving = false;
            if (FarmManager.Instance.targetMonster != null)
            {
                FarmManager.Instance.targetMonster.GetComponent<MonsterFarmControl>().isTapPlaying = false;
            }
        }
        // Following begins only after the camera arrives; during the flight nothing moves the
        // camera with the monster, which is why SetPosition stops it first.
        StartCoroutine(UpdatePosition());
    }
    /// <summary>
    /// Focuses the camera on targetTransform; isTween chooses an eased flight or an instant jump.
    /// The destination is built on refCameraAim: placed on the monster, turned toward the camera at
    /// the monster's height, then pushed forward by the zoom distance, so the camera lands level
    /// with the monster on the side it already viewed it from.
    /// </summary>
    public IEnumerator SetPosition(Transform targetTransform, bool isTween)
    {
        targetMonster = targetTransform;
        refCameraAim.position = targetMonster.position;
        Vector3 tempVec3 = _myTransform.position;
        // Flattening to the monster's y keeps refCameraAim's forward horizontal, so the later
        // Translate does not change the height.
        tempVec3.y = targetMonster.position.y;
        refCameraAim.LookAt(tempVec3);

        // Waits frame by frame until the target and its parent exist, because the size ratio is
        // read through the parent's Monster genus.
        while (true)
        {
            if (targetMonster != null && targetMonster.parent != null)
            {
                float ratioMonster = MonsterParameterLocalData.Instance.GetLocalData(true, (int)targetMonster.parent.GetComponent<Monster>().genus).monsterRatio;
                // Example with monsterZoomDistance 2.5: a ratio of 2 gives 2.5, a ratio of 1 gives
                // 2.5, and a ratio of 0.5 gives 5.
                if (ratioMonster > 1f)
                {
                    currentZoomOutDistance = monsterZoomDistance;
                }
                else
                {
                    currentZoomOutDistance = monsterZoomDistance / ratioMonster;
                }
                break;
            }
            yield return null;
        }

        // Space.Self moves along refCameraAim's own forward, which points from the monster toward
        // the camera.
        refCameraAim.Translate(Vector3.forward * currentZoomOutDistance, Space.Self);
        Camera.main.fieldOfView = monsterDefaultFov;
        // While the manager's isCameraMoving is set, CheckTouchRespond ignores input;
        // CallUpdateRoutine clears it when the tween ends.
        if (isTween)
        {
            if (Application.loadedLevelName.Contains("Friend"))
            {
                FriendFarmManager.Instance.isCameraMoving = true;
            }
            else if (Application.loadedLevelName.Contains("Start"))
            {
                FarmStartManager.Instance.isCameraMoving = true;
            }
            else
            {
                FarmManager.Instance.isCameraMoving = true;
            }
            refAimPoint.position = targetTransform.position;

            // Exact name match, unlike the Contains checks elsewhere, so only the scene named Farm
            // gets this look-point adjustment.
            if (Application.loadedLevelName == "Farm")
            {
                if (
                    FarmManager.Instance.isUIDisplay
                    && !FarmManager.Instance.isShowInfo
                    && !FarmReference.Instance.monsterUI.activeSelf 
                    && !FarmReference.Instance.freezerUI.activeSelf 
                    && !FarmReference.Instance.eggGenUI.activeSelf 
                    && !FarmReference.Instance.eggTrayUI.activeSelf)
                {
                    Vector3 tempPos = refAimPoint.position;
                    // With the farm UI showing and none of the listed panels open, the tween looks
                    // at half the monster's height, e.g. y 4 becomes 2; this only affects the
                    // tween's looktarget.
                    tempPos.y = tempPos.y / 2f;
                    refAimPoint.position = tempPos;
                }
            }

            // Stop the monster's movement while the camera moves to it
            targetTransform.parent.GetComponent<MonsterFarmControl>().StopMoving();
            // Defers the tween until after the next physics step.
            yield return new WaitForFixedUpdate();
            // iTween moves this GameObject to the computed position over timeToMoveToTarget
            // seconds while turning it toward refAimPoint, then calls CallUpdateRoutine by name.
            iTween.MoveTo(gameObject, iTween.Hash("position", refCameraAim.position, "looktarget", refAimPoint, "time", timeToMoveToTarget, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "CallUpdateRoutine"));
        }
        else
        {
            // The instant path leaves the monster moving and never sets isCameraMoving, so
            // following and touch input resume right away; it looks at the monster itself rather
            // than at refAimPoint.
            _myTransform.position = refCameraAim.position;
            _myTransform.LookAt(targetTransform);
            if (Application.loadedLevelName.Contains("Friend"))
            {
                if (FriendFarmManager.Instance.targetMonster != null)
                {
                    FriendFarmManager.Instance.targetMonster.GetComponent<MonsterFarmControl>().isTapPlaying = false;
                }
            }
            else if (Application.loadedLevelName.Contains("Start"))
            {
                if (FarmStartManager.Instance.targetMonster != null)
                {
                    FarmStartManager.Instance.targetMonster.GetComponent<MonsterFarmControl>().isTapPlaying = false;
                }
            }
            else
            {
                if (FarmManager.Instance.targetMonster != null)
                {
                    FarmManager.Instance.targetMonster.GetComponent<MonsterFarmControl>().isTapPlaying = false;
                }
            }
            StartCoroutine(UpdatePosition());
        }
    }

    /// <summary>
    /// Runs for as long as the component runs coroutines, checking touch once per frame. Three
    /// near-identical branches pick the scene manager; input is ignored while the option UI is
    /// open, no target exists, the camera is flying or a monster emotion is playing, and, outside
    /// the Friend scene, also while the manager's isUIDisplay is set.
    /// </summary>
    IEnumerator CheckTouchRespond()
    {
        // Finger positions from the previous pinch frame, compared with the current ones to tell
        // fingers closing from fingers spreading.
        Vector3 tempTouchPosition1 = Vector3.zero, tempTouchPosition2 = Vector3.zero;

        while (true)
        {
            if (Application.loadedLevelName.Contains("Friend"))
            {
                if (CustomTouchHandle.IsTouchScreen)
                {
                    if (!FarmReference.Instance.optionUI.activeSelf)
                    {
                        if (targetMonster != null && !FriendFarmManager.Instance.isCameraMoving && !FriendFarmManager.Instance.isActingEmotionMonster)
                        {
                            if (CustomTouchHandle.TouchCount == 1)
                            {
                                // A gesture runs inside an inner loop that yields each frame, so
                                // the outer conditions are not rechecked until the finger lifts,
                                // the touch is cancelled, or a second finger lands.
                                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began)
                                {
                                    ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                                    bool isCountTime = false;
                                    float countTime = 0f;
                                    RaycastHit hit;
                                    // Only colliders on layer 9 within 1000 units count; the tap
                                    // timer runs only if the touch began on one.
                                    if (Physics.Raycast(ray, out hit, 1000f, 1 << 9))
                                    {
                                        isCountTime = true;
                                    }
                                    while (true)
                                    {
                                        if (isCountTime)
                                        {
                                            countTime += Time.deltaTime;
                                        }

                                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved)
                                        {
                                            Vector2 deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
                                            if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y))
                                            {
                                                // Only mostly horizontal drags orbit, turning around
                                                // the followed monster's last position on the world
                                                // up axis; mostly vertical drags are ignored.
                                                _myTransform.RotateAround(_targetPosition, Vector3.up, deltaPos.x * weightRotation);
                                            }
                                        }

                                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended)
                                        {
                                            ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                                            if (Physics.Raycast(ray, out hit, 1000f, 1 << 9))
                                            {
                                                if (isCountTime)
                                                {
                                                    // A tap counts when it starts and ends on a layer 9
                                                    // collider within 0.2 seconds of summed frame time;
                                                    // longer presses or drags just end the gesture.
                                                    if (countTime < 0.2f)
                                                    {
                                                        FriendFarmManager.Instance.PlayWithCurrentMonster();
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                        // When a second finger lands, the loop exits without
                                        // yielding, so the two-finger check below runs in the same
                                        // frame and a pinch can take over.
                                        if (CustomTouchHandle.TouchCount > 1 || CustomTouchHandle.GetTouch(0).phase == TouchPhase.Canceled)
                                        {
                                            break;
                                        }

                                        yield return null;
                                    }
                                }
                            }

                            // Fingers moving closer widen the field of view up to
                            // monsterZoomoutFov, and spreading them narrows it down to
                            // monsterZoominFov. Each frame changes it by zoomSpeed times
                            // Time.deltaTime, e.g. 30 × 0.02 s = 0.6 degrees, no matter how far
                            // the fingers moved.
                            if (CustomTouchHandle.TouchCount == 2)
                            {
                                tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                                tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;
                                while (CustomTouchHandle.TouchCount == 2)
                                {
                                    // The pinch ends as soon as either finger stops moving; if
                                    // both stay down, the outer loop restarts it with fresh
                                    // reference positions.
                                    if (CustomTouchHandle.GetTouch(0).phase != TouchPhase.Moved || CustomTouchHandle.GetTouch(1).phase != TouchPhase.Moved)
                                    {
                                        break;
                                    }
                                    if (Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) > Vector3.SqrMagnitude(CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position) && Camera.main.fieldOfView < monsterZoomoutFov)
                                    {
                                        Camera.main.fieldOfView += zoomSpeed * Time.deltaTime;
                                    }
                                    if (Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) < Vector3.SqrMagnitude(CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position) && Camera.main.fieldOfView > monsterZoominFov)
                                    {
                                        Camera.main.fieldOfView -= zoomSpeed * Time.deltaTime;
                                    }

                                    // Updating the reference each frame makes the comparison
                                    // frame-to-frame rather than against where the pinch began.
                                    tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                                    tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;

                                    yield return null;
                                }
                            }
                        }
                    }
                }
            }
            else if (Application.loadedLevelName.Contains("Start"))
            {
                if (CustomTouchHandle.IsTouchScreen)
                {
                    if (!FarmReference.Instance.optionUI.activeSelf)
                    {
                        // Unlike the Friend branch, input is also blocked while this manager's
                        // isUIDisplay is set.
                        if (!FarmStartManager.Instance.isUIDisplay)
                        {
                            if (targetMonster != null)
                            {
                                if (!FarmStartManager.Instance.isCameraMoving && !FarmStartManager.Instance.isActingEmotionMonster)
                                {
                                    if (CustomTouchHandle.TouchCount == 1)
                                    {
                                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began)
                                        {
                                            ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                                            bool isCountTime = false;
                                            float countTime = 0f;
                                            RaycastHit hit;
                                            if (Physics.Raycast(ray, out hit, 1000f, 1 << 9))
                                            {
                                                isCountTime = true;
                                            }
                                            while (true)
                                            {
                                                if (isCountTime)
                                                {
                                                    countTime += Time.deltaTime;
                                                }

                                                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved)
                                                {
                                                    Vector2 deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
                                                    if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y))
                                                    {
                                                        _myTransform.RotateAround(_targetPosition, Vector3.up, deltaPos.x * weightRotation);
                                                    }
                                                }

                                                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended)
                                                {
                                                    ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                                                    if (Physics.Raycast(ray, out hit, 1000f, 1 << 9))
                                                    {
                                                        if (isCountTime)
                                                        {
                                                            if (countTime < 0.2f)
                                                            {
                                                                // The Start scene also needs isAllowClickMonster
                                                                // before a quick tap plays with the monster.
                                                                if (FarmStartManager.Instance.isAllowClickMonster)
                                                                {
                                                                    FarmStartManager.Instance.PlayWithCurrentMonster();
                                                                }
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }

                                                if (CustomTouchHandle.TouchCount > 1 || CustomTouchHandle.GetTouch(0).phase == TouchPhase.Canceled)
                                                {
                                                    break;
                                                }

                                                yield return null;
                                            }
                                        }
                                    }

                                    if (CustomTouchHandle.TouchCount == 2)
                                    {
                                        tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                                        tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;
                                        while (CustomTouchHandle.TouchCount == 2)
                                        {
                                            if (CustomTouchHandle.GetTouch(0).phase != TouchPhase.Moved || CustomTouchHandle.GetTouch(1).phase != TouchPhase.Moved)
                                            {
                                                break;
                                            }
                                            if (Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) > Vector3.SqrMagnitude(CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position) && Camera.main.fieldOfView < monsterZoomoutFov)
                                            {
                                                Camera.main.fieldOfView += zoomSpeed * Time.deltaTime;
                                            }
                                            if (Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) < Vector3.SqrMagnitude(CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position) && Camera.main.fieldOfView > monsterZoominFov)
                                            {
                                                Camera.main.fieldOfView -= zoomSpeed * Time.deltaTime;
                                            }

                                            tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                                            tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;

                                            yield return null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Default branch for any scene whose name contains neither Friend nor Start; it
                // applies the Start branch's gesture rules without the isAllowClickMonster gate.
                if (CustomTouchHandle.IsTouchScreen)
                {
                    if (!FarmReference.Instance.optionUI.activeSelf)
                    {
                        if (!FarmManager.Instance.isUIDisplay)
                        {
                            if (targetMonster != null)
                            {
                                if (!FarmManager.Instance.isCameraMoving && !FarmManager.Instance.isActingEmotionMonster)
                                {
                                    if (CustomTouchHandle.TouchCount == 1)
                                    {
                                        if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Began)
                                        {
                                            ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                                            bool isCountTime = false;
                                            float countTime = 0f;
                                            RaycastHit hit;
                                            if (Physics.Raycast(ray, out hit, 1000f, 1 << 9))
                                            {
                                                isCountTime = true;
                                            }
                                            while (true)
                                            {
                                                if (isCountTime)
                                                {
                                                    countTime += Time.deltaTime;
                                                }

                                                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Moved)
                                                {
                                                    Vector2 deltaPos = CustomTouchHandle.GetTouch(0).deltaPosition;
                                                    if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y))
                                                    {
                                                        _myTransform.RotateAround(_targetPosition, Vector3.up, deltaPos.x * weightRotation);
                                                    }
                                                }

                                                if (CustomTouchHandle.GetTouch(0).phase == TouchPhase.Ended)
                                                {
                                                    ray = Camera.main.ScreenPointToRay(CustomTouchHandle.GetTouch(0).position);
                                                    if (Physics.Raycast(ray, out hit, 1000f, 1 << 9))
                                                    {
                                                        if (isCountTime)
                                                        {
                                                            if (countTime < 0.2f)
                                                            {
                                                                FarmManager.Instance.PlayWithCurrentMonster();
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }

                                                if (CustomTouchHandle.TouchCount > 1 || CustomTouchHandle.GetTouch(0).phase == TouchPhase.Canceled)
                                                {
                                                    break;
                                                }

                                                yield return null;
                                            }
                                        }
                                    }

                                    if (CustomTouchHandle.TouchCount == 2)
                                    {
                                        tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                                        tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;
                                        while (CustomTouchHandle.TouchCount == 2)
                                        {
                                            if (CustomTouchHandle.GetTouch(0).phase != TouchPhase.Moved || CustomTouchHandle.GetTouch(1).phase != TouchPhase.Moved)
                                            {
                                                break;
                                            }
                                            if (Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) > Vector3.SqrMagnitude(CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position) && Camera.main.fieldOfView < monsterZoomoutFov)
                                            {
                                                Camera.main.fieldOfView += zoomSpeed * Time.deltaTime;
                                            }
                                            if (Vector3.SqrMagnitude(tempTouchPosition1 - tempTouchPosition2) < Vector3.SqrMagnitude(CustomTouchHandle.GetTouch(0).position - CustomTouchHandle.GetTouch(1).position) && Camera.main.fieldOfView > monsterZoominFov)
                                            {
                                                Camera.main.fieldOfView -= zoomSpeed * Time.deltaTime;
                                            }

                                            tempTouchPosition1 = CustomTouchHandle.GetTouch(0).position;
                                            tempTouchPosition2 = CustomTouchHandle.GetTouch(1).position;

                                            yield return null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // One yield per outer pass limits the idle loop to a single check per frame; the
            // gesture loops yield on their own.
            yield return null;
        }
    }

    
}
