/*
 * Collision box carrying one attack's hit values. At start it removes its sprite unless debugBool
 * is set, so only debug boxes stay visible.
 */
using UnityEngine;

public class HitboxObject : CollisionDetector
{
    [HideInInspector]public int filterID = 0;
    [HideInInspector]public float damage = 0;
    [HideInInspector]public float angle = 0;
    [HideInInspector]public float baseKnockback = 0;
    [HideInInspector]public float knockbackScaling = 0;
    [HideInInspector]public float fixedKnockback = 0;
    [HideInInspector]public string effect;
    /// <summary>
    /// ShieldObject.TakeHit adds this to the hit's damage before the 1.19 multiplier, so a hit can
    /// cost a shield extra health.
    /// </summary>
    [HideInInspector]public float shieldDamage = 0;
    [HideInInspector]public bool clang = false;
    [HideInInspector]public string sound;
    [HideInInspector]public int reflectId = 0;
    [HideInInspector]public int absorbId = 0;
    [HideInInspector]public bool blockable;
    [HideInInspector]public bool rebound = false;

    void Start()
    {
        if(!debugBool)
            Destroy(GetComponent<SpriteRenderer>());
    }
}
