using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the fight on the battle screen: intro, tutorial, the player's buttons, strikes resolved
/// both ways, steps on the arena and round ends. Steps are counted from the AI's start mark toward
/// the player (the player stands at higher z).
/// </summary>
public class BattleManager : MonoBehaviour
{
    private static BattleManager _instance;

    public static BattleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleManager>();
            }
            return _instance;
        }
    }

    public FighterGui playerGui;
    public FighterGui enemyGui;
    public RuntimeAnimatorController battleController;
    public GameObject tutorial;
    public WinsIndicator[] playerWins;
    public WinsIndicator[] enemyWins;
    /// <summary>
    /// Attack, Heavy, Block and the stance buttons: interactable while the fight runs.
    /// </summary>
    public Button[] actionButtons;
    public Button dodgeButton;

    public float stepDistance = 1f;
    /// <summary>
    /// Room behind each fighter's start mark, in steps.
    /// </summary>
    public int stepsBehind = 2;
    public float roundEndDelay = 2f;

    public bool fighting;
    private bool dodgeWindow;
    private bool playerReady;
    private bool enemyReady;
    private bool lastHitHeavy;
    private bool playerFollows;
    private int aiStep;
    private int playerStep;
    private int startGap;
    private float aiStartZ;
    private int playerWinCount;
    private int enemyWinCount;

    private static readonly StanceType[] stances = { StanceType.Normal, StanceType.Lower, StanceType.Upper };

    void Awake()
    {
        foreach (WinsIndicator w in playerWins.Concat(enemyWins))
        {
            w.SetDefault();
        }
    }

    void Update()
    {
        playerGui.ShowResources(ResourcesManager.Instance.player);
        enemyGui.ShowResources(ResourcesManager.Instance.enemy);
    }

    void SetupFighters(string nameP1, bool femaleP1, string nameAI, bool femaleAI)
    {
        playerGui.ShowName(nameP1);
        enemyGui.ShowName(nameAI);
        BattleP1.Instance.SetRuntimeAnimatorController(battleController);
        BattleP1.Instance.SetFemale(femaleP1);
        BattleAI.Instance.SetRuntimeAnimatorController(battleController);
        BattleAI.Instance.SetFemale(femaleAI);

        aiStartZ = BattleAI.Instance.transform.localPosition.z;
        aiStep = 0;
        startGap = playerStep = (int)Math.Round((BattleP1.Instance.transform.localPosition.z - aiStartZ) / stepDistance);
        playerReady = enemyReady = dodgeWindow = playerFollows = false;
        RefreshButtons();
    }

    public void StartIntro(string nameP1, bool femaleP1, string nameAI, bool femaleAI)
    {
        if (!LocationsManager.Instance.isIntroAvailable)
        {
            Debug.Log("Intro skipped: forbidden at this location");
            NoIntroStart(nameP1, femaleP1, nameAI, femaleAI);
            return;
        }

        SetupFighters(nameP1, femaleP1, nameAI, femaleAI);
        BattleP1.Instance.effects.HideSword();
        BattleAI.Instance.effects.HideSword();
        Camera.main.GetComponent<CameraIntro>().enabled = true;
        BattleP1.Instance.GetAnimator().Play("Intro");
        BattleAI.Instance.GetAnimator().Play("Intro");
    }

    public void NoIntroStart(string nameP1, bool femaleP1, string nameAI, bool femaleAI)
    {
        SetupFighters(nameP1, femaleP1, nameAI, femaleAI);
        BattleP1.Instance.effects.EquipSword();
        BattleAI.Instance.effects.EquipSword();
        ReadyToFight();
    }

    public void FinishIntroEnemy()
    {
        enemyReady = true;
        if (playerReady) ReadyToFight();
    }

    public void FinishIntroPlayer()
    {
        playerReady = true;
        if (enemyReady) ReadyToFight();
    }

    void ReadyToFight()
    {
        if (PlayerPrefs.GetInt("NeedTutorial", 1) == 1)
        {
            tutorial.SetActive(true);
            Time.timeScale = 0;
        }
        else StartFight();
    }

    public void AfterTutorial()
    {
        StartFight();
    }

    void StartFight()
    {
        Camera.main.GetComponent<CameraIntro>().enabled = false;
        PlayerFollow follow = Camera.main.GetComponent<PlayerFollow>();
        follow.player = BattleP1.Instance.transform;
        follow.enabled = true;
        fighting = true;
        RefreshButtons();
        BattleAI.Instance.StartAlgorithm();
    }

    void RefreshButtons()
    {
        foreach (Button b in actionButtons)
        {
            b.interactable = fighting;
        }
        dodgeButton.interactable = fighting && dodgeWindow;
    }

    // The player's buttons.
    public void Attack() { if (fighting) BattleP1.Instance.Attack(false); }
    public void Heavy() { if (fighting) BattleP1.Instance.Attack(true); }
    public void Block() { if (fighting) BattleP1.Instance.Block(); }
    public void Dodge() { if (fighting && dodgeWindow) BattleP1.Instance.Dodge(); }
    public void Upper() { if (fighting) BattleP1.Instance.ChangeStance(StanceType.Upper); }
    public void Normal() { if (fighting) BattleP1.Instance.ChangeStance(StanceType.Normal); }
    public void Lower() { if (fighting) BattleP1.Instance.ChangeStance(StanceType.Lower); }

    /// <summary>
    /// Whether the fighter with this stepDirection (1 the AI, -1 the player) can take a step in
    /// direction (1 toward the other, -1 away): it stays inside the arena and in front of the other.
    /// </summary>
    public bool CanMove(int stepDirection, int direction)
    {
        if (stepDirection == 1)
        {
            int to = aiStep + direction;
            return to >= -stepsBehind && to < playerStep;
        }
        else
        {
            int to = playerStep - direction;
            return to <= startGap + stepsBehind && to > aiStep;
        }
    }

    /// <summary>
    /// Records a step. The AI reports its steps when done and is put on its step's spot; the player
    /// books its steps as they start.
    /// </summary>
    public void ConsiderMovement(int stepDirection, int direction)
    {
        bool allowed = CanMove(stepDirection, direction);
        if (stepDirection == -1)
        {
            if (allowed) playerStep -= direction;
            return;
        }

        if (allowed) aiStep += direction;
        Transform ai = BattleAI.Instance.transform;
        ai.localPosition = new Vector3(ai.localPosition.x, ai.localPosition.y, aiStartZ + aiStep * stepDistance);

        if (allowed && direction == -1 && playerFollows)
        {
            playerFollows = false;
            BattleP1.Instance.StepCloserWhenIdle();
        }
    }

    public bool AreWeInTheSameStance()
    {
        return PlayerStance() == BattleAI.Instance.currentStance;
    }

    public StanceType PlayerStance()
    {
        return BattleP1.Instance.currentStance;
    }

    /// <summary>
    /// A stance taken by neither fighter.
    /// </summary>
    public StanceType FreeStance()
    {
        return stances.First(s => s != PlayerStance() && s != BattleAI.Instance.currentStance);
    }

    public StanceType NotAiStance()
    {
        StanceType[] others = stances.Where(s => s != BattleAI.Instance.currentStance).ToArray();
        return others[UnityEngine.Random.Range(0, others.Length)];
    }

    public bool IsPlayerBlocking()
    {
        return BattleP1.Instance.blockActive;
    }

    public bool IsPlayerDodging()
    {
        return BattleP1.Instance.dodgeActive;
    }

    /// <summary>
    /// The AI's strike lands. playerPushedBack tells the AI to follow the player, false when the
    /// player died or the fight is over.
    /// </summary>
    public void PlayerGetHit(bool heavy, out bool playerPushedBack)
    {
        playerPushedBack = false;
        if (!fighting) return;

        bool crit = ResourcesManager.Instance.HitPlayer(heavy);
        Bleed(BattleP1.Instance.effects, heavy || crit);
        if (ResourcesManager.Instance.player.health <= 0)
        {
            BattleP1.Instance.Die();
            RoundEnd(false);
            return;
        }
        BattleP1.Instance.GetHit();
        playerPushedBack = true;
    }

    /// <summary>
    /// playerPushedBack: the player was pushed back a step.
    /// </summary>
    public void PlayerBreakBlock(bool heavy, out bool playerPushedBack)
    {
        BattleP1.Instance.effects.EmitSparks();
        playerPushedBack = BattleP1.Instance.BreakBlock();
    }

    /// <summary>
    /// The player's strike point: same stance and a held block breaks it, a dodge makes it miss,
    /// otherwise it hits.
    /// </summary>
    public void PlayerStrike(bool heavy)
    {
        if (!fighting) return;
        BattleAI ai = BattleAI.Instance;
        playerFollows = CanMove(1, -1);
        CloseDodgeWindow();

        if (AreWeInTheSameStance() && ai.blockActive)
        {
            ai.effects.EmitSparks();
            ai.AiBreakBlock();
            return;
        }

        if (ai.dodgeActive)
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.miss);
            return;
        }

        lastHitHeavy = heavy;
        bool crit = ResourcesManager.Instance.HitEnemy(heavy);
        Bleed(ai.effects, heavy || crit);
        if (ResourcesManager.Instance.enemy.health <= 0)
        {
            playerFollows = false;
            RoundEnd(true);
            ai.Die("Death");
            return;
        }
        ai.GetHit();
    }

    void Bleed(BattleEffects effects, bool much)
    {
        if (much) effects.EmitLotOfBlood();
        else effects.EmitLittleBlood();
    }

    public void EnableDodge()
    {
        dodgeWindow = true;
        RefreshButtons();
    }

    void CloseDodgeWindow()
    {
        dodgeWindow = false;
        RefreshButtons();
    }

    public void ButtonsChangesWhenHit()
    {
        RefreshButtons();
    }

    public void NotifyEnemyIdle()
    {
        CloseDodgeWindow();
    }

    /// <summary>
    /// A heavy hit keeps the AI stunned longer.
    /// </summary>
    public float AnimSpeedForAiHit()
    {
        return lastHitHeavy ? 0.75f : 1f;
    }

    void RoundEnd(bool playerWon)
    {
        fighting = false;
        dodgeWindow = false;
        RefreshButtons();
        ResourcesManager.Instance.StopRound();
        if (playerWon)
        {
            playerWins[playerWinCount++].SetWin();
            BattleP1.Instance.Break();
        }
        else
        {
            enemyWins[enemyWinCount++].SetWin();
            BattleAI.Instance.Break();
        }
        StartCoroutine(NextRoundAfterDelay(playerWon));
    }

    IEnumerator NextRoundAfterDelay(bool playerWon)
    {
        yield return new WaitForSeconds(roundEndDelay);
        if (playerWinCount == 2 || enemyWinCount == 2)
        {
            MainManager.Instance.playerWonBattle = playerWon;
            MainManager.Instance.GoToProcess(MainManager.GameProcess.EndBattle);
        }
        else MainManager.Instance.GoToProcess(MainManager.GameProcess.NextRound);
    }
}
