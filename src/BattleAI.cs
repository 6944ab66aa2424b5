/*
 * Drives the computer-controlled fighter in a duel. A coroutine state machine picks attacks,
 * blocks, dodges and stance changes using percentage rolls from a randomly chosen setup. Update
 * and LateUpdate watch the Animator's base layer, run deferred actions once it is back in "Idle",
 * and clear one-frame flags. Animation events (the OnAnim methods) resolve strikes against the
 * player through BattleManager, and MoveInDirection slides the fighter along local z while a move
 * animation plays. The readyForAction flag gates the algorithm: it is cleared when an action
 * starts and set again when that action resolves.
 */
using System.Collections;
using UnityEngine;

public class BattleAI : MonoBehaviour
{
    private static BattleAI _instance;

    /// <summary>
    /// Lazy scene lookup: the first access searches the scene and caches the result, and it stays
    /// null if no BattleAI exists.
    /// </summary>
    public static BattleAI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleAI>();
            }
            return _instance;
        }
    }

    private Animator anim;
    /// <summary>
    /// Set by RequestStance. Update offers it to StanceAnimationUtility every frame and resets it
    /// to None once the switch is accepted.
    /// </summary>
    private StanceType stanceRequested;
    private AnimatorStateInfo currentState;

    /// <summary>
    /// beginBlock, beginAtkStandart and beginAtkHeavy are set by the AiButtonPress methods and
    /// cleared in the next LateUpdate. Clearing beginBlock also drops the BLK bool, so BLK stays
    /// true for only one frame.
    /// </summary>
    private bool beginBlock;
    private bool beginAtkStandart;
    private bool beginAtkHeavy;
    /// <summary>
    /// Set by PlayerAttacks and PlayerChangesStance. Only the Defence branch of AiAlgorithm reads
    /// them, and every non-Defence step clears them.
    /// </summary>
    private bool playerAttackNotification;
    private bool playerStanceNotification;
    /// <summary>
    /// Seconds spent holding a block with no player action. Once it passes maxLeisureTime (1
    /// second), the block is released.
    /// </summary>
    private float defenceTimer;
    /// <summary>
    /// Sign passed to BattleManager.CanMove and multiplied into the step offset. Together with
    /// MoveInDirection's argument, 1 is used to follow the player and -1 to retreat.
    /// </summary>
    private int stepDirection = 1;
    private readonly float maxLeisureTime = 1;
    private bool mustStepCloserWhenIdle;
    private bool mustEnableControlsWhenIdle;
    private bool mustSetAnimatorSpeed;
    /// <summary>
    /// Local z at the start of a step. MoveInDirection interpolates from it and snaps back to it
    /// when the step is abandoned.
    /// </summary>
    private float startZ;
    private bool mustEnableControlsWhenPlayerIsIdle;
    /// <summary>
    /// GetHit and Die set these to skip one Update and one LateUpdate. Skipping Update raises
    /// mustSetAnimatorSpeed, so the LateUpdate after the skipped one applies the hit speed.
    /// </summary>
    private bool waitOneFrame;
    private bool waitOneFrameLate;

    /// <summary>
    /// Set from outside. It is consumed only while mustEnableControlsWhenPlayerIsIdle is waiting
    /// for it.
    /// </summary>
    public bool playerIsIdle;
    /// <summary>
    /// Handle of the running step. Every caller checks it for null before starting a new step, so
    /// only one step coroutine runs at a time.
    /// </summary>
    private Coroutine moveRoutine;
    /// <summary>
    /// Set by AbandonMovement and reset whenever the Animator is in Idle. MoveInDirection checks it
    /// before and during a step.
    /// </summary>
    private bool abandonMovement;
    private bool abandonMovementAndStepAway;
    public bool blockActive;
    public bool dodgeActive;

    public BattleEffects effects;
    public bool isHit;

    private AiSetup setup;

    private StanceType _currentStance;
    /// <summary>
    /// The setter also shows the new stance on the enemy GUI, so every assignment updates the
    /// display.
    /// </summary>
    public StanceType currentStance
    {
        get
        {
            return this._currentStance;
        }
        set
        {
            this._currentStance = value;
            BattleManager.Instance.enemyGui.ShowStance(value);
        }
    }

    /// <summary>
    /// Resets per-battle flags and draws a random AiSetup, so each enabling can bring different
    /// behaviour percentages. The Animator is looked up only the first time.
    /// </summary>
    private void OnEnable()
    {
        if (anim == null) anim = GetComponent<Animator>();
        effects = GetComponent<BattleEffects>();
        moveRoutine = null;
        blockActive = false;
        dodgeActive = false;
        mustStepCloserWhenIdle = false;
        setup = AiSetupSelector.Instance.GetRandom();
        isAlive = true;
    }

    public Animator GetAnimator()
    {
        return anim;
    }
    
    private bool isFemale;
    public void SetFemale(bool yes)
    {
        isFemale = yes;
    }

    /// <summary>
    /// Starts in the Start state with readyForAction already true, so the first loop iteration acts
    /// without waiting.
    /// </summary>
    public void StartAlgorithm()
    {
        currentAiProcess = AiProcess.Start;
        readyForAction = true;
        anim.speed = 1;
        StartCoroutine(AiAlgorithm());
    }

    /// <summary>
    /// The local position and rotation are saved before the controller swap and written back after
    /// it. The stance is then reset to Normal and applied instantly, without a transition.
    /// </summary>
    public void SetRuntimeAnimatorController(RuntimeAnimatorController ctrl)
    {
        Vector3 initialPos = transform.localPosition;
        Quaternion initialRot = transform.localRotation;
        anim.runtimeAnimatorController = ctrl;
        transform.localPosition = initialPos;
        transform.localRotation = initialRot;
        currentStance = StanceType.Normal;
        StanceAnimationUtility.Instance.InstantSwitch(anim, currentStance);
    }

    public void AbandonMovement()
    {
        abandonMovement = true;
    }
    
    /// <summary>
    /// Order per frame: skip the frame after a hit, clear a consumed DODGE, wait for the player to
    /// go idle if required, run one deferred idle action, clear a consumed Force CHARGE, then apply
    /// any requested stance.
    /// </summary>
    void Update()
    {
        if (waitOneFrame)
        {
            waitOneFrame = false;
            mustSetAnimatorSpeed = true;
            return;
        }

        currentState = anim.GetCurrentAnimatorStateInfo(0);

        // DODGE works as a request: once the Animator has left Idle, it is cleared so the dodge
        // plays only once.
        if (!currentState.IsName("Idle"))
        {
            if (anim.GetBool("DODGE"))
            {
                anim.SetBool("DODGE", false);
            }
        }

        // While waiting for the player to go idle, the method returns every frame, so idle actions
        // and stance switching are suspended until playerIsIdle arrives.
        if (mustEnableControlsWhenPlayerIsIdle)
        {
            if (playerIsIdle)
            {
                Debug.Log("AI responded to Player Idle");
                playerIsIdle = false;
                mustEnableControlsWhenPlayerIsIdle = false;
                BattleManager.Instance.NotifyEnemyIdle();
                readyForAction = true;
            }
            return;
        }

        // At most one deferred action runs per idle frame, in priority order: step closer, then
        // finish a block release (REWIND), then re-enable controls.
        if (currentState.IsName("Idle"))
        {
            abandonMovement = false;
            if (isHit) isHit = false;
            // dodgeActive stays true while a DODGE request has not yet started its animation.
            if (!anim.GetBool("DODGE")) dodgeActive = false;

            if (mustStepCloserWhenIdle)
            {
                // With no room to step, the request is dropped and the frame ends, so the REWIND
                // or controls branch waits until the next frame.
                if (!BattleManager.Instance.CanMove(stepDirection, 1))
                {
                    mustStepCloserWhenIdle = false;
                    return;
                }

                // Force CHARGE makes the Animator leave Idle, which MoveInDirection waits for. The
                // non-Idle block below then clears both the bool and mustStepCloserWhenIdle.
                anim.SetBool("Force CHARGE", true);
                if (moveRoutine == null)
                {
                    moveRoutine = StartCoroutine(MoveInDirection(1));
                }
            }
            else if(anim.GetBool("REWIND"))
            {
                anim.SetBool("REWIND", false);
                readyForAction = true;
                BattleManager.Instance.NotifyEnemyIdle();
            }
            else if(mustEnableControlsWhenIdle)
            {
                anim.speed = 1;
                mustEnableControlsWhenIdle = false;
                readyForAction = true;

                BattleManager.Instance.NotifyEnemyIdle();
            }
        }

        if (!currentState.IsName("Idle"))
        {
            if (anim.GetBool("Force CHARGE"))
            {
                anim.SetBool("Force CHARGE", false);
                mustStepCloserWhenIdle = false;
            }
        }
        
        // Runs every frame, including when the request is None. On an accepted switch,
        // StanceIsChanging restores readyForAction after the switch time.
        if(StanceAnimationUtility.Instance.SwitchToStance(anim, stanceRequested))
        { 
            stanceRoutine = StartCoroutine(StanceIsChanging());
            currentStance = stanceRequested;
            stanceRequested = StanceType.None;
        }
    }

    void LateUpdate()
    {
        if (waitOneFrameLate)
        {
            waitOneFrameLate = false;
            return;
        }

        if (mustSetAnimatorSpeed)
        {
            mustSetAnimatorSpeed = false;
            // Speed for the Hit animation, taken from BattleManager and applied one frame after
            // the hit began.
            anim.speed = BattleManager.Instance.AnimSpeedForAiHit();
        }

        if (beginBlock)
        {
            beginBlock = false;
            anim.SetBool("BLK", false);
        }
        if (beginAtkStandart)
        {
            beginAtkStandart = false;
        }
        if (beginAtkHeavy)
        {
            beginAtkHeavy = false;
        }
    }

    /// <summary>
    /// blockActive becomes true only later, when the block animation fires OnAnimBlock.
    /// </summary>
    public void AiButtonPressBlock()
    {
        beginBlock = true;
        dodgeActive = false;
        anim.SetBool("BLK", true);
    }

    /// <summary>
    /// REWIND takes the Animator back to Idle, where Update sets readyForAction and notifies
    /// BattleManager. Speed is restored because OnAnimBlock froze the Animator at 0.
    /// </summary>
    public void AiButtonReleaseBlock()
    {
        blockActive = false;
        anim.SetBool("REWIND", true);
        anim.speed = 1;
    }

    /// <summary>
    /// Called when the AI's block is broken. Controls return only after the player reports idle,
    /// and the fighter steps back unless a step is already running.
    /// </summary>
    public void AiBreakBlock()
    {
        anim.speed = 1;
        blockActive = false;
        playerIsIdle = false;
        readyForAction = false;
        mustEnableControlsWhenPlayerIsIdle = true;

        if(moveRoutine == null)
        {
            startZ = transform.localPosition.z;
            moveRoutine = StartCoroutine(MoveInDirection(-1));
        }
    }

    /// <summary>
    /// Stamina is spent at the button press, before the strike is resolved in OnAnimAtkSt.
    /// </summary>
    public void AiButtonPressAtkStandart()
    {
        ResourcesManager.Instance.UseStaminaForAttackAI(currentStance, false);
        dodgeActive = false;
        playerIsIdle = false;
        beginAtkStandart = true;
        anim.SetBool("ATK Standart", true);
    }

    /// <summary>
    /// Same as the standard attack, but it uses the heavy stamina cost and turns on the weapon
    /// trail.
    /// </summary>
    public void AiButtonPressAtkHeavy()
    {
        ResourcesManager.Instance.UseStaminaForAttackAI(currentStance, true);
        dodgeActive = false;
        playerIsIdle = false;
        beginAtkHeavy = true;
        effects.SetTrail(true);
        anim.SetBool("ATK Heavy", true);
    }

    /// <summary>
    /// Spends dodge stamina, waits for the player to go idle before controls return, and steps back
    /// during the dodge animation.
    /// </summary>
    public void AiButtonPressDodge()
    {
        ResourcesManager.Instance.UseStaminaForDodgeAI();
        dodgeActive = true;
        playerIsIdle = false;
        mustEnableControlsWhenPlayerIsIdle = true;
        anim.SetBool("DODGE", true);
        if(moveRoutine == null)
        {
            startZ = transform.localPosition.z;
            moveRoutine = StartCoroutine(MoveInDirection(-1));
        }
    }

    public void OnAnimEquipSword()
    {
        
        effects.EquipSword();
    }

    public void OnAnimReadyToFight()
    {
        BattleManager.Instance.FinishIntroEnemy();
    }

    /// <summary>
    /// Freezes the Animator on the block pose (speed 0) until AiButtonReleaseBlock or AiBreakBlock
    /// sets speed back to 1. It is ignored while the fighter is being hit.
    /// </summary>
    public void OnAnimBlock()
    {
        if (isHit) return;
        blockActive = true;
        dodgeActive = false;
        readyForAction = true;
        anim.speed = 0;
    }

    /// <summary>
    /// Resolves a standard strike in this order: if both share a stance and the player blocks, the
    /// block is broken; otherwise a dodging player makes it a miss; otherwise the player is hit.
    /// </summary>
    public void OnAnimAtkSt()
    {
        if (isHit) return;

        anim.SetBool("ATK Standart", false);

        bool playerPushedBack;

        if (BattleManager.Instance.AreWeInTheSameStance())
        {
            if (BattleManager.Instance.IsPlayerBlocking())
            {
                // After breaking the block, the AI rewinds to Idle. If there is no room to step,
                // it waits for the player to go idle; if the player was pushed back, it steps
                // closer once idle.
                BattleManager.Instance.PlayerBreakBlock(false, out playerPushedBack);
                startZ = transform.localPosition.z;
                anim.SetBool("REWIND", true);

                if (!BattleManager.Instance.CanMove(stepDirection, 1))
                {
                    playerIsIdle = false;
                    mustEnableControlsWhenPlayerIsIdle = true;
                }
                else if (playerPushedBack) mustStepCloserWhenIdle = true;

                return;
            }
        }

        // On a miss, the AI steps forward to follow the dodging player and regains control when
        // back in Idle.
        if (BattleManager.Instance.IsPlayerDodging())
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.miss, 1f);
            mustEnableControlsWhenIdle = true;

            if (moveRoutine == null)
            {
                startZ = transform.localPosition.z;
                moveRoutine = StartCoroutine(MoveInDirection(1));
            }
        }
        else
        {
            BattleManager.Instance.PlayerGetHit(false, out playerPushedBack);

            // The AI follows only when the hit pushed the player back; otherwise it stays in place
            // and simply waits for the next decision.
            if (playerPushedBack)
            {
                mustEnableControlsWhenIdle = true;

                if (moveRoutine == null)
                {
                    startZ = transform.localPosition.z;
                    moveRoutine = StartCoroutine(MoveInDirection(1));
                }
            }
        }
    }

    /// <summary>
    /// Same resolution as OnAnimAtkSt with the heavy flag set, plus a voice sound chosen by
    /// SetFemale.
    /// </summary>
    public void OnAnimAtkHeavy()
    {
        if (isHit) return;
        anim.SetBool("ATK Heavy", false);
        SoundManager.Instance.PlaySound(isFemale ? SoundManager.Instance.heavyFemale : SoundManager.Instance.heavyMale, SoundManager.Instance.enemyVolume);
        bool playerPushedBack;

        if (BattleManager.Instance.AreWeInTheSameStance())
        {
            if (BattleManager.Instance.IsPlayerBlocking())
            {
                BattleManager.Instance.PlayerBreakBlock(true, out playerPushedBack);
                startZ = transform.localPosition.z;
                anim.SetBool("REWIND", true);

                if (!BattleManager.Instance.CanMove(stepDirection, 1))
                {
                    playerIsIdle = false;
                    mustEnableControlsWhenPlayerIsIdle = true;
                }
                else if (playerPushedBack) mustStepCloserWhenIdle = true;

                return;
            }
        }

        if (BattleManager.Instance.IsPlayerDodging())
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.miss, 1f);
            mustEnableControlsWhenIdle = true;

            if (moveRoutine == null)
            {
                startZ = transform.localPosition.z;
                moveRoutine = StartCoroutine(MoveInDirection(1));
            }
        }
        else
        {
            BattleManager.Instance.PlayerGetHit(true, out playerPushedBack);

            if (playerPushedBack)
            {
                startZ = transform.localPosition.z;
                mustEnableControlsWhenIdle = true;

                if (moveRoutine == null)
                {
                    moveRoutine = StartCoroutine(MoveInDirection(1));
                }
            }
        }
    }

    /// <summary>
    /// Interrupts everything: plays Hit directly, clears every Animator request bool and cancels a
    /// pending stance switch. It sets Attack so the algorithm counterattacks after recovery.
    /// </summary>
    public void GetHit()
    {
        anim.Play("Hit");
        anim.speed = 1;
        isHit = true;

        if(stanceRoutine != null)
        {
            StopCoroutine(stanceRoutine);
            stanceRoutine = null;
        }

        anim.SetBool("ATK Standart", false);
        anim.SetBool("ATK Heavy", false);
        anim.SetBool("BLK", false);
        anim.SetBool("DODGE", false);
        anim.SetBool("Force CHARGE", false);
        anim.SetBool("REWIND", false);

        // A living fighter skips one Update, which then applies the hit animation speed. After
        // death, Update is not skipped.
        waitOneFrame = isAlive;
        waitOneFrameLate = true;
        blockActive = false;
        dodgeActive = false;
        currentAiProcess = AiProcess.Attack;
        readyForAction = false;
        mustEnableControlsWhenIdle = true;
        
        // Steps back unless a step is already running, in which case only
        // abandonMovementAndStepAway is set.
        if (moveRoutine == null)
        {
            startZ = transform.localPosition.z;
            moveRoutine = StartCoroutine(MoveInDirection(-1));
        }
        else abandonMovementAndStepAway = true;
    }

    /// <summary>
    /// Clearing isAlive ends AiAlgorithm's do-while at its next condition check. Setting isHit
    /// keeps the loop waiting in its first branch. With shouldMove false, the fighter dies in
    /// place.
    /// </summary>
    public void Die(string animClip, bool shouldMove = true)
    {
        isAlive = false;
        isHit = true;
        anim.Play(animClip);
        anim.speed = 1;
        waitOneFrameLate = true;
        startZ = transform.localPosition.z;
        BattleManager.Instance.ButtonsChangesWhenHit();
        mustEnableControlsWhenIdle = true;
        SoundManager.Instance.PlaySound(isFemale ? SoundManager.Instance.deathFemale : SoundManager.Instance.deathMale, SoundManager.Instance.enemyVolume);
        if (!shouldMove) return;
        
        if (moveRoutine == null)
        {
            moveRoutine = StartCoroutine(MoveInDirection(-1));
        }
        else abandonMovementAndStepAway = true;
    }

    /// <summary>
    /// Stops every coroutine on this component, including AiAlgorithm, a running step and a stance
    /// switch. stopAnim freezes the Animator.
    /// </summary>
    public void Break(bool stopAnim = false)
    {
        anim.speed = stopAnim ? 0 : 1;
        StopAllCoroutines();
    }

    /// <summary>
    /// States of AiAlgorithm. The Instant states act after one frame instead of the 0.5 second
    /// pause used by Start and Attack.
    /// </summary>
    public enum AiProcess { Start, Defence, InstantDefence, InstantDodge, InstantAttack, Attack };
    public AiProcess currentAiProcess;
    public bool readyForAction;
    private bool isAlive;

    public void OnAnimDeath()
    {

    }

    public void PlayerAttacks()
    {
        playerAttackNotification = true;
    }

    public void PlayerChangesStance()
    {
        playerStanceNotification = true;
    }

    /// <summary>
    /// Waits a frame, then gives up if there is no room or the movement was abandoned. It then
    /// waits for the Animator to leave Idle and moves z each frame until Idle returns, and finally
    /// reports the step to BattleManager.
    /// </summary>
    IEnumerator MoveInDirection(int direction)
    {
        yield return new WaitForEndOfFrame();
        if (!BattleManager.Instance.CanMove(stepDirection, direction))
        {
            // The coroutine stops itself and clears the handle, so later callers can start a new
            // step.
            StopCoroutine(moveRoutine);
            moveRoutine = null;
            yield break;
        }

        if (abandonMovement)
        {
            StopCoroutine(moveRoutine);
            moveRoutine = null;
            yield break;
        }

        yield return new WaitWhile(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

        AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);
        // If the Animator is still in Idle, the time base starts at 0 and is captured inside the
        // loop instead.
        float initialStateTime = !currentState.IsName("Idle") ? currentState.normalizedTime : 0;

        while (true)
        {
            currentState = anim.GetCurrentAnimatorStateInfo(0);
            if (currentState.IsName("Idle"))
            {
                // When the Animator is back in Idle but DODGE or Force CHARGE is still set, the
                // step stays open without moving. It resumes from the same startZ and time base
                // when the next animation starts.
                if (anim.GetBool("DODGE") || anim.GetBool("Force CHARGE"))
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }
                else break;
            }

            // While the time base is under 0.01, startZ and the time base are re-read from the
            // current frame. The step is therefore measured from where the animation really began.
            if (initialStateTime < 0.01f)
            { 
               startZ = transform.localPosition.z;
                initialStateTime = currentState.normalizedTime;
            }

            // An abandoned step snaps back to its starting z.
            if (abandonMovement)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, startZ);
                StopCoroutine(moveRoutine);
                moveRoutine = null;
                yield break;
            }
            
            // The step covers stepDistance within the first third of the remaining clip. For
            // example, with a time base of 0.1 and length 0.7, the divisor is 0.2: at
            // normalizedTime 0.2, t is 0.5, and from 0.3 on Lerp clamps t to 1.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, Mathf.Lerp(startZ, startZ + direction * stepDirection * BattleManager.Instance.stepDistance, (currentState.normalizedTime - initialStateTime) / ((currentState.length - initialStateTime)/3)));
            yield return new WaitForEndOfFrame();
        }
        
        // Tells BattleManager that the step finished, with the same signs that were checked
        // through CanMove.
        BattleManager.Instance.ConsiderMovement(stepDirection, direction);
        StopCoroutine(moveRoutine);
        moveRoutine = null;
    }

    /// <summary>
    /// Heavy attack if a roll of 0 to 99 falls below toHeavyAttack and stamina allows it (30 means
    /// rolls 0 to 29, so 30%). Otherwise it tries a standard attack, and returns false with nothing
    /// changed if neither is affordable.
    /// </summary>
    private bool AttackProcedure()
    {
        if (setup.toHeavyAttack > Random.Range(0, 100) && ResourcesManager.Instance.IsEnoughStaminaForAttackAI(currentStance, true))
        {
            AiButtonPressAtkHeavy();
        }
        else if (ResourcesManager.Instance.IsEnoughStaminaForAttackAI(currentStance, false))
        {
            AiButtonPressAtkStandart();
        }
        else return false;

        // Lets the player dodge the incoming strike. The AI then waits, not ready, in the Attack
        // state until the strike resolves.
        BattleManager.Instance.EnableDodge();
        readyForAction = false;
        currentAiProcess = AiProcess.Attack;
        return true;
    }

    /// <summary>
    /// Each pass either yields or jumps back with continue. Once readyForAction is cleared, the
    /// next pass waits in the first branch until an animation event or Update sets it again.
    /// </summary>
    IEnumerator AiAlgorithm()
    {
        do
        {
            if (!readyForAction || isHit)
            {
                yield return new WaitUntil(() => (readyForAction && !isHit));
            }
            else if(currentAiProcess == AiProcess.Defence)
            {
                // While blocking, a player stance change releases the block and restarts. A player
                // attack may trigger a dodge. Otherwise the leisure timer runs.
                if (playerStanceNotification)
                {
                    AiButtonReleaseBlock();
                    currentAiProcess = AiProcess.Start;
                }
                else if(playerAttackNotification)
                {
                    if (setup.toDodgeInsteadOfBlock > Random.Range(0, 100) && ResourcesManager.Instance.IsEnoughStaminaForDodgeAI() && BattleManager.Instance.CanMove(stepDirection, -1))
                    {
                        AiButtonReleaseBlock();
                        currentAiProcess = AiProcess.InstantDodge;
                    }
                    else currentAiProcess = AiProcess.Attack;
                }
                else
                {
                    defenceTimer += Time.deltaTime;
                    if(defenceTimer > maxLeisureTime)
                    {
                        AiButtonReleaseBlock();
                        currentAiProcess = AiProcess.Start;
                    }
                    else
                    {
                        yield return new WaitForEndOfFrame();
                        continue;
                    }
                }

                // Reached on every Defence outcome except the still-waiting one, so the next pass
                // waits until an event sets readyForAction again.
                readyForAction = false;
            } 
            else
            {
                // Clearing the notifications here means only those that arrive during a block are
                // acted on.
                playerAttackNotification = false;
                playerStanceNotification = false;

                if(currentAiProcess == AiProcess.Start)
                {
                    yield return new WaitForSeconds(0.5f);

                    // In the same stance, the AI attacks on a toAttackAfterRepeatStance roll,
                    // falling back to InstantDefence without stamina. Otherwise it blocks and
                    // stays ready so the Defence branch runs next pass.
                    if (BattleManager.Instance.AreWeInTheSameStance())
                    {
                        if (setup.toAttackAfterRepeatStance > Random.Range(0, 100))
                        {
                            if(!AttackProcedure())
                            {
                                currentAiProcess = AiProcess.InstantDefence;
                                readyForAction = true;
                                continue;
                            }
                        }
                        else
                        {
                            AiButtonPressBlock();
                            currentAiProcess = AiProcess.Defence;
                            readyForAction = true;
                            defenceTimer = 0;
                            continue;
                        }
                    }
                    else
                    {
                        // In a different stance, the AI copies the player's stance on a
                        // toRepeatStance roll. Otherwise a coin flip (Random.Range(0, 2) gives 0
                        // or 1) picks between switching to a free stance and then attacking, or
                        // attacking at once.
                        if (setup.toRepeatStance > Random.Range(0, 100))
                        {
                            RequestStance(BattleManager.Instance.PlayerStance());
                        }
                        else if (1 > Random.Range(0, 2))
                        {
                            RequestStance(BattleManager.Instance.FreeStance());
                            currentAiProcess = AiProcess.InstantAttack;
                        }
                        else
                        {
                            if(!AttackProcedure())
                            {
                                currentAiProcess = AiProcess.InstantDefence;
                                readyForAction = true;
                                continue;
                            }
                        }
                    }

                    // After a stance request, readyForAction returns when StanceIsChanging
                    // finishes. After an attack, it returns through the idle handling in Update.
                    readyForAction = false;
                }
                else if (currentAiProcess == AiProcess.InstantDefence)
                {
                    yield return new WaitForEndOfFrame();
                    AiButtonPressBlock();
                    currentAiProcess = AiProcess.Defence;
                    defenceTimer = 0;
                    readyForAction = false;
                }
                else if (currentAiProcess == AiProcess.InstantDodge)
                {
                    yield return new WaitForEndOfFrame();
                    AiButtonPressDodge();
                    currentAiProcess = AiProcess.Attack;
                    readyForAction = false;
                }
                else if (currentAiProcess == AiProcess.InstantAttack)
                {
                    // Without stamina, the AI returns to Start and stays ready, so the next pass
                    // re-plans without waiting.
                    yield return new WaitForEndOfFrame();
                    if(!AttackProcedure())
                    {
                        currentAiProcess = AiProcess.Start;
                        readyForAction = true;
                    }
                    else readyForAction = false;
                }
                else if (currentAiProcess == AiProcess.Attack)
                {
                    // After 0.5 seconds, a toStanceResponseAfterAttack roll sends it back to
                    // Start. Otherwise it attacks again, first requesting a stance other than its
                    // own on a toChangeStanceBeforeAttack roll and waiting for that switch.
                    yield return new WaitForSeconds(0.5f);

                    if (setup.toStanceResponseAfterAttack > Random.Range(0, 100))
                    {
                        currentAiProcess = AiProcess.Start;
                    }
                    else
                    {
                        if(setup.toChangeStanceBeforeAttack > Random.Range(0, 100))
                        {
                            RequestStance(BattleManager.Instance.NotAiStance());
                            readyForAction = false;
                        }
                        currentAiProcess = AiProcess.InstantAttack;
                        continue;
                    }
                }
            }
        } while (isAlive);
    }

    /// <summary>
    /// Sums frame times until secToChangeStance has passed, then hands control back to AiAlgorithm.
    /// </summary>
    IEnumerator StanceIsChanging()
    {
        float timer = 0;
        do
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
        } while (timer < StanceAnimationUtility.Instance.secToChangeStance);

        readyForAction = true;
        stanceRoutine = null;
    }

    /// <summary>
    /// Kept so GetHit can cancel a pending switch before it restores readyForAction.
    /// </summary>
    private Coroutine stanceRoutine;
    public void RequestStance(StanceType targetStance)
    {
        stanceRequested = targetStance;
    }

    /// <summary>
    /// Stops AiAlgorithm and any step or stance switch when the component is disabled.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
