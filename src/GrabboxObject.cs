/*
 * Collision box that removes its sprite at start unless debugBool is set.
 */
using UnityEngine;

public class GrabboxObject : CollisionDetector
{
    void Start()
    {
        if(!debugBool)
            Destroy(GetComponent<SpriteRenderer>());
    }
}
