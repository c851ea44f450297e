/*
 * Adds no members, so all of a projectile's behaviour comes from InteractableObject.
 */
using UnityEngine;

public class Projectile : InteractableObject
{
}
