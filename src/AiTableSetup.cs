using System;

/// <summary>
/// One row of the ai_setup sheet: one AI setup.
/// </summary>
[Serializable]
public class AiTableSetup : AiSetup
{
}
