using UnityEngine;

/// <summary>
/// Switches a fighter's stance through the animator float "Stance".
/// </summary>
public class StanceAnimationUtility : MonoBehaviour
{
    private static StanceAnimationUtility _instance;

    public static StanceAnimationUtility Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<StanceAnimationUtility>();
            }
            return _instance;
        }
    }

    public float secToChangeStance = 0.3f;

    /// <summary>
    /// True when a switch starts; false for None or when the animator is not in Idle.
    /// </summary>
    public bool SwitchToStance(Animator anim, StanceType stance)
    {
        if (stance == StanceType.None || !anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) return false;
        anim.SetFloat("Stance", (float)stance);
        return true;
    }

    public void InstantSwitch(Animator anim, StanceType stance)
    {
        anim.SetFloat("Stance", (float)stance);
    }
}
