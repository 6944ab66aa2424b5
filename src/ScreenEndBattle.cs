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
        // Each enable makes this screen the only entry in ShowHide.menu.
        UnityEngine.Object.FindObjectOfType<ShowHide>().menu = new GameObject[1]
        {
      this.gameObject
        };
        this.winOrLose.text = !MainManager.Instance.playerWonBattle ? "YOU LOSE!" : "YOU WIN!";
        if (MainManager.Instance.playerWonBattle)
            this.TitleImage.sprite = this.WinSprite;
        this.rewardText.text = MainManager.Instance.EndBattleMoney().ToString();
    }
    public void Replay()
    {
        // The event name gets MainManager's postfix appended.
        LANRIDORFlurry.Instance.pSetEventStr("Tap Replay" + MainManager.GetPostfix());
        MainManager.Instance.GoToProcess(MainManager.GameProcess.Replay);
    }

    public void ToMenu()
    {
        LANRIDORFlurry.Instance.pSetEventStr("Tap Main Menu" + MainManager.GetPostfix());
        MainManager.Instance.GoToProcess(MainManager.GameProcess.GameToMenu);
    }
}
