/*
 * Builds the battle half of the scene for Scene.Build: the battle animation controller, the
 * effects on each fighter model, the battle and end screens, the camera behaviours and the battle
 * managers. BattleScreen wires each button and panel straight to BattleManager, PauseManager and
 * TutorialScript methods. Both camera behaviours start disabled, for BattleManager to switch.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle parts of the scene: the battle controller, the fighters' effects, the battle and
/// end screens, the camera's intro and follow, and the battle managers.
/// </summary>
public static partial class Scene
{
    public static RuntimeAnimatorController BattleController()
    {
        // BattleManager.SetupFighters sets this one controller on both fighters of a fight.
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        c.AddState("Idle", 1, next: null);
        // Event adds a named event at the given point of the state and returns the state, so calls
        // can chain.
        c.AddState("Intro", 3).Event(0.3f, "OnAnimEquipSword").Event(0.95f, "OnAnimReadyToFight");
        c.AddState("Attack", 1, "ATK Standart", "REWIND").Event(0.5f, "OnAnimAtkSt");
        c.AddState("Heavy Attack", 1.4f, "ATK Heavy", "REWIND").Event(0.6f, "OnAnimAtkHeavy");
        c.AddState("Block", 0.6f, "BLK", "REWIND").Event(0.4f, "OnAnimBlock");
        c.AddState("Dodge", 0.7f, "DODGE");
        c.AddState("Charge", 0.5f, "Force CHARGE");
        c.AddState("Hit", 0.8f);
        c.AddState("Death", 1.5f, next: null).Event(0.9f, "OnAnimDeath");
        return c;
    }

    public static void AddBattleParts(GameObject fighterPrefab)
    {
        BattleEffects effects = fighterPrefab.AddComponent<BattleEffects>();
        effects.sword = Child(fighterPrefab, "Sword");
        // Only the trail starts inactive; the sword, sparks and blood children start active.
        effects.trail = Child(fighterPrefab, "Trail", false);
        effects.sparks = Child(fighterPrefab, "Sparks").AddComponent<ParticleSystem>();
        // BattleManager.Bleed uses lotOfBlood for heavy or critical hits and littleBlood for the
        // rest.
        effects.littleBlood = Blood(fighterPrefab, "LittleBlood");
        effects.lotOfBlood = Blood(fighterPrefab, "LotOfBlood");
    }

    static BloodEmitter Blood(GameObject parent, string name)
    {
        GameObject blood = Child(parent, name);
        blood.AddComponent<ParticleSystem>();
        return blood.AddComponent<BloodEmitter>();
    }

    public static GameObject BattleScreen(RuntimeAnimatorController battleController)
    {
        GameObject screen = GameObject.CreatePrefab("ScreenBattle");
        BattleManager battle = screen.AddComponent<BattleManager>();
        battle.battleController = battleController;
        // The side prefix keeps names apart in Host.Show, which prints lines such as
        // "PlayerHealth:" and "EnemyHealth:".
        battle.playerGui = Gui(screen, "Player");
        battle.enemyGui = Gui(screen, "Enemy");
        // Two indicators per side match BattleManager ending the battle when a side reaches two
        // wins; each round won fills that side's next indicator.
        battle.playerWins = new[] { Wins(screen, "PlayerWin1"), Wins(screen, "PlayerWin2") };
        battle.enemyWins = new[] { Wins(screen, "EnemyWin1"), Wins(screen, "EnemyWin2") };
        // RefreshButtons makes these six interactable only while fighting. Dodge also needs the
        // open dodge window.
        battle.actionButtons = new[]
        {
            AddButton(screen, "Attack", battle.Attack),
            AddButton(screen, "Heavy", battle.Heavy),
            AddButton(screen, "Block", battle.Block),
            AddButton(screen, "Upper", battle.Upper),
            AddButton(screen, "Normal", battle.Normal),
            AddButton(screen, "Lower", battle.Lower),
        };
        battle.dodgeButton = AddButton(screen, "Dodge", battle.Dodge);

        PauseManager pause = screen.AddComponent<PauseManager>();
        // Pause passes true and Resume passes false to the same SetPause.
        AddButton(screen, "Pause", pause.SetPause, true);
        pause.panelPause = Child(screen, "PausePanel", false);
        AddText(pause.panelPause, "PauseTitle", "PAUSE");
        AddButton(pause.panelPause, "Resume", pause.SetPause, false);
        AddButton(pause.panelPause, "Replay", pause.Replay);
        AddButton(pause.panelPause, "Menu", pause.ToMenu);

        battle.tutorial = Child(screen, "Tutorial", false);
        TutorialScript tutorial = battle.tutorial.AddComponent<TutorialScript>();
        string[] tips =
        {
            "Attack and Heavy strike; a heavy strike costs more stamina.",
            "Block in the enemy's stance; a strike in the same stance breaks it.",
            "Dodge while the enemy attacks. Upper, Normal and Lower change your stance.",
        };
        // There is one panel per tip. All panels have a button named "Next", so Host.Click presses
        // the first one that is active and interactable.
        tutorial.panels = new GameObject[tips.Length];
        for (int i = 0; i < tips.Length; i++)
        {
            tutorial.panels[i] = Child(battle.tutorial, "TutorialPanel" + (i + 1));
            AddText(tutorial.panels[i], "Tip", tips[i]);
            AddButton(tutorial.panels[i], "Next", tutorial.NextStage);
        }
        return screen;
    }

    static FighterGui Gui(GameObject screen, string side)
    {
        GameObject group = Child(screen, side + "Gui");
        FighterGui gui = group.AddComponent<FighterGui>();
        gui.nameText = AddText(group, side + "Name");
        gui.stanceText = AddText(group, side + "Stance");
        gui.healthText = AddText(group, side + "Health");
        gui.staminaText = AddText(group, side + "Stamina");
        return gui;
    }

    static WinsIndicator Wins(GameObject screen, string name)
    {
        WinsIndicator wins = AddImage(screen, name).gameObject.AddComponent<WinsIndicator>();
        wins.noWin = Blank("NoWin");
        wins.win = Blank("Win");
        return wins;
    }

    public static GameObject EndScreen()
    {
        GameObject screen = GameObject.CreatePrefab("ScreenEndBattle");
        ScreenEndBattle end = screen.AddComponent<ScreenEndBattle>();
        // The title starts with the lose sprite; the win sprite is held apart in WinSprite.
        end.TitleImage = AddImage(screen, "Title", Blank("LoseTitle"));
        end.WinSprite = Blank("WinTitle");
        end.winOrLose = AddText(screen, "WinOrLose");
        end.rewardText = AddText(screen, "Reward");
        AddButton(screen, "Replay", end.Replay);
        AddButton(screen, "Menu", end.ToMenu);
        return screen;
    }

    public static void SetupCamera(GameObject camera)
    {
        // StartIntro enables CameraIntro; StartFight disables it again and enables PlayerFollow.
        camera.AddComponent<CameraIntro>().enabled = false;
        PlayerFollow follow = camera.AddComponent<PlayerFollow>();
        // Behind and above the player, who looks toward -z.
        follow.offsetPos = new Vector3(1.5f, 2, 3.5f);
        // The yaw of 195 is the player's facing of 180 turned 15 degrees more, and the pitch of 15
        // looks down.
        follow.offsetRot = new Vector3(15, 195, 0);
        follow.enabled = false;
    }

    public static void AddBattleManagers(GameObject managers)
    {
        managers.AddComponent<ResourcesManager>();
        managers.AddComponent<StanceAnimationUtility>().secToChangeStance = 0.3f;
        // GetRandom picks one of these two setups at random. A non-empty ai_setup table replaces
        // both; the values are percentages.
        managers.AddComponent<AiSetupSelector>().setups = new[]
        {
            new AiSetup { toHeavyAttack = 30, toDodgeInsteadOfBlock = 30, toAttackAfterRepeatStance = 60, toRepeatStance = 40, toStanceResponseAfterAttack = 50, toChangeStanceBeforeAttack = 40 },
            new AiSetup { toHeavyAttack = 50, toDodgeInsteadOfBlock = 20, toAttackAfterRepeatStance = 70, toRepeatStance = 30, toStanceResponseAfterAttack = 40, toChangeStanceBeforeAttack = 30 },
        };
    }
}
