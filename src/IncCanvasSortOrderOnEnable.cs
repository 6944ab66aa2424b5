/*
 * Each enable raises the nearest parent Canvas's sorting order by one, cumulatively.
 */
using UnityEngine;

public class IncCanvasSortOrderOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponentInParent<Canvas>().sortingOrder++;
    }
}
