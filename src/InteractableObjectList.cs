/*
 * Keeps shared registries of live interactable objects and characters, prefabs and materials
 * loaded from Resources, and one shared random generator, and resolves how one attacker's boxes
 * meet every other object. TestForCollisions is called with a single attacker. If it holds a grab
 * target, it hits that target directly. Otherwise, for each registered object, it tests hitbox
 * against hitbox for clashes, then hitbox against an active shield, then hitbox against hurtboxes,
 * and finally grabbox against hurtboxes. Attack adds stale-scaled damage, gets launch strength and
 * direction from GetKnockbackAndAngle, and queues hitstun on the victim. Filters stored on the
 * attacker keep a hitbox from striking the same victim again.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InteractableObjectList
{

    /// <summary>
    /// TestForCollisions scans this registry, so an object that is not in it is never tested as a
    /// victim.
    /// </summary>
    public static List<InteractableObject> objectList = new List<InteractableObject>();

    public static List<Character> characterList = new List<Character>();

    /// <summary>
    /// Loaded once, when the class is first used; Resources.Load returns null if nothing exists at
    /// the path.
    /// </summary>
    public static GameObject shieldReference = Resources.Load<GameObject>("Generic/ShieldObject");

    public static GameObject hurtboxObjectReference = Resources.Load<GameObject>("Generic/HurtboxObject");
    public static GameObject hitboxObjectReference = Resources.Load<GameObject>("Generic/HitboxObject");
    public static GameObject grabboxObjectReference = Resources.Load<GameObject>("Generic/GrabboxObject");

    public static GameObject madotsukiObject = Resources.Load<GameObject>("Characters/Madotsuki/MadotsukiObject");

    public static PhysicsMaterial2D knockbackBouncer = Resources.Load<PhysicsMaterial2D>(@"PhysicsMaterials/KnockbackBouncer");

    public static GameObject icicleObject = Resources.Load<GameObject>("Characters/Madotsuki/IcicleObject");
    public static GameObject lightningObject = Resources.Load<GameObject>("Characters/Madotsuki/LightningObject");

    public static Material desatMaterial = Resources.Load<Material>(@"Materials/Desaturation");

    /// <summary>
    /// A single shared System.Random, so callers draw from one sequence instead of creating
    /// generators of their own.
    /// </summary>
    public static System.Random randomizer = new System.Random();

    /// <summary>
    /// Resolves at most one interaction per victim per call: a clash, a shield hit, a hurtbox hit
    /// or a grab. Victims are visited in registry order.
    /// </summary>
    public static void TestForCollisions(InteractableObject interactingObject)
    {
        bool collision = false;
        int hitboxID = 0;

        // While a grab target is held, only the first hitbox is used and only against the held
        // object. The registry scan is skipped, so nothing else can be hit during a grab.
        if (interactingObject.grabTarget != null && interactingObject.hitboxObjectArray.Count > 0)
        {
            InteractableObject grabTarget = interactingObject.grabTarget.GetComponent<InteractableObject>();
            GameObject hitboxObject = interactingObject.hitboxObjectArray[0];

            // A throw applies full knockback and then releases the target by unparenting it. Any
            // other hitbox used during the grab only adds damage, because setKnockback is false.
            if (interactingObject.AnimHasTag("throw"))
            {
                Attack(interactingObject, hitboxObject, grabTarget, null);
                interactingObject.grabTarget.transform.parent = null;
                interactingObject.grabTarget = null;
            }
            else
            {
                Attack(interactingObject, hitboxObject, grabTarget, null, false);
            }

            return;
        }

        foreach (InteractableObject victim in objectList) {
            // Each victim is tested afresh; a hit, clash or grab on one does not skip the next.
            collision = false;
            // Skips the attacker itself, its owner, objects it owns, and siblings with the same
            // owner. The null check keeps every pair of unowned objects from being treated as
            // siblings.
            if (interactingObject == victim || interactingObject.owner == victim.gameObject || victim.owner == interactingObject.gameObject || (interactingObject.owner != null && interactingObject.owner == victim.owner))
            {
                continue;
            }

            foreach (GameObject hitboxObject in interactingObject.hitboxObjectArray)
            {
                hitboxID = hitboxObject.GetComponent<HitboxObject>().filterID;

                // A victim already struck by a hitbox with this filter ID, or stopped by a clash,
                // is skipped for this hitbox.
                if ((interactingObject.hitboxFilter.ContainsKey(hitboxID) && interactingObject.hitboxFilter[hitboxID].Contains(victim)) || interactingObject.targetFilterList.Contains(victim))
                {
                    continue;
                }

                foreach (GameObject victimHitboxObject in victim.hitboxObjectArray)
                {
                    // A clash needs both hitboxes flagged clang and overlapping each other.
                    if (hitboxObject.GetComponent<HitboxObject>().clang && victimHitboxObject.GetComponent<HitboxObject>().clang && hitboxObject.GetComponent<HitboxObject>().CollidesWith(victimHitboxObject.GetComponent<HitboxObject>()))
                    {
                        float clashDamage = GetDamage(interactingObject, hitboxObject, victim);
                        float victimClashDamage = GetDamage(victim, victimHitboxObject, interactingObject);

                        // Each side is stopped unless its damage beats the other's by more than 9.
                        // Example: at 12 vs 5, 12-9=3 ≤ 5 and 5-9=-4 ≤ 12, so both are stopped. At
                        // 20 vs 5, only the weaker victim is stopped, and the attacker stays
                        // unfiltered for later calls.
                        if (clashDamage - 9 <= victimClashDamage)
                        {
                            // A rebound is queued only for hitboxes marked rebound and outside
                            // aerial animations, with the clash damage as its parameter.
                            if (hitboxObject.GetComponent<HitboxObject>().rebound && !interactingObject.AnimHasTag("aerial"))
                            {
                                interactingObject.queuedAnimationTag = "rebound";
                                interactingObject.queuedAnimationParameter = clashDamage;
                            }

                            // Puts the victim on the attacker's target filter, which the check
                            // above uses to skip it for every hitbox of this attacker.
                            interactingObject.targetFilterList.Add(victim);
                        }

                        if (victimClashDamage - 9 <= clashDamage)
                        {
                            if (victimHitboxObject.GetComponent<HitboxObject>().rebound && !victim.AnimHasTag("aerial"))
                            {
                                victim.queuedAnimationTag = "rebound";
                                victim.queuedAnimationParameter = victimClashDamage;
                            }

                            victim.targetFilterList.Add(interactingObject);
                        }

                        // A clash ends testing for this victim, so the clashing hitbox cannot also
                        // reach a hurtbox in the same call.
                        collision = true;
                        break;
                    }
                }

                if (collision)
                {
                    break;
                }
                
                // An active shield absorbs a blockable hitbox before any hurtbox test, so the hit
                // is filtered and costs the shield health instead of dealing damage.
                if (victim.shieldObject != null && victim.shieldObject.GetComponent<ShieldObject>().activeBool && hitboxObject.GetComponent<HitboxObject>().blockable
                    && hitboxObject.GetComponent<HitboxObject>().CollidesWith(victim.shieldObject.GetComponent<CollisionDetector>()))
                {
                    AttackShield(interactingObject, hitboxObject, victim);
                    if (!interactingObject.hitboxFilter.ContainsKey(hitboxID))
                    {
                        interactingObject.hitboxFilter.Add(hitboxID, new List<InteractableObject>());
                    }
                    interactingObject.hitboxFilter[hitboxID].Add(victim);

                    collision = true;
                }
                else
                {
                    foreach (GameObject hurtboxObject in victim.hurtboxObjectArray)
                    {
                        if (hitboxObject.GetComponent<HitboxObject>().CollidesWith(hurtboxObject.GetComponent<HurtboxObject>()))
                        {
                            // An invincible victim takes no attack, but the hitbox is still
                            // filtered below. While that entry remains, the hitbox will not strike
                            // this victim later, even after invincibility ends.
                            if (victim.invincibleTimer <= 0)
                            {
                                Attack(interactingObject, hitboxObject, victim, hurtboxObject);
                            }

                            // The filter list for this ID is created on first use.
                            if (!interactingObject.hitboxFilter.ContainsKey(hitboxID))
                            {
                                interactingObject.hitboxFilter.Add(hitboxID, new List<InteractableObject>());
                            }
                            interactingObject.hitboxFilter[hitboxID].Add(victim);

                            collision = true;
                            break;
                        }
                    }
                }

                if (collision)
                {
                    break;
                }
            }

            // Grabs are tried only when no hitbox made contact with this victim. The first
            // overlapping grabbox sets grabTarget, which StartGame then turns into a hold.
            if (!collision)
            {
                foreach (GameObject grabboxObject in interactingObject.grabboxObjectArray)
                {
                    foreach (GameObject hurtboxObject in victim.hurtboxObjectArray)
                    {
                        if (grabboxObject.GetComponent<GrabboxObject>().CollidesWith(hurtboxObject.GetComponent<HurtboxObject>()))
                        {
                            interactingObject.grabTarget = victim.gameObject;
                            collision = true;
                            break;
                        }
                    }

                    if (collision)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A thin wrapper: the damage value comes entirely from the attacker's CalculateDamage.
    /// </summary>
    public static float GetDamage(InteractableObject interactingObject, GameObject hitbox, InteractableObject otherObject, GameObject hurtbox = null)
    {
        return interactingObject.CalculateDamage(hitbox, otherObject, hurtbox);
    }

    /// <summary>
    /// Returns {knockback, angle}. Angles 361–363 are codes resolved here. A result above 360 marks
    /// an absolute direction that Attack reduces and applies with facing 1.
    /// </summary>
    public static float[] GetKnockbackAndAngle(InteractableObject interactingObject, GameObject hitbox, InteractableObject otherObject, float newDamage, float staleMoveNegation, GameObject hurtbox = null)
    {
        float knockback = interactingObject.CalculateKnockback(hitbox, otherObject, newDamage, staleMoveNegation, hurtbox);
        float angle = interactingObject.CalculateKnockbackAngle(hitbox, otherObject, hurtbox);

        //Grounded vs. Aerial, Meteor vs. Spike
        if (angle == 361)
        {
            if (otherObject.isGrounded)
            {
                // Grounded example: knockback 74 gives ((74-60)/28)*40 = 20 degrees. At 60 or less
                // the angle is 0, and at 88 or more it is 40.
                if (knockback <= 60)
                {
                    angle = 0;
                }
                else if (knockback >= 88)
                {
                    angle = 40;
                }
                else
                {
                    angle = ((knockback - 60) / 28) * 40;
                }
            }
            else
            {
                angle = 91 - 45.7363f;
            }
        }
        //Meteor
        else if (angle == 362)
        {
            // The angle from the horizontal of the direction from hitbox to target. The added 360
            // marks it as absolute. Attack strips it and forces facing to 1.
            angle = Vector2.Angle(new Vector2(1, 0), otherObject.transform.position - hitbox.transform.position) + 360;
        }
        //Spike
        else if (angle == 363)
        {
            //flipped turnabout-style: the direction from target back to hitbox
            angle = Vector2.Angle(new Vector2(1, 0), hitbox.transform.position - otherObject.transform.position) + 360;
        }

        return new float[] { knockback, angle };
    }

    /// <summary>
    /// Example: knockback 48 becomes a velocity of 2.
    /// </summary>
    public static float KnockbackToVelocity(float knockback)
    {
        return knockback / 24;
    }

    /// <summary>
    /// Damage is applied even when setKnockback is false. The attacker is marked staled in either
    /// case.
    /// </summary>
    public static void Attack(InteractableObject interactingObject, GameObject hitbox, InteractableObject otherObject, GameObject hurtbox = null, bool setKnockback = true)
    {
        float newDamage = GetDamage(interactingObject, hitbox, otherObject, hurtbox); //get how much damage the coming attack is worth
        float staleMoveNegation = interactingObject.GetStaleMoveNegationMultiplier(string.Empty); //get the staleness modifier for the coming attack
        // Example: 10 damage with a stale multiplier of 0.9 adds 9.
        otherObject.damage += (newDamage * staleMoveNegation); //apply the damage

        // The damage total is capped at 999.
        if (otherObject.damage > 999) //going over 999%... tsk, tsk, tsk
        {
            otherObject.damage = 999;
        }
        otherObject.UpdateText();

        if (setKnockback)
        {
            //BEGIN KNOCKBACK CALCULATIONS
            float[] knockbackAndAngle = GetKnockbackAndAngle(interactingObject, hitbox, otherObject, newDamage, staleMoveNegation, hurtbox);
            float knockback = knockbackAndAngle[0];
            float angle = knockbackAndAngle[1];
            //END KNOCKBACK CALCULATIONS

            //BEGIN KNOCKBACK QUEUEING

            otherObject.queuedAnimationTag = "hitstun";
            // Set before the conversion below, so the hitstun parameter is in knockback units, not
            // velocity.
            otherObject.queuedAnimationParameter = knockback;

            knockback = KnockbackToVelocity(knockback);

            int knockbackFacing = interactingObject.facing;
            // Only the meteor and spike branches produce angles above 360. For example, 405
            // becomes 45 with facing 1, so the direction no longer mirrors with the attacker's
            // facing.
            if (angle > 360)
            {
                angle = angle % 360;
                knockbackFacing = 1;
            }

            otherObject.SetInitialKnockback(knockback, angle, knockbackFacing); //set knockback; 

            //END KNOCKBACK QUEUEING
        }

        interactingObject.staled = true;
    }

    /// <summary>
    /// Shield damage skips the stale multiplier and leaves the victim's damage total unchanged.
    /// </summary>
    public static void AttackShield(InteractableObject interactingObject, GameObject hitbox, InteractableObject otherObject)
    {
        float newDamage = GetDamage(interactingObject, hitbox, otherObject);
        otherObject.shieldObject.GetComponent<ShieldObject>().TakeHit(hitbox, newDamage);
    }
}
