using UnityEngine;

public class AiSetupSelector : MonoBehaviour
{
    private static AiSetupSelector _instance;

    public static AiSetupSelector Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AiSetupSelector>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Defaults come from the scene; the ai_setup sheet replaces them when it has rows.
    /// </summary>
    public AiSetup[] setups;

    public AiSetup GetRandom()
    {
        return setups[Random.Range(0, setups.Length)];
    }

    public void OverrideSetupsFromTable(AiTableSetup[] rows)
    {
        if (rows == null || rows.Length == 0) return;

        setups = rows;
    }
}
