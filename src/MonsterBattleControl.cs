/*
 * Drives one monster's battle presentation as a chain of Unity coroutines. Start removes
 * navigation and collision, waits for BattleManager to report that the battle has started, plays
 * the ready clip and then hands over to a loop that runs once per frame. Other code sets the
 * public flags through SetMoving, SetAttack and SetDamage, and the loop turns them into running,
 * attack or hurt sequences, disabling input through BattleManager while each one plays. The attack
 * sequence spends the attacker's points and dashes toward the opponent. The hurt sequence scales
 * the incoming damage by skill tier, applies it to hp, pops a floating label and can end in a
 * slowed-down faint, while effects are spawned at child transforms whose names contain
 * "BodyAttack" or "CamAim".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Expects Monster and CustomAnimation components on the same GameObject; Start reads both and the
/// sequences below use them directly, and both fighters are found through BattleManager's obj1 and
/// obj2.
/// </summary>
public class MonsterBattleControl : MonoBehaviour {
    /// <summary>
    /// Cached transform; every position change in this class goes through Translate on it, so moves
    /// are in local space and follow the monster's facing.
    /// </summary>
    private Transform _myTransform;

    /// <summary>
    /// Source of skillSet, hp, mpPhysic and mpMagic, which the attack and hurt sequences read and
    /// modify.
    /// </summary>
    private Monster _monsterStatus;
    private CustomAnimation cAnimation;
    /// <summary>
    /// While true, ControlMonster skips its whole frame logic, so flags set in the meantime wait
    /// until the custom clip ends or SetEndCustomAnimate is called.
    /// </summary>
    private bool _isCustomAnimate;

    /// <summary>
    /// When true, forward running stops translating but the run clip keeps playing; Start clears it
    /// and nothing in this class sets it, so other code must report the forward blocker.
    /// </summary>
    public bool isTriggerColliderForward {
        get;
        set;
    }

    /// <summary>
    /// Blocks backward running and the knockback slides in both hurt branches; the faint slide
    /// started through TranslateMonsterInBattle does not check it.
    /// </summary>
    public bool isTriggerColliderBack { 
        get;
        set;
    }

    /// <summary>
    /// Read by ControlMonster every frame; set together with the direction through SetMoving.
    /// </summary>
    public bool isMoving {
        get;
        set;
    }

    /// <summary>
    /// Chooses between the RunForward and RunBackward branches whenever isMoving is true.
    /// </summary>
    public bool isMoveForward {
        get;
        set;
    }

    /// <summary>
    /// Raised by either SetAttack overload and lowered at the end of AnimateMonsterAttack, or by
    /// the simultaneous-action branch of ControlMonster.
    /// </summary>
    public bool isAttacking {
        get;
        set;
    }

    /// <summary>
    /// Raised by either SetDamage overload and lowered only at the end of AnimateMonsterBeingDamage
    /// or by the simultaneous-action branch.
    /// </summary>
    public bool isBeingDamage {
        get;
        set;
    }

    /// <summary>
    /// Running speed in units per second; each frame moves speed times Time.deltaTime, so a value
    /// of 5 covers 5 units per second of scaled time.
    /// </summary>
    public float speed;
    /// <summary>
    /// Dash speed recomputed for every attack from the current distance between the fighters.
    /// </summary>
    private float atkSpeed;
    /// <summary>
    /// Knockback speed, recomputed in each hurt branch from its own distance and timing.
    /// </summary>
    private float damageSpeed;

    /// <summary>
    /// Index into a skillSet: into this monster's own set for attacks, and into the opponent's set
    /// for incoming damage, because AnimateMonsterBeingDamage reads the opponent's skillSet with
    /// it.
    /// </summary>
    private int _attackSkillSlot;

    /// <summary>
    /// Raw damage given to SetDamage; AnimateMonsterBeingDamage scales it in place before applying
    /// it, then resets it to 0.
    /// </summary>
    private int _damageValue;
    private bool _isHit;
    private bool _isDamagePhysical;
    private bool _isCritical;
    /// <summary>
    /// Halves the damage, swaps the hurt clip for Block, suppresses melee hit effects and triggers
    /// PlayBlockEffect.
    /// </summary>
    private bool _isBlock;

    // Use this for initialization
    void Start () {
        // Cache before anything else so the coroutines started below can use it.
        _myTransform = transform;
        // Clear all action flags so the control loop starts in the idle stance.
        isTriggerColliderForward = false;
        isTriggerColliderBack = false;
        isAttacking = false;
        isBeingDamage = false;
        _monsterStatus = gameObject.GetComponent<Monster>();
        cAnimation = GetComponent<CustomAnimation>();

        // Destroy is deferred to the end of the frame; from then on the monster is moved only by
        // the Translate calls in this class.
        Destroy(GetComponent<NavMeshAgent>());
        Destroy(GetComponent<Collider>());
        // Idle plays while StartBattleMonsterControl polls for the battle to begin.
        cAnimation.CrossFade(ClipName.Idle);

        // Starts the only chain that leads to ControlMonster; nothing else here starts that loop.
        StartCoroutine(StartBattleMonsterControl());
    }

    /// <summary>
    /// Must be run with StartCoroutine by the caller; the flag is raised before the one-frame wait,
    /// so ControlMonster stops issuing CrossFade calls before the custom clip starts.
    /// </summary>
    public IEnumerator SetCustomAnimate(ClipName customClipName) {
        _isCustomAnimate = true;
        yield return null;
        cAnimation.CrossFade(customClipName);

        // Ends when the clip reports None, which this class treats as finished, or when
        // SetEndCustomAnimate has cleared the flag.
        while (true) {
            if (cAnimation.currentPlayingAnimationName == ClipName.None || !_isCustomAnimate) {
                break;
            }
            yield return null;
        }
        // Clearing the flag hands the next frame back to ControlMonster, which immediately
        // cross-fades to whatever state the flags describe.
        _isCustomAnimate = false;
    }

    /// <summary>
    /// Stops the wait in SetCustomAnimate early; it does not stop the clip itself, the next
    /// ControlMonster pass replaces it.
    /// </summary>
    public void SetEndCustomAnimate() {
        _isCustomAnimate = false;
    }

    /// <summary>
    /// Three stages in order: wait for the battle, play Ready to its end, switch to BattleStance,
    /// then start the endless control loop.
    /// </summary>
    private IEnumerator StartBattleMonsterControl() {
        // Wait until battle started.
        while (true) {
            // Polled once per frame; the monster stays in Idle until the flag turns true.
            if (BattleManager.Instance.isStartBattle) {
                break;
            }
            yield return null;
        }

        cAnimation.CrossFade(ClipName.Ready);

        while (true) {
            // A None name marks the end of a non-looping clip, so this waits for Ready to finish
            // before taking control.
            if (cAnimation.currentPlayingAnimationName == ClipName.None) {
                break;
            }
            yield return null;
        }

        cAnimation.CrossFade(ClipName.BattleStance);

        // Fire-and-forget: ControlMonster never ends, so this coroutine finishes right after
        // starting it.
        StartCoroutine(ControlMonster());
    }

    /// <summary>
    /// One pass per frame. The branches are tested in order, so when a damage flag is raised while
    /// an attack coroutine runs, AnimateMonsterAttack clears isAttacking and the hurt-only branch
    /// plays the damage in the same pass.
    /// </summary>
    private IEnumerator ControlMonster() {
        while (true) {
            // A custom clip owns the animator; nothing is moved or animated by this loop until it
            // ends.
            if (_isCustomAnimate) {
                yield return null;
                continue;
            }
            // With no action pending the stance clip is requested again every frame.
            if (!isMoving && !isAttacking && !isBeingDamage) {
                cAnimation.CrossFade(ClipName.BattleStance);
            }

            // Both direction checks read isMoveForward, so exactly one of them runs; the matching
            // trigger flag stops the translation but not the run clip.
            if (isMoving) {
                if (isMoveForward) {
                    cAnimation.CrossFade(ClipName.RunForward);
                    if (!isTriggerColliderForward) {
                        _myTransform.Translate(Vector3.forward * speed * Time.deltaTime);
                    }
                }
                if (!isMoveForward) {
                    cAnimation.CrossFade(ClipName.RunBackward);
                    if (!isTriggerColliderBack) {
                        _myTransform.Translate(Vector3.back * speed * Time.deltaTime);
                    }
                }
            }

            // yield return StartCoroutine suspends the loop until the attack sequence finishes, so
            // input stays disabled for its whole length.
            if (isAttacking && !isBeingDamage) {
                BattleManager.Instance.isAtkPhase = true;
                BattleManager.Instance.SetNoInput(true);
                yield return StartCoroutine(AnimateMonsterAttack());
                BattleManager.Instance.SetNoInput(false);
            }
            
            // The attack phase belongs to the attacker (SetAttack starts it, AnimateMonsterAttack ends
            // it): a hurt sequence that starts late, after an arrival animation, must not reopen it.
            if (isBeingDamage && !isAttacking) {
                // The hurt sequence clears isBeingDamage itself; if it ends in a faint it never
                // returns, and input stays disabled from here on.
                BattleManager.Instance.SetNoInput(true);
                yield return StartCoroutine(AnimateMonsterBeingDamage());
                BattleManager.Instance.SetNoInput(false);
            }

            // Both actions pending in the same frame: only one of the two sequences plays and the
            // other is dropped.
            if (isAttacking && isBeingDamage) {
                BattleManager.Instance.isAtkPhase = true;
                BattleManager.Instance.SetNoInput(true);

                if (PlayerLocalData.Instance.battleMode == 2) {
                    // Multiplayer.
                    if (gameObject == BattleManager.Instance.obj1) {
                        // Both fighters on one client compare the same two values and take
                        // opposite roles; for example self 7 and other 3 make obj1 attack and the
                        // other monster play hurt, and equal values run neither sequence.
                        if (BattleManager.Instance.randValueMultiplayerSelf > BattleManager.Instance.randValueMultiplayerOther) {
                            yield return StartCoroutine(AnimateMonsterAttack());
                        } else if (BattleManager.Instance.randValueMultiplayerSelf < BattleManager.Instance.randValueMultiplayerOther) {
                            yield return StartCoroutine(AnimateMonsterBeingDamage());
                        }
                    } else {
                        if (BattleManager.Instance.randValueMultiplayerSelf > BattleManager.Instance.randValueMultiplayerOther) {
                            yield return StartCoroutine(AnimateMonsterBeingDamage());
                        } else if (BattleManager.Instance.randValueMultiplayerSelf < BattleManager.Instance.randValueMultiplayerOther) {
                            yield return StartCoroutine(AnimateMonsterAttack());
                        }
                    }
                } else {
                    // Single player.
                    if (gameObject == BattleManager.Instance.obj1) {
                        // In single player obj1 always plays the attack and the other monster
                        // always plays the hurt sequence.
                        yield return StartCoroutine(AnimateMonsterAttack());
                    } else {
                        yield return StartCoroutine(AnimateMonsterBeingDamage());
                    }
                }

                // Both flags are cleared so the sequence that did not play is not run on the next
                // frame.
                isAttacking = false;
                isBeingDamage = false;
                Debug.Log("Attack same time");
                BattleManager.Instance.SetNoInput(false);
            }
            // Yield once per pass so the loop runs at most once per frame.
            yield return null;
        }
    }
    
    /// <summary>
    /// Shows one floating label over the UI: the miss prefab whenever isHit is false, otherwise
    /// critical before block before normal. It grows from 0.1 to full scale in 0.2 s, holds until
    /// 0.5 s after spawn, then fades all its labels and sprites over 0.2 s.
    /// </summary>
    private IEnumerator PopupDamageLabel(string text, bool isCri, bool isLeft, bool isHit, bool isBlock) {
        GameObject damageLabel;
        if (isHit) {
            if (isCri) {
                damageLabel = (GameObject) Instantiate(BattleManager.Instance.damageLabelCriticalPrefab);
            } else if (isBlock) {
                damageLabel = (GameObject) Instantiate(BattleManager.Instance.damageLabelBlockPrefab);
            } else {
                damageLabel = (GameObject) Instantiate(BattleManager.Instance.damageLabelPrefab);
            }
        } else {
            damageLabel = (GameObject) Instantiate(BattleManager.Instance.damageLabelMissPrefab);
        }
        
        // Setting the parent first makes the local scale and position below relative to the label
        // container.
        damageLabel.transform.parent = BattleManager.Instance.damageLabelParent.transform;
        damageLabel.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        // Labels sit at x 220 on the right; callers pass isLeft for obj1, which mirrors the label
        // to x -220.
        Vector3 tempPosition = new Vector3(220f, 200f, 0f);

        // Check if is left.
        if (isLeft) {
            tempPosition.x = -220;
        }
        damageLabel.transform.localPosition = tempPosition;

        // Set text.
        if (isHit) {
            // Only child labels whose name contains "value" receive the text; a miss label keeps
            // the prefab's own text.
            UILabel[] uiLabels = damageLabel.transform.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in uiLabels) {
                if (label.name.Contains("value")) {
                    label.text = text;
                }
            }
        }

        TweenScale.Begin(damageLabel, 0.2f, Vector3.one);
        yield return new WaitForSeconds(0.5f);
        // Collected after the hold so every child fades together; the tween target is white with
        // zero alpha, so tint also shifts to white while fading.
        UILabel[] allUiLabels = damageLabel.GetComponentsInChildren<UILabel>();
        UISprite[] allUiSprites = damageLabel.GetComponentsInChildren<UISprite>();
        foreach (UILabel uiLabelChild in allUiLabels) {
            TweenColor.Begin(uiLabelChild.gameObject, 0.2f, new Color(1f, 1f, 1f, 0f));
        }
        foreach (UISprite uiSpriteChild in allUiSprites) {
            TweenColor.Begin(uiSpriteChild.gameObject, 0.2f, new Color(1f, 1f, 1f, 0f));
        }
    }
    
    /// <summary>
    /// Only stores the state; ControlMonster applies it on its next pass.
    /// </summary>
    public void SetMoving(bool isMove, bool movingForward) {
        isMoveForward = movingForward;
        isMoving = isMove;
    }

    /// <summary>
    /// Caller supplies the slot and the physical flag directly, with no lookup in skillSet.
    /// </summary>
    public void SetAttack(int atkSkillSlot, bool isPhysic) {
        _attackSkillSlot = atkSkillSlot;
        _isDamagePhysical = isPhysic;
        isAttacking = true;
    }

    /// <summary>
    /// Linear search of this monster's skillSet for the skill's integer value; the first match
    /// wins, and if none matches _attackSkillSlot keeps its previous value.
    /// </summary>
    public void SetAttack(MonsterSkill monSkill) {
        for (int i = 0; i < _monsterStatus.skillSet.Length; i++) {
            if (_monsterStatus.skillSet[i] == (int)monSkill) {
                _attackSkillSlot = i;
                break;
            }
        }

        // Skill values 0 to 11 count as physical and 12 and above as magic; for example 5 is
        // physical and 14 is magic.
        if ((int)monSkill < 12) {
            _isDamagePhysical = true;
        } else {
            _isDamagePhysical = false;
        }

        isAttacking = true;
    }
    
    /// <summary>
    /// atkSkillSlot must be an index into the opponent's skillSet, since the hurt sequence reads
    /// the attacking skill from the opponent.
    /// </summary>
    public void SetDamage(int atkSkillSlot, bool isPhysical, bool ishit, int dmg, bool isCri, bool isBlock) {
        _attackSkillSlot = atkSkillSlot;
        _isDamagePhysical = isPhysical;
        _isHit = ishit;
        _damageValue = dmg;
        _isCritical = isCri;
        _isBlock = isBlock;
        isBeingDamage = true;
    }

    /// <summary>
    /// Finds the opponent through BattleManager: obj2 when this monster is obj1, otherwise obj1.
    /// </summary>
    public void SetDamage(MonsterSkill monSkill, bool ishit, int dmg, bool isCri, bool isBlock) {
        Monster opponent;
        if (BattleManager.Instance.obj1 == gameObject) {
            opponent = BattleManager.Instance.obj2.GetComponent<Monster>();
        } else {
            opponent = BattleManager.Instance.obj1.GetComponent<Monster>();
        }
        // Same first-match search as SetAttack, but over the opponent's skillSet; an unmatched
        // skill leaves the previous slot in place.
        for (int i = 0; i < opponent.skillSet.Length; i++) {
            if (opponent.skillSet[i] == (int)monSkill) {
                _attackSkillSlot = i;
                break;
            }
        }

        // Same split as in SetAttack: below 12 physical, otherwise magic.
        if ((int)monSkill < 12) {
            _isDamagePhysical = true;
        } else {
            _isDamagePhysical = false;
        }
        _isHit = ishit;
        _damageValue = dmg;
        _isCritical = isCri;
        _isBlock = isBlock;
        isBeingDamage = true;
    }

    /// <summary>
    /// Plays the clip for the chosen skill, starts its caster-side effects, spends points, dashes
    /// toward the opponent for physical skills and returns once the clip has finished.
    /// </summary>
    private IEnumerator AnimateMonsterAttack() {
        // The phase is raised here as well as by the caller and lowered at the end, so running
        // this sequence always brackets isAtkPhase.
        BattleManager.Instance.isAtkPhase = true;

        ClipName clipName;
        if (_isDamagePhysical) {
            // Physical attacks use the clip whose name equals the skill's enum name, so ClipName
            // needs a member for each physical skill or Enum.Parse throws; all magic attacks share
            // the Magic clip.
            clipName = (ClipName)System.Enum.Parse(typeof(ClipName), ((MonsterSkill)_monsterStatus.skillSet[_attackSkillSlot]).ToString());
        } else {
            clipName = ClipName.Magic;
        }
        cAnimation.CrossFade(clipName);

        // Not awaited: casting flashes and projectiles run alongside the attack clip.
        StartCoroutine(PlayEffect((MonsterSkill)_monsterStatus.skillSet[_attackSkillSlot], true));

        // Cost and physical kind come from the skill number, not from _isDamagePhysical, so a
        // caller's flag from SetAttack(int, bool) only picks the clip while cost, smoke and dash
        // follow the skill number.
        bool isPhysical = false;
        int mpUse = 40;
        int skillNumber = _monsterStatus.skillSet[_attackSkillSlot];

        // Groups of four: 0 to 3 cost 40, 4 to 7 cost 50 and 8 to 11 cost 80 physical points; 12
        // to 15, 16 to 19 and 20 upward cost 40, 50 and 80 magic points. Skill 9, for example,
        // takes 80 from mpPhysic.
        if (skillNumber < 4) {
            mpUse = 40;
            isPhysical = true;
        } else if (skillNumber < 8) {
            mpUse = 50;
            isPhysical = true;
        } else if (skillNumber < 12) {
            mpUse = 80;
            isPhysical = true;
        } else if (skillNumber < 16) {
            mpUse = 40;
            isPhysical = false;
        } else if (skillNumber < 20) {
            mpUse = 50;
            isPhysical = false;
        } else {
            mpUse = 80;
            isPhysical = false;
        }

        if (isPhysical) {
            _monsterStatus.mpPhysic -= mpUse;
        } else {
            _monsterStatus.mpMagic -= mpUse;
        }

        float delayTimeTemp = 0f;
        float waitDelayFrame;

        // Start-up delay before the dash and the smoke, by slot: 20/60 s (about 0.333) for slot 0,
        // 14/60 for slot 1, 8/60 for slot 2 and 2/60 for any higher slot.
        if (_attackSkillSlot == 0) {
            waitDelayFrame = 20f / 60f;
        } else if (_attackSkillSlot == 1) {
            waitDelayFrame = 14f / 60f;
        } else if (_attackSkillSlot == 2) {
            waitDelayFrame = 8f / 60f;
        } else {
            waitDelayFrame = 2f / 60f;
        }

        // Smoke
        if (isPhysical) {
            // Uses the same delay so the dust appears as the dash starts.
            StartCoroutine(PlayEffectSmoke(waitDelayFrame, true));
        }

        // Calculate
        float amtToMove = 0f;
        // Stops 0.5 units short of the opponent. The dash must fit between the delay and 1/1.5 s
        // (about 0.667), and 10 is added so it arrives early; for a distance of 6.5 in slot 0 this
        // gives 6 / 0.333 + 10 = 28 units per second.
        float distanceBetweenObj = BattleManager.Instance.CalculateDistance() - 0.5f;
        atkSpeed = (distanceBetweenObj / ((1f / 1.5f) - waitDelayFrame)) + 10f;
        // With the fighters closer than 0.5 units the distance turns negative; the speed is
        // clamped to 0 and the amtToMove test below also keeps the monster still.
        if (atkSpeed < 0f) {
            atkSpeed = 0f;
        }

        while (true) {
            delayTimeTemp += Time.deltaTime;
            // Moves only for physical skills, only inside the window, and only until the travelled
            // total passes the target distance; it can overshoot by one frame's step, about 0.47
            // units at 28 units per second and 60 fps.
            if (isPhysical && delayTimeTemp > waitDelayFrame && delayTimeTemp < (1f / 1.5f) && amtToMove <= distanceBetweenObj) {
                _myTransform.Translate(Vector3.forward * atkSpeed * Time.deltaTime);
                amtToMove += (atkSpeed * Time.deltaTime);
            }
            // The sequence ends when the clip ends, whether or not the dash has covered the whole
            // distance.
            if (cAnimation.currentPlayingAnimationName == ClipName.None) {
                break;
            }
            yield return null;
        }

        isAttacking = false;
        BattleManager.Instance.isAtkPhase = false;
    }

    /// <summary>
    /// Plays the target's side of an attack in one of two branches: on a miss an Avoid clip with a
    /// 4-unit slide and a "0" label, on a hit the damage calculation, hp change, label, impact
    /// effects and a 2-unit knockback, or the faint sequence.
    /// </summary>
    private IEnumerator AnimateMonsterBeingDamage() {
        // Default impact time of 0.667 s, matching the end of the attacker's dash window.
        float waitDelayFrame = 0.6666667f;
        
        float amtToMove = 0f;

        // This runs before the hit and miss split, so for magic attacks other than EnergyPulse the
        // hit effect plays at the start of the sequence even on a miss; EnergyPulse plays only at
        // the impact moment in the hit branch.
        if (!_isDamagePhysical) {
            Monster tempMon;
            if (BattleManager.Instance.obj1 == gameObject) {
                tempMon = BattleManager.Instance.obj2.GetComponent<Monster>();
            } else {
                tempMon = BattleManager.Instance.obj1.GetComponent<Monster>();
            }
            MonsterSkill atkName = (MonsterSkill)tempMon.skillSet[_attackSkillSlot];

            if (atkName != MonsterSkill.EnergyPulse) {
                StartCoroutine(PlayEffect(atkName, false));
            }
        }

        // A miss reacts earlier, at 0.5 s, and slides 4 units in the remaining 0.667 s: 4 /
        // (1.1667 - 0.5) gives 6 units per second.
        if (!_isHit) {
            waitDelayFrame = 0.5f;
            cAnimation.CrossFade(ClipName.Avoid);

            float delayTimeTemp = 0f;
            amtToMove = 0f;
            damageSpeed = 4f / (1.1666666f - waitDelayFrame);

            bool isAlreadyPopup = false;

            while (true) {
                delayTimeTemp += Time.deltaTime;

                // isAlreadyPopup limits the "0" label to a single popup, shown on the left for
                // obj1.
                if (delayTimeTemp >= waitDelayFrame && !isAlreadyPopup) {
                    if (gameObject == BattleManager.Instance.obj1) {
                        StartCoroutine(PopupDamageLabel("0", false, true, _isHit, _isBlock));
                    } else {
                        StartCoroutine(PopupDamageLabel("0", false, false, _isHit, _isBlock));
                    }
                    isAlreadyPopup = true;
                }

                // Translation stops once 4 units are reached, but the total keeps growing; while
                // the back trigger is set the frame neither moves nor counts.
                if (delayTimeTemp >= waitDelayFrame && !isTriggerColliderBack) {
                    if (amtToMove < 4f) {
                        _myTransform.Translate(Vector3.back * damageSpeed * Time.deltaTime);
                    }
                    amtToMove += (damageSpeed * Time.deltaTime);
                } 
                // The avoid smoke is spawned instantly (the non-attack branch ignores the delay)
                // as the sequence ends.
                if (cAnimation.currentPlayingAnimationName == ClipName.None) {
                    StartCoroutine(PlayEffectSmoke(waitDelayFrame, false));
                    break;
                }
                yield return null;
            }
        } else {
            Monster tempMon;
            if (BattleManager.Instance.obj1 == gameObject) {
                tempMon = BattleManager.Instance.obj2.GetComponent<Monster>();
            } else {
                tempMon = BattleManager.Instance.obj1.GetComponent<Monster>();
            }
            waitDelayFrame = 0.6666667f;

            // Multiplier by the attacker's skill tier, in the same groups of four as the point
            // costs: 1, 1.4 and 2.5 for both kinds. For example 30 damage from skill 9 becomes 75,
            // a critical makes it 150, and a block then halves it back to 75.
            float dmgMultiplier = 1f;
            // Calculate Damage here.
            if (tempMon.skillSet[_attackSkillSlot] < 4) {
                dmgMultiplier = 1f;
            } else if (tempMon.skillSet[_attackSkillSlot] < 8) {
                dmgMultiplier = 1.4f;
            } else if (tempMon.skillSet[_attackSkillSlot] < 12) {
                dmgMultiplier = 2.5f;
            } else if (tempMon.skillSet[_attackSkillSlot] < 16) {
                dmgMultiplier = 1f;
            } else if (tempMon.skillSet[_attackSkillSlot] < 20) {
                dmgMultiplier = 1.4f;
            } else {
                dmgMultiplier = 2.5f;
            }
            _damageValue = (int)(_damageValue * dmgMultiplier);

            if (_isCritical) {
                _damageValue *= 2;
            }
            if (_isBlock) {
                // Integer division: an odd value loses its half, so 75 blocked becomes 37.
                _damageValue = _damageValue / 2;
            }

            // The clip is chosen before hp changes: FaintStart when the scaled damage is at least
            // the current hp, otherwise Block or Hurt.
            if (_monsterStatus.hp <= _damageValue) {
                cAnimation.CrossFade(ClipName.FaintStart);
            } else if(_isBlock) {
                cAnimation.CrossFade(ClipName.Block);
            } else {
                cAnimation.CrossFade(ClipName.Hurt);
            }
            
            float delayTimeTemp = 0f;
            amtToMove = 0f;
            // Knockback of 2 units over the 0.5 s after impact: 2 / (1.1667 - 0.6667) gives 4
            // units per second.
            damageSpeed = 2f / (1.1666666f - waitDelayFrame);
            float tempTimeSinceStartup = 0f;
            while (true) {
                delayTimeTemp += Time.deltaTime;

                // The upper bound together with setting delayTimeTemp to 1000 below makes this
                // impact block run exactly once; after that the 1000 value enables the knockback
                // test.
                if (delayTimeTemp >= waitDelayFrame && delayTimeTemp < 1000f) {
                    if (gameObject == BattleManager.Instance.obj1) {
                        StartCoroutine(PopupDamageLabel(_damageValue.ToString(), _isCritical, true, _isHit, _isBlock));
                    } else {
                        StartCoroutine(PopupDamageLabel(_damageValue.ToString(), _isCritical, false, _isHit, _isBlock));
                    }
                    // How to play
                    if (Application.loadedLevelName.Contains("Tutorial")) {
                        // In a scene whose name contains "Tutorial" hp cannot drop below 1, so the
                        // faint path below is not entered there; elsewhere hp is kept between 0
                        // and 1000.
                        _monsterStatus.hp = Mathf.Clamp(_monsterStatus.hp - _damageValue, 1, 1000);
                    } else {
                        _monsterStatus.hp = Mathf.Clamp(_monsterStatus.hp - _damageValue, 0, 1000);
                    }
                    
                    MonsterSkill atkName = (MonsterSkill)tempMon.skillSet[_attackSkillSlot];
                    // Physical hits and EnergyPulse get their impact effect now; other magic
                    // effects were started at the top of the sequence.
                    if (_isDamagePhysical) {
                        StartCoroutine(PlayEffect(atkName, false));
                    } else if (atkName == MonsterSkill.EnergyPulse) {
                        StartCoroutine(PlayEffect(atkName, false));
                    }

                    // Faint: a short wait, then a slow-motion moment measured in real seconds
                    // because scaled time barely advances at 0.1, then half speed while the
                    // monster slides back and the fall clip ends.
                    if (_monsterStatus.hp <= 0) {
                        yield return new WaitForSeconds(0.05f);
                        tempTimeSinceStartup = Time.realtimeSinceStartup;
                        // timeScale is global, so the other monster, all WaitForSeconds waits and
                        // every deltaTime-based move slow down as well.
                        Time.timeScale = 0.1f;
                        while ((Time.realtimeSinceStartup - tempTimeSinceStartup) < 0.5f) {
                            yield return null;
                        }
                        
                        Time.timeScale = 0.5f;
                        // 1 / (1.1667 - 0.6667) gives 2 units per second for the 1-unit faint
                        // slide, about 1 real second at a time scale of 0.5.
                        damageSpeed = 1f / (1.1666666f - waitDelayFrame);
                        StartCoroutine(TranslateMonsterInBattle(damageSpeed, 1f, true));
                            
                        while (cAnimation.currentPlayingAnimationName != ClipName.None) {
                            yield return null;
                        }
                        cAnimation.CrossFade(ClipName.Faint);
                        Time.timeScale = 1f;
                        // The coroutine never returns after a faint, so isBeingDamage stays set
                        // and the ControlMonster pass waiting on it does not continue.
                        while (true) {
                            yield return null;
                        }
                    }

                    if (_isBlock) {
                        PlayBlockEffect();
                    }

                    // Marks the impact as done and switches the loop to knockback.
                    delayTimeTemp = 1000f;

                }
                // Same capped slide as the miss branch, limited to 2 units and paused while the
                // back trigger is set.
                if (delayTimeTemp >= 1000f && !isTriggerColliderBack) {
                    if (amtToMove < 2f) {
                        _myTransform.Translate(Vector3.back * damageSpeed * Time.deltaTime);
                    }
                    amtToMove += (damageSpeed * Time.deltaTime);
                }
                if (cAnimation.currentPlayingAnimationName == ClipName.None) {
                    break;
                }
                yield return null;
            }
        }

        // Clears the outcome fields; _isBlock and _isDamagePhysical keep their values until the
        // next SetDamage.
        isBeingDamage = false;
        _isHit = false;
        _isCritical = false;
        _damageValue = 0;
    }

    /// <summary>
    /// Moves along local forward or back at the given speed until the travelled total reaches
    /// distanceToMove; the last frame can overshoot by one step, and the trigger flags are not
    /// checked.
    /// </summary>
    private IEnumerator TranslateMonsterInBattle(float speed, float distanceToMove, bool isBack) {
        float amtToMove = 0f;
        Vector3 tempVec = Vector3.forward;

        if (isBack) {
            tempVec = Vector3.back;
        }

        while (true) {
            if (amtToMove < distanceToMove) {
                _myTransform.Translate(tempVec * speed * Time.deltaTime);
            } else {
                break;
            }
            amtToMove += (speed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Spawns visual effects. With isUser true this monster is the caster: casting flashes for
    /// magic skills and flying projectiles that run as a coroutine. With isUser false this monster
    /// is the target and gets the hit effect for the skill.
    /// </summary>
    public IEnumerator PlayEffect(MonsterSkill monSkillMove, bool isUser) {
        if (isUser) {
            // Values above 11 are the magic skills; the flash position takes y and z from the last
            // "BodyAttack" child and x from the last "CamAim" child, and any axis without a
            // matching child stays 0.
            if ((int)monSkillMove > 11) {
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                    }
                }

                // LightPillar, Storm, Thunder and Meteor have their own flash, the four energy
                // skills share the medium one, and every other magic skill uses the low one.
                if (monSkillMove == MonsterSkill.LightPillar) {
                    Instantiate(EffectReference.instance.castingLightPillar, tempVec3, Quaternion.identity);
                } else if (monSkillMove == MonsterSkill.Storm) {
                    Instantiate(EffectReference.instance.castingStorm, tempVec3, Quaternion.identity);
                } else if(monSkillMove == MonsterSkill.Thunder) {
                    Instantiate(EffectReference.instance.castingThunder, tempVec3, Quaternion.identity);
                } else if (monSkillMove == MonsterSkill.Meteor) {
                    Instantiate(EffectReference.instance.castingMeteor, tempVec3, Quaternion.identity);
                } else if (monSkillMove == MonsterSkill.EnergyBeam || monSkillMove == MonsterSkill.EnergyEruption || 
                    monSkillMove == MonsterSkill.EnergyFlash || monSkillMove == MonsterSkill.EnergyPulse) {
                    Instantiate(EffectReference.instance.magicCastingMedium, tempVec3, Quaternion.identity);
                } else {
                    Instantiate(EffectReference.instance.magicCastingLow, tempVec3, Quaternion.identity);
                }
            }

            // effect for skill
            if (monSkillMove == MonsterSkill.MagicBullet) {
                // Projectiles start at x and z from "BodyAttack" and y from "CamAim", a different
                // axis split from the casting flash above.
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.magicBullet, tempVec3, Quaternion.identity);
                // Projectiles of obj1 travel along world +x and those of obj2 along world -x.
                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }
                // Covers the current distance in about 0.667 s, the same window as the melee dash;
                // a distance of 6 gives 9 units per second.
                float speed = BattleManager.Instance.CalculateDistance() / (1f / 1.5f);
                float totalDistance = 0f;
                Vector3 translateVec = Vector3.left;
                if (isObj1) {
                    translateVec = Vector3.right;
                }

                while (true) {
                    // The distance is read again each frame, so the flight ends when the travelled
                    // total reaches the current gap between the fighters.
                    if (totalDistance >= BattleManager.Instance.CalculateDistance()) {
                        break;
                    }
                    tempObj.transform.Translate(translateVec * speed * Time.deltaTime, Space.World);
                    totalDistance += (speed * Time.deltaTime);
                    yield return null;
                }

                // Children named "bullet" vanish on arrival and the rest of the effect is removed
                // 0.5 s later.
                for (int i = 0; i < tempObj.transform.childCount; i++) {
                    if (tempObj.transform.GetChild(i).name.Contains("bullet")) {
                        Destroy(tempObj.transform.GetChild(i).gameObject);
                    }
                }

                Destroy(tempObj, 0.5f);
            } else if (monSkillMove == MonsterSkill.MagicRifle) {
                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                    }
                }
                // The rifle shot starts 5 units behind the caster and the count starts at -5, so
                // it flies distance plus 5 units at 5 units per second faster; a distance of 6
                // gives 11 units at 14 units per second, about 0.79 s.
                if (isObj1) {
                    tempVec3.x -= 5f;
                } else {
                    tempVec3.x += 5f;
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.magicRifle, tempVec3, Quaternion.identity);
                
                float speed = (BattleManager.Instance.CalculateDistance() / (1f / 1.5f)) + 5f;
                float totalDistance = -5f;
                Vector3 translateVec = Vector3.left;
                if (isObj1) {
                    translateVec = Vector3.right;
                }

                while (true) {
                    if (totalDistance >= BattleManager.Instance.CalculateDistance()) {
                        break;
                    }
                    tempObj.transform.Translate(translateVec * speed * Time.deltaTime, Space.World);
                    totalDistance += (speed * Time.deltaTime);
                    yield return null;
                }

                for (int i = 0; i < tempObj.transform.childCount; i++) {
                    if (tempObj.transform.GetChild(i).name.Contains("bullet")) {
                        Destroy(tempObj.transform.GetChild(i).gameObject);
                    }
                }

                Destroy(tempObj, 0.5f);
            } else if (monSkillMove == MonsterSkill.Storm) {
                // The storm starts at the first "BodyAttack" child and the count starts at -10, so
                // it travels 10 units past the measured distance before being destroyed; a
                // distance of 6 gives 16 units at 9 units per second, about 1.8 s.
                Vector3 tempVec3 = Vector3.zero;

                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = transform.GetChild(i).position;
                        break;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.storm, tempVec3, Quaternion.identity);
                tempObj.transform.eulerAngles = new Vector3(270f, 0f, 0f);
                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }

                float speed = BattleManager.Instance.CalculateDistance() / (1f / 1.5f);
                float totalDistance = -10f;
                Vector3 translateVec = Vector3.left;
                if (isObj1) {
                    translateVec = Vector3.right;
                }

                while (true) {
                    if (totalDistance >= BattleManager.Instance.CalculateDistance()) {
                        break;
                    }
                    tempObj.transform.Translate(translateVec * speed * Time.deltaTime, Space.World);
                    totalDistance += (speed * Time.deltaTime);
                    yield return null;
                }

                Destroy(tempObj);
            } else if (monSkillMove == MonsterSkill.EnergyPulse) {
                Vector3 tempVec3 = Vector3.zero;

                // Without a break the last "BodyAttack" child wins; the pulse is left in place and
                // not destroyed here.
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = transform.GetChild(i).position;
                    }
                }

                Instantiate(EffectReference.instance.energyPulse, tempVec3, Quaternion.identity);
            }

        } else {
            // effect for hit
            if (monSkillMove == MonsterSkill.Struggle || monSkillMove == MonsterSkill.Tackle || monSkillMove == MonsterSkill.Impact || monSkillMove == MonsterSkill.Crash) {
                if (!_isBlock) {
                    Vector3 tempVec3 = Vector3.zero;
                    for (int i = 0; i < transform.childCount; i++) {
                        if (transform.GetChild(i).name.Contains("BodyAttack")) {
                            tempVec3.x = transform.GetChild(i).position.x;
                            tempVec3.z = transform.GetChild(i).position.z;
                        }
                        if (transform.GetChild(i).name.Contains("CamAim")) {
                            tempVec3.y = transform.GetChild(i).position.y;
                        }
                    }

                    Instantiate(EffectReference.instance.meleeHitLight, tempVec3, Quaternion.identity);
                }
            } else if (monSkillMove == MonsterSkill.Kick || monSkillMove == MonsterSkill.Roundhouse || monSkillMove == MonsterSkill.JumpKick || monSkillMove == MonsterSkill.Somersault) {
                if (!_isBlock) {
                    Vector3 tempVec3 = Vector3.zero;
                    for (int i = 0; i < transform.childCount; i++) {
                        if (transform.GetChild(i).name.Contains("BodyAttack")) {
                            tempVec3.x = transform.GetChild(i).position.x;
                            tempVec3.z = transform.GetChild(i).position.z;
                        }
                        if (transform.GetChild(i).name.Contains("CamAim")) {
                            tempVec3.y = transform.GetChild(i).position.y;
                        }
                    }

                    Instantiate(EffectReference.instance.meleeHitMedium, tempVec3, Quaternion.identity);
                }
            } else if (monSkillMove == MonsterSkill.InternalBreak || monSkillMove == MonsterSkill.FocusAttack || monSkillMove == MonsterSkill.Rocket || monSkillMove == MonsterSkill.Strike) {
                if (!_isBlock) {
                    Vector3 tempVec3 = Vector3.zero;
                    for (int i = 0; i < transform.childCount; i++) {
                        if (transform.GetChild(i).name.Contains("BodyAttack")) {
                            tempVec3.x = transform.GetChild(i).position.x;
                            tempVec3.z = transform.GetChild(i).position.z;
                        }
                        if (transform.GetChild(i).name.Contains("CamAim")) {
                            tempVec3.y = transform.GetChild(i).position.y;
                        }
                    }

                    Instantiate(EffectReference.instance.meleeHitHeavy, tempVec3, Quaternion.identity);
                }
            } else if (monSkillMove == MonsterSkill.MagicBomb || monSkillMove == MonsterSkill.MagicBullet) {
                // MagicBomb and MagicBullet share the same impact effect, laid flat by the 270
                // degree x rotation.
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.magicBomb, tempVec3, Quaternion.identity);
                tempObj.transform.eulerAngles = new Vector3(270f, 0f, 0f);
            } else if (monSkillMove == MonsterSkill.MagicShock) {
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.magicShock, tempVec3, Quaternion.identity);
                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }
                tempObj.transform.eulerAngles = new Vector3(270f, 0f, 0f);

                // Turned 180 degrees around y when this target is obj2, to face the other way.
                if (!isObj1) {
                    tempObj.transform.eulerAngles = new Vector3(270f, 180f, 0f);
                }
            } else if (monSkillMove == MonsterSkill.MagicRifle) {
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.magicRifleBomb, tempVec3, Quaternion.identity);
                tempObj.transform.eulerAngles = new Vector3(270f, 0f, 0f);
            }else if (monSkillMove == MonsterSkill.EnergyFlash) {
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.energyFlash, tempVec3, Quaternion.identity);
                tempObj.transform.eulerAngles = new Vector3(270f, 0f, 0f);
            } else if (monSkillMove == MonsterSkill.EnergyPulse) {
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3.x = transform.GetChild(i).position.x;
                        tempVec3.z = transform.GetChild(i).position.z;
                    }
                    if (transform.GetChild(i).name.Contains("CamAim")) {
                        tempVec3.y = transform.GetChild(i).position.y;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.energyPulseHit, tempVec3, Quaternion.identity);
                tempObj.transform.eulerAngles = new Vector3(270f, 0f, 0f);
            } else if (monSkillMove == MonsterSkill.EnergyBeam) {
                // The beam starts at this monster's first "BodyAttack" child and is turned around
                // when this monster is obj2.
                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }

                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = transform.GetChild(i).position;
                        break;
                    }
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.energyBeam, tempVec3, Quaternion.identity);
                if (!isObj1) {
                    tempObj.transform.eulerAngles = new Vector3(0f, 180f, 0f);
                }
            } else if (monSkillMove == MonsterSkill.EnergyEruption) {
                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < transform.childCount; i++) {
                    if (transform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = transform.GetChild(i).position;
                        break;
                    }
                }

                Instantiate(EffectReference.instance.energyEruption, tempVec3, Quaternion.identity);
            } else if (monSkillMove == MonsterSkill.LightPillar) {
                // Three pillars after a 0.4 s wait: one 2 units deeper in z at the other monster,
                // then 0.1 s later one offset 1 unit in x and z at this monster, then 10/60 s
                // later one exactly at this monster. All waits use scaled time.
                yield return new WaitForSeconds(0.4f);

                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }

                Transform tempTransform;
                if (isObj1) {
                    tempTransform = BattleManager.Instance.obj2.transform;
                } else {
                    tempTransform = BattleManager.Instance.obj1.transform;
                }

                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }
                tempVec3.z += 2f;

                Instantiate(EffectReference.instance.lightPillar, tempVec3, Quaternion.identity);

                yield return new WaitForSeconds(0.1f);

                if (isObj1) {
                    tempTransform = BattleManager.Instance.obj1.transform;
                } else {
                    tempTransform = BattleManager.Instance.obj2.transform;
                }
                tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }
                tempVec3.z -= 1f;
                if (isObj1) {
                    tempVec3.x += 1f;
                } else {
                    tempVec3.x -= 1f;
                }

                Instantiate(EffectReference.instance.lightPillar, tempVec3, Quaternion.identity);

                yield return new WaitForSeconds( 10f / 60f);
                
                tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }

                Instantiate(EffectReference.instance.lightPillar, tempVec3, Quaternion.identity);

            } else if (monSkillMove == MonsterSkill.Thunder) {
                yield return new WaitForSeconds(0.4f);

                // Same three-strike pattern as LightPillar, with the first bolt also moved 3 units
                // along x, toward -x when this monster is obj1.
                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }

                Transform tempTransform;
                if (isObj1) {
                    tempTransform = BattleManager.Instance.obj2.transform;
                } else {
                    tempTransform = BattleManager.Instance.obj1.transform;
                }

                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }
                tempVec3.z += 2f;
                if (isObj1) {
                    tempVec3.x -= 3f;
                } else {
                    tempVec3.x += 3f;
                }

                Instantiate(EffectReference.instance.thunder, tempVec3, Quaternion.identity);

                yield return new WaitForSeconds(0.1f);

                if (isObj1) {
                    tempTransform = BattleManager.Instance.obj1.transform;
                } else {
                    tempTransform = BattleManager.Instance.obj2.transform;
                }
                tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }
                tempVec3.z -= 1f;
                if (isObj1) {
                    tempVec3.x += 1f;
                } else {
                    tempVec3.x -= 1f;
                }

                Instantiate(EffectReference.instance.thunder, tempVec3, Quaternion.identity);

                yield return new WaitForSeconds(10f / 60f);

                tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }

                Instantiate(EffectReference.instance.thunder, tempVec3, Quaternion.identity);
            } else if (monSkillMove == MonsterSkill.Meteor) {
                // Same three-strike pattern again, with the first meteor moved 5 units along x and
                // every meteor turned around when this monster is obj2.
                yield return new WaitForSeconds(0.4f);

                bool isObj1 = true;
                if (BattleManager.Instance.obj2 == gameObject) {
                    isObj1 = false;
                }

                Transform tempTransform;
                if (isObj1) {
                    tempTransform = BattleManager.Instance.obj2.transform;
                } else {
                    tempTransform = BattleManager.Instance.obj1.transform;
                }

                Vector3 tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }
                tempVec3.z += 2f;
                if (isObj1) {
                    tempVec3.x -= 5f;
                } else {
                    tempVec3.x += 5f;
                }

                GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.meteor, tempVec3, Quaternion.identity);
                if (!isObj1) {
                    tempObj.transform.eulerAngles = new Vector3(0f, 180f, 0f);
                }

                yield return new WaitForSeconds(0.1f);

                if (isObj1) {
                    tempTransform = BattleManager.Instance.obj1.transform;
                } else {
                    tempTransform = BattleManager.Instance.obj2.transform;
                }
                tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }
                tempVec3.z -= 1f;
                if (isObj1) {
                    tempVec3.x += 1f;
                } else {
                    tempVec3.x -= 1f;
                }
                tempObj = (GameObject)Instantiate(EffectReference.instance.meteor, tempVec3, Quaternion.identity);
                if (!isObj1) {
                    tempObj.transform.eulerAngles = new Vector3(0f, 180f, 0f);
                }

                yield return new WaitForSeconds(10f / 60f);

                tempVec3 = Vector3.zero;
                for (int i = 0; i < tempTransform.childCount; i++) {
                    if (tempTransform.GetChild(i).name.Contains("BodyAttack")) {
                        tempVec3 = tempTransform.GetChild(i).position;
                        break;
                    }
                }
                tempObj = (GameObject)Instantiate(EffectReference.instance.meteor, tempVec3, Quaternion.identity);
                if (!isObj1) {
                    tempObj.transform.eulerAngles = new Vector3(0f, 180f, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Spawned at the first "CamAim" child; whether the block is physical or magic comes from
    /// _isDamagePhysical as set by the latest SetDamage.
    /// </summary>
    private void PlayBlockEffect() {
        Vector3 tempVec3 = Vector3.zero;
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).name.Contains("CamAim")) {
                tempVec3 = transform.GetChild(i).position;
                break;
            }
        }

        if (_isDamagePhysical) {
            Instantiate(EffectReference.instance.blockPhysic, tempVec3, Quaternion.identity);
        } else {
            Instantiate(EffectReference.instance.blockMagic, tempVec3, Quaternion.identity);
        }
    }

    /// <summary>
    /// Attack dust waits the same start-up delay as the dash, then leaves a burst in place and a
    /// trail parented to "BodyAttack" so it follows the dash; the trail is destroyed once 0.667 s
    /// have passed in total. The avoid branch ignores the delay.
    /// </summary>
    private IEnumerator PlayEffectSmoke(float waitDelayFrame, bool isAtk) {
        if (isAtk) {
            float totalTime = 0f;
            while (true) {
                // The delay is counted with scaled deltaTime, so it stays in step with the dash
                // loop in AnimateMonsterAttack.
                if (totalTime >= waitDelayFrame) {
                    break;
                }
                totalTime += Time.deltaTime;
                yield return null;
            }
            
            Vector3 tempVec3 = Vector3.zero;
            for (int i = 0; i < transform.childCount; i++) {
                if (transform.GetChild(i).name.Contains("BodyAttack")) {
                    tempVec3 = transform.GetChild(i).position;
                    break;
                }
            }

            Instantiate(EffectReference.instance.smokeAtk, tempVec3, Quaternion.identity);

            GameObject tempObj = (GameObject)Instantiate(EffectReference.instance.smokeDash, gameObject.transform.position, Quaternion.identity);
            
            // If no child matches, the trail keeps no parent and setting its local position to
            // zero puts it at the world origin.
            for (int i = 0; i < transform.childCount; i++) {
                if (transform.GetChild(i).name.Contains("BodyAttack")) {
                    tempObj.transform.parent = transform.GetChild(i);
                    break;
                }
            }
            tempObj.transform.localPosition = Vector3.zero;

            while (true) {
                // totalTime carries over from the first wait, so the trail lives until 0.667 s
                // after the attack began, not 0.667 s after it appeared.
                if (totalTime >= (1f / 1.5f)) {
                    break;
                }
                totalTime += Time.deltaTime;
                yield return null;
            }
            Destroy(tempObj);
        } else {
            // Avoid dust is spawned once at the first "BodyAttack" child and is not removed here.
            Vector3 tempVec3 = Vector3.zero;
            for (int i = 0; i < transform.childCount; i++) {
                if (transform.GetChild(i).name.Contains("BodyAttack")) {
                    tempVec3 = transform.GetChild(i).position;
                    break;
                }
            }
            Instantiate(EffectReference.instance.smokeAvoid, tempVec3, Quaternion.identity);
        }
        
    }
}
