/*
 * Runs Madotsuki fighters through the "test" scene with Match. Match.Fighters reloads the scene,
 * places both players at the given x on y -0.2 and lets them settle. Each test then plays input
 * lines frame by frame and checks the animation names Match.Watch gathers, along with positions,
 * velocities, damage and the damage texts. Match.Load always ends on a frame with a fixed step, so
 * the frame counts here start from the same timing in every test. With the AI off, one input line
 * drives both players, which is why many tests flip player 2 to face away from player 1.
 */
using System.Linq;
using Characters;
using UnityEngine;
using Xunit;

/// <summary>The fighter's jobs, played through the start's "test" scene and its input lines.</summary>
public class FighterTests
{
    [Fact]
    public void WalksRunsJumpsAndAirJumpsOnTheStage()
    {
        (Madotsuki one, _) = Match.Fighters(0, -3.5f);
        // The settling frames after the drop from y -0.2 leave the fighter on the ground before
        // any input.
        Assert.True(one.isGrounded);
        // The edge collider sits on layer 2 while standing. Holding down with the stick switches
        // it to layer 14, and it is back on 2 once the fighter walks again.
        Assert.Equal(2, one.edgeCollider.layer);
        Assert.Contains("Walk", Match.Watch(one, 20, "Horizontal=0.4"));
        // A stick of 0.4 held for 20 frames brings the walking speed to just under 3.
        Assert.InRange(one.rigidbody2D.velocity.x, 2.9f, 3f);
        Match.Play("3 Horizontal=0.4 Vertical=-1");
        Assert.Equal(14, one.edgeCollider.layer);
        // Holding Run with a full stick reaches a speed between 4.2 and 4.3, well above the
        // walk's.
        Assert.Contains("Run", Match.Watch(one, 20, "Run Horizontal=1"));
        Assert.InRange(one.rigidbody2D.velocity.x, 4.2f, 4.3f);
        Match.Play("5");
        Assert.Contains("Walk", Match.Watch(one, 20, "Horizontal=-0.4"));
        // Walking left turns the fighter's facing to -1.
        Assert.Equal(-1, one.facing);
        Assert.Equal(2, one.edgeCollider.layer);
        // Holding Jump for 12 frames leaves the fighter rising, and its height here is the mark
        // the air jump must beat.
        Assert.Contains("Rise", Match.Watch(one, 12, "Jump"));
        float height = one.transform.position.y;
        Assert.False(one.isGrounded);
        // The empty line splits the two Jump presses, so the second comes while airborne and
        // spends the air jump, leaving airJumps at 0.
        Match.Play("", "Jump", "10");
        Assert.Equal(0, one.airJumps);
        Assert.True(one.transform.position.y > height + 0.3f);
        // With no input, 120 frames are enough to come down, land and reach Idle.
        Assert.Contains("Idle", Match.Watch(one, 120));
        Assert.True(one.isGrounded);
    }

