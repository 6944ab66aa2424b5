/*
 * Places this object at the player's position plus a fixed offset in every LateUpdate, after
 * movement, with a fixed world rotation; it disables itself once the player reference is gone.
 */
using UnityEngine;

public class PlayerFollow : MonoBehaviour
{
    public Transform player;

    public Vector3 offsetPos;
    public Vector3 offsetRot;

    void OnEnable()
    {
        if (player == null)
        {
            enabled = false;
            return;
        }

        transform.position = player.position + offsetPos;
        transform.rotation = Quaternion.Euler(offsetRot);
    }

    void LateUpdate()
    {
        if (player == null)
        {
            enabled = false;
            return;
        }

        transform.position = player.position + offsetPos;
        transform.rotation = Quaternion.Euler(offsetRot);
    }

}
