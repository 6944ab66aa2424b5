// Stand-in for the Unity engine (UnityEngine.UI): Graphic, Text, Image, Selectable and Button as plain state.
using UnityEngine.Events;

namespace UnityEngine.UI;

public abstract class Graphic : Behaviour
{
    public Color color = Color.white;
}

public class Text : Graphic
{
    public string text = "";
}

public class Image : Graphic
{
    public Sprite sprite;
}

public class Selectable : Behaviour
{
    public bool interactable = true;
}

// The host presses it with onClick.Invoke().
public class Button : Selectable
{
    public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick = new ButtonClickedEvent();
}
