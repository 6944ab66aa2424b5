/*
 * Holds a fighter's visual pieces (sword, weapon trail, sparks and two blood emitters) and toggles
 * or fires them on request. The trail is switched off on every enable.
 */
using UnityEngine;

public class BattleEffects : MonoBehaviour
{
    public GameObject sword;
    public GameObject trail;
    public ParticleSystem sparks;
    public BloodEmitter littleBlood;
    public BloodEmitter lotOfBlood;

    private void OnEnable()
    {
        SetTrail(false);
    }

    public void SetTrail(bool status)
    {
        trail.SetActive(status);
    }

    public void HideSword()
    {
        sword.SetActive(false);
    }

    public void EquipSword()
    {
        sword.SetActive(true);
    }

    public void EmitSparks()
    {
        // Stopping first makes a new burst restart from the beginning if sparks are still playing.
        if (sparks.isPlaying) sparks.Stop();
        sparks.Play();
    }

    public void EmitLittleBlood()
    {
        littleBlood.Emit();
    }

    public void EmitLotOfBlood()
    {
        lotOfBlood.Emit();
    }
}
