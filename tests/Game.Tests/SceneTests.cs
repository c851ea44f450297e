/*
 * Loads the "title" and "test" scenes through Match and checks what they set up: the title's key
 * handling, the two players and the camera.
 */
using System.Linq;
using Characters;
using UnityEngine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void TitleShowsCreditsOnTheFirstKeyAndLoadsTheMatchOnTheNextAfterTheDebounce()
    {
        Match.Load("title");
        // The first Jump swaps the title text for credits that start with "Thanks to".
        Match.Play("Jump");
        Assert.StartsWith("Thanks to", Match.Text("Title"));
        // A Jump one frame later is ignored, and no StartGame exists yet.
        Match.Play("", "Jump", "");
        Assert.Empty(Object.FindObjectsOfType<StartGame>());
        // After five more frames, the same Jump line puts one StartGame in the scene.
        Match.Play("5", "Jump", "");
        Assert.Single(Object.FindObjectsOfType<StartGame>());
    }

    [Fact]
    public void MatchSetsUpAKeyboardPlayerAndAFlippedDesaturatedAiEachBoundToTheOther()
    {
        Match.Load("test");
        Madotsuki one = Match.Player(1), two = Match.Player(2);
        Assert.False(one.aiControl);
        Assert.True(two.aiControl);
        Assert.Equal(-2, one.transform.position.x);
        // The AI has started walking towards player 1 by now.
        Assert.InRange(two.transform.position.x, 1.5f, 2);
        Assert.Equal(1, one.facing);
        Assert.Equal(-1, two.facing);
        // Player 2's sprite is mirrored by a -1 x scale and carries the Desaturation material,
        // while player 1's has no material.
        Assert.Equal(-1, two.sprite.transform.localScale.x);
        Assert.Equal("Desaturation", two.sprite.GetComponent<SpriteRenderer>().material.name);
        Assert.Null(one.sprite.GetComponent<SpriteRenderer>().material);
        // Each player's opponent is the other player.
        Assert.Same(two, one.opponent);
        Assert.Same(one, two.opponent);
    }

    [Fact]
    public void CameraFollowsTheBoxOnXAndYKeepingItsDepth()
    {
        Match.Load("test");
        Transform camera = Object.FindObjectsOfType<CameraTest>().Single().transform;
        Transform box = Object.FindObjectsOfType<Dummy>().Single().transform;
        Match.Play("60");
        // After 60 frames the box rests near y -0.25, and the camera matches its x and y while z
        // stays at -10.
        Assert.InRange(box.position.y, -0.26f, -0.24f);
        Assert.Equal(box.position.x, camera.position.x);
        Assert.Equal(box.position.y, camera.position.y);
        Assert.Equal(-10, camera.position.z);
    }
}
