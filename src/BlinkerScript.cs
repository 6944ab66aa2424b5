using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The fade between screens: once activated it fades out, calls functionToCall, fades back in and
/// deactivates itself. It runs on unscaled time, so it also works while the game is paused.
/// </summary>
public class BlinkerScript : MonoBehaviour
{
    public UnityEvent functionToCall = new UnityEvent();
    public Image fade;

    const float duration = 0.5f;
    float progress;
    bool called;

    void OnEnable()
    {
        progress = 0;
        called = false;
    }

    void Update()
    {
        progress += Time.unscaledDeltaTime;
        if (!called && progress >= duration / 2)
        {
            called = true;
            functionToCall.Invoke();
        }
        if (fade != null)
        {
            fade.color = new Color(0, 0, 0, (called ? duration - progress : progress) / (duration / 2));
        }
        if (progress >= duration)
        {
            gameObject.SetActive(false);
        }
    }
}
