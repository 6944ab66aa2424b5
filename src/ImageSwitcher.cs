/*
 * One selectable image in a group run by a parent MainSwitcher. A click asks the parent to switch,
 * which resets every member through Default and calls Switch on this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ImageSwitcher : MonoBehaviour
{
    public Sprite[] sprites;
    public Sprite defaultSprite;
    private Image myImage;

    private MainSwitcher mainSwitch;

    void Start()
    {
        if (myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        mainSwitch = GetComponentInParent<MainSwitcher>();
    }

    public void OnClick()
    {
        mainSwitch.SwitchTo(this);
    }

    public void Switch()
    {
        if (myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        // Sorts by random keys to shuffle, then takes the first sprite that is not defaultSprite.
        // It throws if no such sprite exists.
        myImage.sprite = sprites.OrderBy(random => UnityEngine.Random.Range(0f, 1f)).First(p => p != defaultSprite);
    }

    public void Default()
    {
        if (myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        myImage.sprite = defaultSprite;
    }
}
