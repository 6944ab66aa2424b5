using System;

/// <summary>
/// One row of the ai_setup sheet: one AI setup.
/// </summary>
[Serializable]
public class AiTableSetup
{
    public int toHeavyAttack;
    public int toDodgeInsteadOfBlock;
    public int toAttackAfterRepeatStance;
    public int toRepeatStance;
    public int toStanceResponseAfterAttack;
    public int toChangeStanceBeforeAttack;
}
