/*
 * The player's fighter turns battle buttons into one-shot animator bools and follows the
 * animator's Idle state to know when an action is over. Attack, Block, Dodge and ChangeStance all
 * pass through CanAct. Attacks and dodges also check and spend stamina through ResourcesManager.
 * Update clears the bools once the animator has left Idle. On the first Idle frame afterwards it
 * frees the fighter and tells BattleAI the player is idle. Animation events report strikes and
 * block poses to BattleManager, and Move books each step with BattleManager before a coroutine
 * walks it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's fighter: BattleAI's twin driven by the battle buttons instead of an algorithm.
/// An action sets an animator bool; the fighter is busy until the animator is back in Idle.
/// </summary>
public class BattleP1 : MonoBehaviour
{
    private static BattleP1 _instance;

    /// <summary>
    /// Found with FindObjectOfType on first use and cached; while no BattleP1 exists it returns
    /// null and searches again on the next call.
    /// </summary>
    public static BattleP1 Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleP1>();
            }
            return _instance;
        }
    }

    private Animator anim;
    public BattleEffects effects;
    public bool blockActive;
    public bool dodgeActive;
    public bool isHit;
    public bool isAlive;

    private bool isFemale;
    private bool acting;
    private bool wasBusy;
    private bool mustStepCloserWhenIdle;
    private float stanceTimer;
    private float targetZ;
    private Coroutine moveRoutine;
    private readonly float secToStep = 0.25f;

    private StanceType _currentStance;
    public StanceType currentStance
    {
        get
        {
            return _currentStance;
        }
        // Assigning also updates BattleManager's player stance text, so BattleManager must exist
        // whenever the stance changes.
        private set
        {
            _currentStance = value;
            BattleManager.Instance.playerGui.ShowStance(value);
        }
    }

    /// <summary>
    /// Animator and BattleEffects must sit on the same object, as the rest of the class uses them
    /// without null checks; acting and stanceTimer are not reset here.
    /// </summary>
    private void OnEnable()
    {
        anim = GetComponent<Animator>();
        effects = GetComponent<BattleEffects>();
        moveRoutine = null;
        isAlive = true;
    }

    public Animator GetAnimator()
    {
        return anim;
    }

    public void SetFemale(bool yes)
    {
        isFemale = yes;
    }

    /// <summary>
    /// Position and rotation are saved and put back around the controller swap, and the stance is
    /// reset to Normal and applied at once.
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

    void Update()
    {
        if (!isAlive) return;
        // The timer may end slightly below zero, which CanAct counts as finished.
        if (stanceTimer > 0) stanceTimer -= Time.deltaTime;

        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            // The one-shot bools are cleared once the animator has taken them.
            wasBusy = true;
            anim.SetBool("BLK", false);
            anim.SetBool("DODGE", false);
            anim.SetBool("Force CHARGE", false);
            return;
        }

        // dodgeActive stays set until the fighter is back in Idle with DODGE cleared.
        if (!anim.GetBool("DODGE")) dodgeActive = false;
        anim.SetBool("REWIND", false);
        isHit = false;

        // wasBusy makes this run once per action, on the first Idle frame after any non-Idle
        // state, including a hit.
        if (wasBusy)
        {
            wasBusy = false;
            acting = false;
            effects.SetTrail(false);
            BattleAI.Instance.playerIsIdle = true;
        }

        // The flag is dropped even when Move refuses the step, and then no charge plays.
        if (mustStepCloserWhenIdle && !acting)
        {
            mustStepCloserWhenIdle = false;
            if (Move(1))
            {
                acting = true;
                anim.SetBool("Force CHARGE", true);
            }
        }
    }

    bool CanAct()
    {
        // Every condition must hold; being in any animator state other than Idle blocks all
        // actions.
        return isAlive && !acting && !isHit && stanceTimer <= 0 && anim.GetCurrentAnimatorStateInfo(0).IsName("Idle");
    }

    public void Attack(bool heavy)
    {
        if (!CanAct() || !ResourcesManager.Instance.IsEnoughStaminaForAttackP1(currentStance, heavy)) return;

        ResourcesManager.Instance.UseStaminaForAttackP1(currentStance, heavy);
        acting = true;
        // Attacking cancels a pending step closer.
        mustStepCloserWhenIdle = false;
        if (heavy) effects.SetTrail(true);
        anim.SetBool(heavy ? "ATK Heavy" : "ATK Standart", true);
        BattleAI.Instance.PlayerAttacks();
    }

    /// <summary>
    /// Raises the block, or releases it when already blocking.
    /// </summary>
    public void Block()
    {
        // Releasing skips CanAct, because the fighter is still acting while it holds the block;
        // speed 1 undoes the freeze set in OnAnimBlock.
        if (blockActive || anim.GetCurrentAnimatorStateInfo(0).IsName("Block"))
        {
            blockActive = false;
            anim.SetBool("REWIND", true);
            anim.speed = 1;
            return;
        }
        if (!CanAct()) return;

        acting = true;
        anim.SetBool("BLK", true);
    }

    public void Dodge()
    {
        if (!CanAct() || !ResourcesManager.Instance.IsEnoughStaminaForDodgeP1()) return;

        ResourcesManager.Instance.UseStaminaForDodgeP1();
        acting = true;
        dodgeActive = true;
        anim.SetBool("DODGE", true);
        // The backward step's result is ignored, so the dodge plays even when BattleManager
        // refuses the step.
        Move(-1);
    }

    public void ChangeStance(StanceType stance)
    {
        // If SwitchToStance refuses, nothing changes; otherwise the timer blocks every action for
        // secToChangeStance.
        if (stance == currentStance || !CanAct() || !StanceAnimationUtility.Instance.SwitchToStance(anim, stance)) return;

        currentStance = stance;
        stanceTimer = StanceAnimationUtility.Instance.secToChangeStance;
        BattleAI.Instance.PlayerChangesStance();
    }

    /// <summary>
    /// Steps one step closer once idle (following an opponent pushed back).
    /// </summary>
    public void StepCloserWhenIdle()
    {
        mustStepCloserWhenIdle = true;
    }

    public void OnAnimEquipSword()
    {
        effects.EquipSword();
    }

    public void OnAnimReadyToFight()
    {
        BattleManager.Instance.FinishIntroPlayer();
    }

    public void OnAnimBlock()
    {
        // Events that arrive after GetHit or Die have set isHit are ignored.
        if (isHit) return;
        blockActive = true;
        // Held in the block pose until released or broken.
        anim.speed = 0;
    }

    public void OnAnimAtkSt()
    {
        if (isHit) return;
        // Clearing the bool at the strike frame keeps the attack from starting again.
        anim.SetBool("ATK Standart", false);
        BattleManager.Instance.PlayerStrike(false);
    }

    public void OnAnimAtkHeavy()
    {
        if (isHit) return;
        anim.SetBool("ATK Heavy", false);
        SoundManager.Instance.PlaySound(isFemale ? SoundManager.Instance.heavyFemale : SoundManager.Instance.heavyMale);
        BattleManager.Instance.PlayerStrike(true);
    }

    public void OnAnimDeath()
    {

    }

    public void GetHit()
    {
        // Hit is played directly, and speed 1 resumes a frozen block pose; acting is cleared later
        // by Update, not by ClearActions.
        anim.Play("Hit");
        anim.speed = 1;
        isHit = true;
        ClearActions();
        Move(-1);
    }

    /// <summary>
    /// The block is broken: the pose goes on from where it was held. True when pushed back a step.
    /// </summary>
    public bool BreakBlock()
    {
        anim.speed = 1;
        blockActive = false;
        // Returns false when BattleManager allows no step back.
        return Move(-1);
    }

    public void Die()
    {
        isAlive = false;
        isHit = true;
        ClearActions();
        anim.Play("Death");
        anim.speed = 1;
        SoundManager.Instance.PlaySound(isFemale ? SoundManager.Instance.deathFemale : SoundManager.Instance.deathMale);
    }

    /// <summary>
    /// Stopping all coroutines halts a step midway and leaves the fighter where it stands.
    /// </summary>
    public void Break(bool stopAnim = false)
    {
        anim.speed = stopAnim ? 0 : 1;
        StopAllCoroutines();
    }

    /// <summary>
    /// Clears every action bool and flag except acting, which Update resets once the animator is
    /// back in Idle.
    /// </summary>
    void ClearActions()
    {
        anim.SetBool("ATK Standart", false);
        anim.SetBool("ATK Heavy", false);
        anim.SetBool("BLK", false);
        anim.SetBool("DODGE", false);
        anim.SetBool("Force CHARGE", false);
        anim.SetBool("REWIND", false);
        blockActive = false;
        dodgeActive = false;
        mustStepCloserWhenIdle = false;
        stanceTimer = 0;
        effects.SetTrail(false);
    }

    /// <summary>
    /// Takes one step (1 toward the opponent, -1 away) if BattleManager allows it. The step is
    /// booked at once and walked once the animator has left Idle.
    /// </summary>
    bool Move(int direction)
    {
        if (!BattleManager.Instance.CanMove(-1, direction)) return false;
        BattleManager.Instance.ConsiderMovement(-1, direction);

        // A step still running is stopped and snapped to its target, so a new step starts from a
        // whole-step position: at z 0.4 on the way to 1, the fighter jumps to 1 first.
        if (moveRoutine != null)
        {
            StopCoroutine(moveRoutine);
            SetZ(targetZ);
        }
        float fromZ = transform.localPosition.z;
        // Moving toward the opponent lowers z: with stepDistance 2 from z 5, direction 1 targets 3
        // and direction -1 targets 7.
        targetZ = fromZ - direction * BattleManager.Instance.stepDistance;
        moveRoutine = StartCoroutine(MoveTo(fromZ, targetZ));
        return true;
    }

    IEnumerator MoveTo(float fromZ, float toZ)
    {
        // The walk waits until the animator leaves Idle; while it stays in Idle, the step never
        // starts.
        yield return new WaitWhile(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        // t grows by deltaTime / 0.25, so a step takes about a quarter second; the loop ends
        // before t reaches 1, so the final SetZ lands exactly on toZ.
        for (float t = 0; t < 1; t += Time.deltaTime / secToStep)
        {
            SetZ(Mathf.Lerp(fromZ, toZ, t));
            yield return null;
        }
        SetZ(toZ);
        moveRoutine = null;
    }

    void SetZ(float z)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }
}
