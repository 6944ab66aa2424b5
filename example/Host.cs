using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part for the command loop and the tests: loads the scene, presses buttons by
/// name, runs frames and prints the screen as text.
/// </summary>
public static class Host
{
    /// <summary>
    /// Loads the scene anew and runs frames until the main menu shows.
    /// </summary>
    public static void Load()
    {
        if (SceneManager.sceneCountInBuildSettings == 0)
        {
            Scene.Register();
        }
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
        Engine.Step();
        for (int frame = 0; frame < 600 && UnityEngine.Object.FindObjectOfType<ScreenMainMenu>() == null; frame++)
        {
            Engine.Step();
        }
        // One more frame, so the menu's behaviours have had their Start.
        Engine.Step();
    }

    /// <summary>
    /// Presses the active, interactable button of that name, then runs one second of frames.
    /// </summary>
    public static bool Click(string name)
    {
        Button button = Visible().OfType<Button>().FirstOrDefault(b => b.name == name && b.interactable);
        if (button == null)
        {
            return false;
        }
        button.onClick.Invoke();
        Wait(1);
        return true;
    }

    public static void Wait(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
        {
            Engine.Step();
        }
    }

    /// <summary>
    /// Each active Text as "name: text", each active Button as [name], marked when not interactable,
    /// each active Image with a sprite as "name: sprite", and each stat bar's cells on one line.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (Component component in Visible())
        {
            if (component is Text text)
            {
                screen.AppendLine(text.name + ": " + text.text);
            }
            else if (component is Button button)
            {
                screen.AppendLine("[" + button.name + "]" + (button.interactable ? "" : " (not interactable)"));
            }
            else if (component is OneStatView stat)
            {
                screen.AppendLine(stat.name + ": " + string.Join(" ", stat.imgParent.Cast<Transform>().Select(cell => cell.GetComponent<Image>().sprite?.name)));
            }
            else if (component is Image image && image.sprite != null && image.GetComponentInParent<OneStatView>() == null)
            {
                screen.AppendLine(image.name + ": " + image.sprite.name);
            }
        }
        return screen.ToString();
    }

    static IEnumerable<Component> Visible()
    {
        Canvas canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
        return canvas == null ? Enumerable.Empty<Component>() : canvas.GetComponentsInChildren<Component>();
    }
}
