/*
 * Models a bubble shield bound to an owner: health sets its drawn size, powerShieldCounter sets
 * its opacity, and shieldStunCounter pauses both the health drain and the power-shield countdown.
 * Character.Awake instantiates the shield and sets owner before Start runs, and Start needs that
 * to parent the shield to the owner. UpdateShield advances one step, draining health while active
 * and restoring it while inactive. TakeHit and BreakShield apply hits and breaks.
 */
using UnityEngine;

public class ShieldObject : MonoBehaviour
{
    [System.NonSerialized]public GameObject owner;
    [System.NonSerialized]public float health;
    [System.NonSerialized]public int powerShieldCounter;
    [System.NonSerialized]public int shieldStunCounter;
    [System.NonSerialized]public float shieldScale = 1;
    [System.NonSerialized]public bool activeBool = true;
    [System.NonSerialized]public Color color = Color.white;
    [System.NonSerialized]static public float maxHealth = 50;

    void Start()
    {
        health = maxHealth;
        GetComponent<CollisionDetector>().owner = owner;
        GetComponent<CollisionDetector>().debugBool = false;
        GetComponent<CollisionDetector>().isBubble = true;
        GetComponent<CollisionDetector>().scaleFactor = 5.12f;
        transform.parent = owner.transform;
        transform.localPosition = Vector3.zero;
        // activeBool starts true, so Deactivate's guard does not skip this call and the sprite
        // begins fully transparent.
        Deactivate();
    }

    void Update()
    {
        // Example: shieldScale 1 and health 25 of 50 give a scale of 0.5.
        float scaleMagnitude = shieldScale * health / maxHealth;
        transform.localScale = new Vector3(scaleMagnitude, scaleMagnitude, transform.localScale.z);
    }

    public void Activate()
    {
        if (activeBool)
            return;
        // Opens the power-shield window at full opacity. Each later active step without stun
        // lowers the count by one until it rests at 0.
        SetPowerShieldCounter(4);
        activeBool = true;
    }

    public void Deactivate()
    {
        if (!activeBool)
            return;
        SpriteRenderer sRend = GetComponent<SpriteRenderer>();
        sRend.color = new Color(color.r, color.g, color.b, 0f);
        activeBool = false;
    }

    public void SetPowerShieldCounter(int counter)
    {
        powerShieldCounter = counter;
        SpriteRenderer sRend = GetComponent<SpriteRenderer>();
        if (counter >= 4)
            sRend.color = new Color(color.r, color.g, color.b, 1f);
        else if (counter == 3)
            sRend.color = new Color(color.r, color.g, color.b, 0.95f);
        else if (counter == 2)
            sRend.color = new Color(color.r, color.g, color.b, 0.87f);
        else if (counter == 1)
            sRend.color = new Color(color.r, color.g, color.b, 0.77f);
        else
            sRend.color = new Color(color.r, color.g, color.b, 0.5f);
    }

    public void DecrementPowerShieldCounter()
    {
        SetPowerShieldCounter(powerShieldCounter - 1);
    }

    public void UpdateShield()
    {
        if (activeBool)
        {
            // Stun is spent first, then the power-shield count. Health drains 0.13 per step only
            // after both reach 0, and it stops at 0.
            if (shieldStunCounter > 0)
                shieldStunCounter--;
            else if (powerShieldCounter > 0)
                DecrementPowerShieldCounter();
            else
            {
                health -= 0.13f;
                if (health < 0)
                    health = 0;
            }
        }
        else
        {
            // Regeneration is 0.08 per step, so an empty shield needs 625 steps to refill.
            health += 0.08f;
            if (health > maxHealth)
                health = maxHealth;
        }
    }

    public void BreakShield()
    {
        Deactivate();
        health = 30f;
    }

    public void TakeHit(GameObject hitbox, float damage)
    {
        // While power shielding, the hit costs nothing. Otherwise, damage 10 with shieldDamage 2
        // removes 14.28 health.
        if (powerShieldCounter <= 0)
            health -= (damage + hitbox.GetComponent<HitboxObject>().shieldDamage) * 1.19f;
    }
}
