using System;
using UnityEngine;

/// <summary>
/// While enabled, circles the camera around the middle of the two battle marks (intro of a fight).
/// </summary>
public class CameraIntro : MonoBehaviour
{
    public float radius = 5f;
    public float height = 2f;
    public float pitch = 12f;
    public float degreesPerSecond = 40f;
    public float startAngle = 90f;

    float angle;

    void OnEnable()
    {
        angle = startAngle;
    }

    void LateUpdate()
    {
        Vector3 center = (BattleFighters.Instance.posP1.position + BattleFighters.Instance.posAI.position) * 0.5f;
        angle += degreesPerSecond * Time.deltaTime;
        double rad = angle * Math.PI / 180;
        // Looking at the center from this point needs a yaw of -angle.
        transform.position = center + new Vector3((float)Math.Sin(rad) * radius, height, -(float)Math.Cos(rad) * radius);
        transform.rotation = Quaternion.Euler(pitch, -angle, 0);
    }
}
