/*
 * Result screen after a battle. On enable it registers itself as ShowHide's only menu and shows
 * win or lose text, using WinSprite as the title only on a win. It also prints
 * MainManager.EndBattleMoney. Each button sends an event through LANRIDORFlurry, suffixed with
 * MainManager.GetPostfix, and then starts the replay or back-to-menu process.
 */
using UnityEngine;
using UnityEngine.UI;
using GURLs;

public class ScreenEndBattle : MonoBehaviour
{
    public Text winOrLose;
    public Text rewardText;
    public Image TitleImage;
    public Sprite WinSprite;

    private void OnEnable()
    {
        FindObjectOfType<ShowHide>().menu = new[] { gameObject };
        winOrLose.text = MainManager.Instance.playerWonBattle ? "YOU WIN!" : "YOU LOSE!";
        if (MainManager.Instance.playerWonBattle)
            TitleImage.sprite = WinSprite;
        rewardText.text = MainManager.Instance.EndBattleMoney().ToString();
    }
    public void Replay()
    {
        LANRIDORFlurry.Instance.pSetEventStr("Tap Replay" + MainManager.GetPostfix());
        MainManager.Instance.GoToProcess(MainManager.GameProcess.Replay);
    }

    public void ToMenu()
    {
        LANRIDORFlurry.Instance.pSetEventStr("Tap Main Menu" + MainManager.GetPostfix());
        MainManager.Instance.GoToProcess(MainManager.GameProcess.GameToMenu);
    }
}
