/*
 * On enable, registers itself as ShowHide's only menu; StartGame opens MainManager.screenFirst.
 */
using UnityEngine;
using GURLs;

public class ScreenMainMenu : MonoBehaviour
{
    private void OnEnable()
    {
        FindObjectOfType<ShowHide>().menu = new[] { gameObject };
    }
    public void StartGame()
    {
        MainManager.Instance.GoToScreen(MainManager.Instance.screenFirst);
    }
}
