/*
 * A practice target that starts with no damage and high knockback resistance, and shows its damage
 * on a text label each physics step.
 */
using UnityEngine;

public class Dummy : InteractableObject
{
    void Start()
    {
        base.Start();
        damage = 0f;
        knockbackResistance = 98;
    }

    void FixedUpdate()
    {
        // Leaving the square from -10 to 10 on either axis respawns it at (0, 2) with motion,
        // damage and knockback cleared.
        if (rigidbody2D.position.y < -10f || rigidbody2D.position.y > 10f || rigidbody2D.position.x < -10f || rigidbody2D.position.x > 10f)
        {
            rigidbody2D.position = new Vector2(0f, 2f);
            rigidbody2D.velocity = new Vector2(0f, 0f);
            rigidbody2D.rotation = 0f;
            rigidbody2D.angularVelocity = 0f;
            damage = 0f;
            knockbackVelocity = 0f;
        }
        UpdateText();
    }

    public void UpdateText()
    {
        textReference.text = "Box damage: " + damage.ToString();
    }
}
