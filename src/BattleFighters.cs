/*
 * Spawns the two fighters as children of this object, placed at the local pose of posP1 or posAI.
 * It then attaches the matching controller component, BattleP1 or BattleAI, to each new instance.
 * The singleton is found lazily in the scene.
 */
using UnityEngine;

public class BattleFighters : MonoBehaviour
{
    private static BattleFighters _instance;

    public static BattleFighters Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleFighters>();
            }
            return _instance;
        }
    }

    public Transform posP1;
    public Transform posAI;

    public void CreatePlayer(GameObject prefab)
    {
        // With worldPositionStays false, the prefab keeps its local values under this parent,
        // which are then overwritten with the marker's pose.
        GameObject player = Instantiate(prefab, this.transform, false);
        player.transform.localPosition = posP1.localPosition;
        player.transform.localRotation = posP1.localRotation;
        player.AddComponent<BattleP1>();
    }

    public void CreateAI(GameObject prefab)
    {
        GameObject enemy = Instantiate(prefab, this.transform, false);
        enemy.transform.localPosition = posAI.localPosition;
        enemy.transform.localRotation = posAI.localRotation;
        enemy.AddComponent<BattleAI>();
    }
}
