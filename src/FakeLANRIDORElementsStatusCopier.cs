/*
 * Mirrors one CoolTool flag onto this object's active state. Awake applies the current Crosspromo
 * or Youtube value and subscribes to the matching reset event, so later resets show or hide the
 * object. OnDestroy unsubscribes the handler again.
 */
using UnityEngine;
using System;

public class FakeLANRIDORElementsStatusCopier : MonoBehaviour
{
    [SerializeField] private LANRIDORElementType type;

    private Action<bool> activate;

    private void Awake()
    {
        // One delegate instance is kept so the handler added to CoolTool is the same object that
        // OnDestroy removes.
        activate = (isOn) => { gameObject.SetActive(isOn); };
        switch (type)
        {
            case LANRIDORElementType.Crosspromo:
                CoolTool.OnResetCrosspromo += activate;
                gameObject.SetActive(CoolTool.Crosspromo);
                break;
            case LANRIDORElementType.Youtube:
                CoolTool.OnResetYoutube += activate;
                gameObject.SetActive(CoolTool.Youtube);
                break;
            // RewardButton and PrivatePolicy fall through here, so such objects keep their editor
            // active state and subscribe to nothing.
            default: Debug.LogError("[GameObject]" + gameObject + ": Логика для этого типа элемента не написана"); break;
        }
    }

    private void OnDestroy()
    {
        // Both events are cleared because removing a handler that was never added does nothing.
        CoolTool.OnResetCrosspromo -= activate;
        CoolTool.OnResetYoutube -= activate;
    }

    private enum LANRIDORElementType
    {
        Crosspromo,
        Youtube,
        RewardButton,
        PrivatePolicy
    }
}
