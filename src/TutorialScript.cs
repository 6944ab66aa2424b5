/*
 * Shows tutorial panels one at a time, starting from the first on each enable. After the last
 * panel it restores timeScale to 1, clears NeedTutorial, hides itself and calls
 * BattleManager.AfterTutorial.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    int stage;
    public GameObject[] panels;

    void OnEnable()
    {
        stage = 0;
        SwitchToPanel(stage);
    }

    void SwitchToPanel(int index)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(i == index);
        }
    }

    public void NextStage()
    {
        stage++;
        if (stage < panels.Length)
        {
            SwitchToPanel(stage);
        }
        else
        {
            Time.timeScale = 1;
            PlayerPrefs.SetInt("NeedTutorial", 0);
            gameObject.SetActive(false);
            BattleManager.Instance.AfterTutorial();
        }
    }
}
