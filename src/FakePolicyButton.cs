/*
 * Empty component that only marks the object it sits on.
 */
using UnityEngine;

public class FakePolicyButton : MonoBehaviour
{
}
