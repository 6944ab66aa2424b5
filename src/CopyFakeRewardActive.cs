/*
 * Whenever enabled, stays active only if a FakeRewardButton exists in the scene.
 */
using UnityEngine;

public class CopyFakeRewardActive : MonoBehaviour
{
    private void OnEnable()
    {
        gameObject.SetActive(FindObjectOfType<FakeRewardButton>());
    }
}
