/*
 * Toggles the in-fight pause: freezes time, records Pause or Fight on MainManager, and hands this
 * panel to ShowHide. Replay and exit stop the round's resources before asking MainManager to queue
 * the transition.
 */
using GURLs;
using UnityEngine;

public class PauseManager: MonoBehaviour
{
    public GameObject panelPause;

    public void SetPause(bool state)
    {
        panelPause.SetActive(state);
        Time.timeScale = state ? 0 : 1;
        MainManager.Instance.CurrentProcess = state ? MainManager.GameProcess.Pause : MainManager.GameProcess.Fight;
        FindObjectOfType<ShowHide>().menu = new[] { state ? gameObject : null };

        if(state) 
        {
            GBNHZshow.Instance.Show("pause");
        }
    }

    public void Replay()
    {
        ResourcesManager.Instance.StopRound();
        MainManager.Instance.GoToProcess(MainManager.GameProcess.Replay);
    }

    public void ToMenu()
    {
        ResourcesManager.Instance.StopRound();
        MainManager.Instance.GoToProcess(MainManager.GameProcess.GameToMenu);
    }

}
