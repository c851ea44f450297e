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
        Match.Play("Jump");
        Assert.StartsWith("Thanks to", Match.Text("Title"));
        Match.Play("", "Jump", "");
        Assert.Empty(Object.FindObjectsOfType<StartGame>());
        Match.Play("5", "Jump", "");
        Assert.Single(Object.FindObjectsOfType<StartGame>());
    }

    [Fact]
    public void CameraFollowsTheBoxOnXAndYKeepingItsDepth()
    {
        Match.Load("test");
        Transform camera = Object.FindObjectsOfType<CameraTest>().Single().transform;
        Transform box = Object.FindObjectsOfType<Dummy>().Single().transform;
        Match.Play("60");
        Assert.InRange(box.position.y, -0.26f, -0.24f);
        Assert.Equal(box.position.x, camera.position.x);
        Assert.Equal(box.position.y, camera.position.y);
        Assert.Equal(-10, camera.position.z);
    }
}
