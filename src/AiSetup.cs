using System;

/// <summary>
/// Decision percentages of BattleAI (0 never, 100 always).
/// </summary>
[Serializable]
public class AiSetup
{
    public int toHeavyAttack;
    public int toDodgeInsteadOfBlock;
    public int toAttackAfterRepeatStance;
    public int toRepeatStance;
    public int toStanceResponseAfterAttack;
    public int toChangeStanceBeforeAttack;
}
