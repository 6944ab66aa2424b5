using UnityEngine;

/// <summary>
/// One difficulty tile of the difficulty screen.
/// </summary>
public class DifficultyView : MonoBehaviour
{
    public int thisDifficulty;
    public GameObject recommended;
    public GameObject selected;

    public void SetSelected(bool isSelected)
    {
        selected.SetActive(isSelected);
    }

    public void OnClick()
    {
        ScreenDifficulty.Instance.ChooseDifficulty(thisDifficulty);
    }
}
