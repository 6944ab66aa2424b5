// Stand-in for the publisher SDK's back-button menu component; only the member the game sets.
using UnityEngine;

namespace GURLs
{
    public class ShowHide : MonoBehaviour
    {
        public GameObject[] menu;
    }
}
