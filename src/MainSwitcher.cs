/*
 * Keeps one child ImageSwitcher switched on. On enable it collects the direct children's switchers
 * once, then selects normal.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class MainSwitcher : MonoBehaviour
{
    private List<ImageSwitcher> switchers;
    public ImageSwitcher normal;

    private void OnEnable()
    {
        if (switchers == null)
        {
            switchers = transform.Cast<Transform>().Select(p => p.GetComponent<ImageSwitcher>()).Where(p => p).ToList();
        }
        SwitchTo(normal);
    }

    public void SwitchTo(ImageSwitcher target)
    {
        switchers.ForEach(i => i.Default());
        // First throws if target is not one of the collected direct-child switchers.
        switchers.First(p => p == target).Switch();
    }
}