    [Fact]
    public void JabRaisesTheDamageTextAndTheVictimFlinches()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        // Flipping turns player 2 away, so its own jab from the shared Attack line swings away and
        // only player 1's connects.
        two.Flip();
        Match.Play("Attack");
        Assert.Contains("Standard Attack", Match.Watch(one, 3));
        Assert.Contains("Flinch Ground", Match.Watch(two, 15));
        // Player 2's text names player 1 while the AI is off.
        Assert.Equal("Player 1 Damage: 3", Match.Text("Player2Damage"));
    }

    [Fact]
    public void ChargedSideSmashDealsMoreThanAnUnchargedOne()
    {
        // Each pass reloads the match, so both smashes hit a fresh victim: charge 0 holds the
        // input for 12 frames and charge 1 for 62.
        float[] dealt = new float[2];
        for (int charge = 0; charge < 2; charge++)
        {
            (Madotsuki one, Madotsuki two) = Match.Fighters(-1.7f, -1);
            two.Flip();
            Assert.Contains("Side Smash Charge", Match.Watch(one, 12 + 50 * charge, "Attack Horizontal=1"));
            Assert.Contains("Side Smash", Match.Watch(one, 10));
            dealt[charge] = two.damage;
        }
        Assert.True(dealt[0] >= 15);
        // The charged smash must deal over a quarter more, so an uncharged 16 would need the
        // charged one above 20.
        Assert.True(dealt[1] > dealt[0] * 1.25f);
    }

    [Fact]
    public void AHardHitTumblesTheVictimWhoLiesDownUntilItGetsUp()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.6f, -1);
        two.Flip();
        // Starting player 2 at 30 damage makes the side attack launch hard enough to tumble.
        two.damage = 30;
        Match.Play("Attack Horizontal=1");
        // SkipWhile drops whatever played before the hit, so the rest must run exactly Hitstun,
        // Tumble, Tumble Landlag, Lie.
        Assert.Equal(new[] { "Hitstun", "Tumble", "Tumble Landlag", "Lie" }, Match.Watch(two, 240).SkipWhile(name => name != "Hitstun"));
        // Pressing Shield while lying gets the fighter up through LieToNeutral to Idle. The list
        // starts with Lie because the fighter is still down on the first frame.
        Assert.Equal(new[] { "Lie", "LieToNeutral", "Idle" }, Match.Watch(two, 40, "Shield").Take(3));
    }

    [Fact]
    public void AerialLandsIntoItsLandlag()
    {
        (Madotsuki one, _) = Match.Fighters(0, -3.5f);
        // One Jump frame and 45 more leave the fighter falling, so the down attack that follows is
        // an aerial.
        Match.Play("Jump", "45");
        Assert.Equal("Fall", one.currentAnimation.name);
        Assert.Contains("Downward Air Landlag", Match.Watch(one, 40, "Attack Vertical=-1"));
    }

    [Fact]
    public void SideSpecialThrowsIciclesThatHitAndAreRemoved()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-2, -1);
        two.Flip();
        Match.Play("Special Horizontal=1");
        bool thrown = false;
        // Icicles may last only briefly, so every frame is checked for one owned by player 1.
        for (int frame = 0; frame < 60; frame++)
        {
            Match.Play("");
            thrown |= Object.FindObjectsOfType<Icicle>().Any(icicle => icicle.owner == one.gameObject);
        }
        Assert.True(thrown);
        // After 120 more frames no icicle remains, and player 2's damage shows that at least one
        // hit.
        Match.Play("120");
        Assert.Empty(Object.FindObjectsOfType<Icicle>());
        Assert.True(two.damage > 0);
    }

    [Fact]
    public void DownSpecialStrikesLightningTwoUnitsAhead()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1, 1);
        two.Flip();
        Match.Play("Special Vertical=-1");
        Lightning lightning = null;
        // The loop stops at the first lightning owned by player 1, or after 30 frames.
        for (int frame = 0; frame < 30 && lightning == null; frame++)
        {
            Match.Play("");
            lightning = Object.FindObjectsOfType<Lightning>().FirstOrDefault(strike => strike.owner == one.gameObject);
        }
        // With player 1 at x -1, this puts the strike at x 1, where player 2 stands, to two
        // decimal places.
        Assert.Equal(one.transform.position.x + 2, lightning.transform.position.x, 2);
        Match.Play("40");
        Assert.Empty(Object.FindObjectsOfType<Lightning>());
        Assert.True(two.damage > 0);
    }

    [Fact]
    public void NeutralSpecialReleasedAfterChargeOneGivesTheYellowShot()
    {
        (Madotsuki one, _) = Match.Fighters(0, -3.5f);
        // Holding Special for 25 frames reaches the first charge level, and releasing it with an
        // empty line gives the yellow shot within 3 frames.
        Assert.Contains("Neutral Special Charge 1", Match.Watch(one, 25, "Special"));
        Assert.Contains("Neutral Special Yellow", Match.Watch(one, 3));
    }

    [Fact]
    public void ShieldHeldUntilItBreaksLeadsToDazeAndWakeUp()
    {
        (Madotsuki one, _) = Match.Fighters(0, -3.5f);
        ShieldObject shield = one.shieldObject.GetComponent<ShieldObject>();
        // Ten frames of Shield raise the shield and set its active flag.
        Match.Play("10 Shield");
        Assert.Equal("Shield", one.currentAnimation.name);
        Assert.True(shield.activeBool);
        // Holding Shield until it breaks throws the fighter into Shield Break Tumble and clears
        // the flag.
        Assert.Contains("Shield Break Tumble", Match.Watch(one, 500, "Shield"));
        Assert.False(shield.activeBool);
        Assert.Contains("Daze", Match.Watch(one, 300));
        // 24 frames hold 20 steps; each of the 12 presses takes one more tick off the daze, but
        // for one that may fall on a frame with no step.
        int daze = one.dazeTime;
        // Pressing Attack on even frames gives 12 presses in 24 frames.
        for (int frame = 0; frame < 24; frame++)
            Match.Play(frame % 2 == 0 ? "Attack" : "");
        // That is 20 + 12 = 32 ticks, or 31 when a press lands on a frame with no step.
        Assert.InRange(daze - one.dazeTime, 31, 32);
        // Left alone, the daze runs out and the fighter wakes into Idle, which are the last three
        // animations seen.
        Assert.Equal(new[] { "Daze", "Daze Wakeup", "Idle" }, Match.Watch(one, 600).TakeLast(3));
    }

    [Fact]
    public void RollOutOfShieldMovesTheFighter()
    {
        (Madotsuki one, _) = Match.Fighters(0, -3.5f);
        Match.Play("10 Shield");
        // Shield with the stick to the right starts a roll that carries the fighter from x 0 past
        // x 0.5.
        Assert.Contains("Roll Right", Match.Watch(one, 30, "Shield Horizontal=1"));
        Assert.True(one.transform.position.x > 0.5f);
    }

    [Fact]
    public void JabsFaceToFaceClashAndBothRebound()
    {
        // Far enough apart that the first hitbox to appear reaches only the other hitbox.
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1.85f, -1);
        // Neither player is flipped, so both face each other and the shared Attack line starts
        // both jabs on the same frame.
        Match.Play("Attack");
        for (int frame = 0; frame < 15 && one.currentAnimation.name != "Rebound"; frame++)
            Match.Play("");
        Assert.Equal("Rebound", one.currentAnimation.name);
        Assert.Equal("Rebound", two.currentAnimation.name);
        // Both damage texts stay at 0, because the clash took the place of a hit.
        Assert.Equal("Player 1 Damage: 0", Match.Text("Player1Damage"));
        Assert.Equal("Player 2 Damage: 0", Match.Text("Player2Damage"));
    }

    [Fact]
    public void TheAiWalksUpAndLandsAHit()
    {
        Match.Fighters(-2, 2, ai: true);
        // Starting at -2 and 2, the AI has 300 frames to close in, and a changed text for player 1
        // means it landed a hit.
        Match.Play("300");
        Assert.NotEqual("Player 1 Damage: 0", Match.Text("Player1Damage"));
    }

    [Fact]
    public void TheAiComesBackOntoTheStageFromBelowItsSide()
    {
        (_, Madotsuki two) = Match.Fighters(-2, 2, ai: true);
        // At x 5, y -1.5 the AI is past the stage's side and below it. Within 400 frames it must
        // be back on the ground inside x -4.5 to 4.5.
        two.transform.position = new Vector3(5, -1.5f, 0);
        Match.Play("400");
        Assert.True(two.isGrounded);
        Assert.InRange(two.transform.position.x, -4.5f, 4.5f);
        Assert.InRange(two.transform.position.y, -0.25f, 0);
    }

    [Fact]
    public void LeavingTheSquareBringsTheFighterBackWithNoDamage()
    {
        (Madotsuki one, _) = Match.Fighters(0, -3.5f);
        one.damage = 40;
        // y -10.5 is outside the square. Two frames later the fighter is falling from x 0, y 0.9
        // to 1, and its text reads 0 despite the 40 damage set before.
        one.transform.position = new Vector3(0, -10.5f, 0);
        Match.Play("2");
        Assert.Equal("Fall", one.currentAnimation.name);
        Assert.InRange(one.transform.position.y, 0.9f, 1);
        Assert.Equal(0, one.transform.position.x);
        Assert.Equal("Player 1 Damage: 0", Match.Text("Player1Damage"));
    }

    [Fact]
    public void TauntsFollowTheStickAndAreMirroredByFacing()
    {
        (Madotsuki one, _) = Match.Fighters(0, -3.5f);
        Assert.Contains("Up Taunt", Match.Watch(one, 50, "Taunt Vertical=1"));
        Match.Play("");
        Assert.Contains("Down Taunt", Match.Watch(one, 50, "Taunt Vertical=-1"));
        Match.Play("");
        // A side taunt with the stick to the left turns the fighter to face -1 and plays the
        // mirrored taunt.
        Assert.Contains("Side Taunt Mirrored", Match.Watch(one, 3, "Taunt Horizontal=-1"));
        Assert.Equal(-1, one.facing);
        Match.Play("50");
        // Facing stays -1, so after 50 frames the up taunt also plays mirrored.
        Assert.Contains("Up Taunt Mirrored", Match.Watch(one, 3, "Taunt Vertical=1"));
    }

    [Fact]
    public void BoxesKeepTheirSpritesOnlyInTheDebugView()
    {
        (Madotsuki one, Madotsuki two) = Match.Fighters(-1, 1);
        // Only player 1 turns on the debug view.
        one.debugAnimation = true;
        Match.Play("Attack");
        // Frames run until player 1's jab has made a hitbox, for up to 10 frames.
        for (int frame = 0; frame < 10 && one.hitboxObjectArray.Count == 0; frame++)
            Match.Play("");
        Assert.All(one.hurtboxObjectArray.Concat(one.hitboxObjectArray), box => Assert.NotNull(box.GetComponent<SpriteRenderer>()));
        Assert.NotEmpty(one.hitboxObjectArray);
        // Player 2 has no debug view, so none of its boxes has a SpriteRenderer.
        Assert.All(two.hurtboxObjectArray.Concat(two.hitboxObjectArray), box => Assert.Null(box.GetComponent<SpriteRenderer>()));
    }
}
