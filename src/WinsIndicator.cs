/*
 * One win marker image that toggles between the noWin and win sprites; IsWin reads the state back
 * from the current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinsIndicator : MonoBehaviour
{
    public Sprite noWin;
    public Sprite win;

    Image image;
    void OnEnable()
    {
        image = GetComponent<Image>();
    }

    public void SetDefault()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        image.sprite = noWin;
    }

    public void SetWin()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        image.sprite = win;
    }

    public bool IsWin()
    {
        // Needs image to have been fetched already, by OnEnable or by one of the setters.
        return image.sprite == win;
    }
}
