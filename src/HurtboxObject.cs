/*
 * Collision box with damage and knockback multipliers; drops its sprite at start unless debugBool
 * is set.
 */
using UnityEngine;

public class HurtboxObject : CollisionDetector
{
    [HideInInspector]public float damageMultiplier;
    [HideInInspector]public float knockbackMultiplier;

    void Start()
    {
        if(!debugBool)
            Destroy(GetComponent<SpriteRenderer>());
    }
}
