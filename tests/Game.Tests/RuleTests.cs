/*
 * Checks grabs, staling, shields, knockback and the training box by playing input lines through
 * Match in the "test" scene. Grabbed sets up the grab that three tests start from. Several tests
 * put player 2 back between attacks so that each hit starts from the same spacing. Damage dealt is
 * read as the change in player 2's damage around each attack, and the stale checks turn on which
 * earlier moves landed.
 */
using System.Collections.Generic;
using System.Linq;
using Characters;
using UnityEngine;
using Xunit;

/// <summary>Grabs, stale moves, shields, knockback and the training box, through the "test" scene.</summary>
public class RuleTests
{
    /// <summary>Player 1 grabs player 2, who faces away and so grabs nothing itself.</summary>
    static (Madotsuki, Madotsuki) Grabbed()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        two.Flip();
        // One Grab frame, then 15 frames for the grab to settle.
        Match.Play("Grab", "15");
        Assert.Equal("Grabbing", one.currentAnimation.name);
        Assert.Equal("Grabbed", two.currentAnimation.name);
        return (one, two);
    }

    [Fact]
    public void GrabHoldsThenPummelAndForwardThrowLaunchTheHeldFighter()
    {
        (Madotsuki one, Madotsuki two) = Grabbed();
        // After thirty more frames player 2 is still held.
        Match.Play("30");
        Assert.Equal("Grabbed", two.currentAnimation.name);
        Assert.Contains("Pummel", Match.Watch(one, 12, "Attack"));
        float pummelled = two.damage;
        Assert.True(pummelled > 0);
        Assert.Contains("Forward Throw", Match.Watch(one, 12, "Horizontal=1"));
        Assert.True(two.damage > pummelled);
        Assert.True(two.rigidbody2D.velocity.x > 1);
        // The throw leaves player 2 with no parent, and it goes into hitstun.
        Assert.Null(two.transform.parent);
        Assert.Contains("Hitstun", Match.Watch(two, 5));
    }

    [Fact]
    public void UpwardThrowLiftsTheHeldFighterBeforeLaunchingIt()
    {
        (Madotsuki one, Madotsuki two) = Grabbed();
        float lift = 0;
        for (int frame = 0; frame < 15; frame++)
        {
            Match.Play("Vertical=1");
            // Only frames where player 2 still has a parent count, so its height after release is
            // not measured.
            if (two.transform.parent != null)
                lift = System.Math.Max(lift, two.transform.position.y - one.transform.position.y);
        }
        // The peak lift above player 1 lies between 0.3 and 0.6.
        Assert.InRange(lift, 0.3f, 0.6f);
        Assert.True(two.rigidbody2D.velocity.y > 1);
    }

    [Fact]
    public void MashingBreaksFreeSoonerThanWaiting()
    {
        int[] held = new int[2];
        for (int mash = 0; mash < 2; mash++)
        {
            (Madotsuki one, _) = Grabbed();
            // The 300-frame cap ends the loop if the grab never breaks. In the second pass, Shield
            // is pressed on every other frame.
            while (one.currentAnimation.name == "Grabbing" && held[mash] < 300)
            {
                Match.Play(mash == 1 && held[mash] % 2 == 0 ? "Shield" : "");
                held[mash]++;
            }
            Assert.Equal("Grab Break", one.currentAnimation.name);
        }
        Assert.InRange(held[0], 90, 120);
        // Waiting breaks free in 90 to 120 frames, and mashing must take under a third of that:
        // with 105 frames of waiting, mashing needs fewer than 35.
        Assert.True(held[1] < held[0] / 3);
    }

    [Fact]
    public void TheSameJabLandsForLessEachTime()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        two.Flip();
        float[] dealt = new float[4];
        for (int jab = 0; jab < 4; jab++)
        {
            // Player 2 is put back each time, so every jab meets it at the same spot.
            two.transform.position = new Vector3(-1, -0.2f, 0);
            float before = two.damage;
            // Forty frames after each Attack let the jab end before the next one.
            Match.Play("Attack", "40");
            dealt[jab] = two.damage - before;
        }
        // The first jab deals 3, and each later jab deals at least 0.1 less than the one before.
        Assert.Equal(3, dealt[0], 3);
        for (int jab = 1; jab < 4; jab++)
            Assert.True(dealt[jab] < dealt[jab - 1] - 0.1f);
    }

    [Fact]
    public void MissedJabsDoNotStaleTheJab()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        two.Flip();
        float dealt = 0;
        for (int jab = 0; jab < 5; jab++)
        {
            // Jabs 1 to 3 miss: player 2 stands out of reach.
            two.transform.position = new Vector3(jab % 4 == 0 ? -1 : 3, -0.2f, 0);
            float before = two.damage;
            Match.Play("Attack", "40");
            dealt = two.damage - before;
        }
        // Of the jabs before the last, only the first landed, so the last is staled once: 3 × (1 −
        // 0.08) = 2.76.
        Assert.Equal(3 * (1 - 0.08f), dealt, 3);
    }

    [Fact]
    public void AThrowDoesNotStaleTheNextJab()
    {
        (Madotsuki one, Madotsuki two) = Grabbed();
        Assert.Contains("Forward Throw", Match.Watch(one, 12, "Horizontal=1"));
        // 150 frames let the throw end before the jabs.
        Match.Play("150");
        float dealt = 0;
        for (int jab = 0; jab < 2; jab++)
        {
            // The first jab misses: player 2 stands out of reach.
            two.transform.position = new Vector3(jab == 0 ? 3 : -1, -0.2f, 0);
            float before = two.damage;
            Match.Play("Attack", "40");
            dealt = two.damage - before;
        }
        // After a throw and a missed jab, the jab that lands still deals its full 3.
        Assert.Equal(3, dealt, 3);
    }

    [Fact]
    public void IcicleHitsAfterEarlierOnesLandForLess()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-2, -1);
        two.Flip();
        Match.Play("Special Horizontal=1");
        float last = 0;
        List<float> hits = new List<float>();
        for (int frame = 0; frame < 120; frame++)
        {
            Match.Play("");
            // Each frame on which player 2's damage changes counts as one hit of the amount added.
            if (two.damage != last)
                hits.Add(two.damage - last);
            last = two.damage;
        }
        Assert.True(hits.Count >= 2);
        // The first icicle deals 4, and the second lands for less.
        Assert.Equal(4, hits[0], 3);
        Assert.True(hits[1] < hits[0]);
    }

    [Fact]
    public void ARaisedShieldBlocksTheJabAndLosesHealth()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        ShieldObject shield = two.shieldObject.GetComponent<ShieldObject>();
        // Player 2's shield is held through its own input, so player 1 does not shield too.
        for (int frame = 0; frame < 12; frame++)
        {
            two.inputShieldConstant = true;
            Match.Play("");
        }
        Assert.Equal("Shield", two.currentAnimation.name);
        // While raised, the shield's rect is 62 to 64 wide.
        Assert.InRange(shield.GetComponent<CollisionDetector>().GetRect().width, 62, 64);
        float health = shield.health;
        for (int frame = 0; frame < 12; frame++)
        {
            two.inputShieldConstant = true;
            // Attack comes only on the first of these frames, and the shield stays held through
            // all 12.
            Match.Play(frame == 0 ? "Attack" : "");
        }
        Assert.Equal("Standard Attack Endlag", one.currentAnimation.name);
        Assert.Equal(0, two.damage);
        Assert.Equal("Player 2 Damage: 0", Match.Text("Player2Damage"));
        // The bound is 12 × 0.13 + 3 = 4.56, which allows 0.13 for each of the 12 frames and asks
        // for more than 3 on top.
        Assert.True(shield.health < health - 12 * 0.13f - 3);
    }

    [Fact]
    public void KnockbackResistanceShortensTheLaunch()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        two.Flip();
        two.damage = 50;
        // The jab has exactly one hitbox across its frames, and its damage, scaling, base
        // knockback and angle feed the expected values.
        InteractableObject.Hitbox jab = one.GetAnimationByName("Standard Attack").frames.SelectMany(f => f.hitboxes).Single();
        Match.Play("Attack");
        // The loop stops on the first frame where player 2's damage moves from 50, so the velocity
        // is read straight after the hit.
        for (int frame = 0; frame < 15 && two.damage == 50; frame++)
            Match.Play("");
        // CalculateKnockback on a fresh move, for a resistance of 98 and of 0.
        float part = two.damage / 10 + two.damage * jab.damage / 20;
        // A resistance of 98 scales the part by 200/198 × 1.4, about 1.41, where no resistance
        // uses 2.8.
        float resisted = (part * 200 / 198 * 1.4f + 18) * jab.knockbackScaling + jab.baseKnockback;
        float unresisted = (part * 2.8f + 18) * jab.knockbackScaling + jab.baseKnockback;
        Assert.Equal(resisted, two.queuedAnimationParameter, 3);
        float rise = Mathf.Sin(jab.angle * Mathf.Deg2Rad);
        // The vertical speed must lie within 0.25 below resisted / 24 × sin(angle), and at least
        // 0.5 below what the unresisted knockback gives.
        Assert.InRange(two.rigidbody2D.velocity.y, resisted / 24 * rise - 0.25f, resisted / 24 * rise);
        Assert.True(two.rigidbody2D.velocity.y < unresisted / 24 * rise - 0.5f);
    }

    [Fact]
    public void MeteorAndSpikeLaunchAlongTheLineFromHitboxToTargetAndBack()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        HitboxObject hitbox = new GameObject("Hitbox").AddComponent<HitboxObject>();
        // The hitbox sits one unit to the left of and below player 2, so the line from the hitbox
        // to the target points at 45 degrees.
        hitbox.transform.position = two.transform.position - new Vector3(1, 1, 0);
        hitbox.angle = 362;
        // Angle 362 gives 405, which is 45 + 360, and angle 363 gives 495, which is 135 + 360.
        Assert.Equal(405, InteractableObjectList.GetKnockbackAndAngle(one, hitbox.gameObject, two, 10, 1)[1], 3);
        hitbox.angle = 363;
        Assert.Equal(495, InteractableObjectList.GetKnockbackAndAngle(one, hitbox.gameObject, two, 10, 1)[1], 3);
    }

    [Fact]
    public void TrainingBoxShowsItsDamageAndComesBackFromOutside()
    {
        // Player 2, facing away, stands by the box, so the one jab reaches both in the same step.
        (_, Madotsuki two) = Match.Fighters(-0.6f, 0);
        Dummy box = Object.FindObjectsOfType<Dummy>().Single();
        two.Flip();
        box.transform.position = new Vector3(-0.2f, -0.25f, 0);
        Match.Play("Attack");
        // The loop stops at the first frame on which either one takes damage, and both must
        // already read 3.
        for (int frame = 0; frame < 15 && box.damage == 0 && two.damage == 0; frame++)
            Match.Play("");
        Assert.Equal(3, two.damage);
        Assert.Equal(3, box.damage);
        Match.Play("20");
        // After 20 frames, the box's text shows its damage.
        Assert.Equal("Box damage: 3", Match.Text("BoxDamage"));
        box.transform.position = new Vector3(0, -10.5f, 0);
        // Two frames after leaving the square at y -10.5, the box's text reads 0 and the box is
        // back at y 1.9 to 2.
        Match.Play("2");
        Assert.Equal("Box damage: 0", Match.Text("BoxDamage"));
        Assert.InRange(box.transform.position.y, 1.9f, 2);
    }
}
