/*
 * Empty marker component that CopyFakeRewardActive looks up to decide its own visibility.
 */
using UnityEngine;

public class FakeRewardButton : MonoBehaviour
{
}
