using UnityEngine;
using Xunit;

/// <summary>The player moved by the stand-in motor, as the engine drives it (jobs 13 and 19).</summary>
public class PlayerTests : GameTest
{
    [Fact]
    public void WalkingRightFacesRightAndAJumpRisesAndLandsWithTheLandingSound()
    {
        Play("Level0");
        LondonPlayer london = Find<LondonPlayer>("London");
        Hold(20, KeyCode.LeftArrow);
        Assert.True(london.transform.position.x < -1f);
        Assert.True(london.playerArt.transform.localScale.x < 0f);

        Hold(20, KeyCode.RightArrow);
        Assert.True(london.IsFacingRight());
        Assert.True(london.playerArt.transform.localScale.x > 0f);
        Assert.True(london.playerArt.GetBool("isWalking"));

        log.Clear();
        Hold(40, KeyCode.Space);
        float heldHeight = london.transform.position.y;
        Assert.True(heldHeight > 2f);
        Assert.True(Logged("playerJump"));
        StandIn.Host.Step(120);
        Assert.True(london.IsGrounded());
        Assert.Equal(0f, london.transform.position.y, 3);
        Assert.True(Logged("playerLand"));
    }

    [Fact]
    public void WalkingIntoACollectibleRaisesHealthLightsTheIconAndRemovesIt()
    {
        Play("Level0");
        LondonPlayer london = Find<LondonPlayer>("London");
        GameObject cookie = GameObject.Find("Cookie");
        london.health = 50;

        Hold(70, KeyCode.RightArrow);

        Assert.Equal(75, london.health);
        Assert.False(cookie.activeSelf);
        Assert.Equal(1, CollectibleCountHUD.staticThis.CollectibleCount());
        Assert.True(CollectibleCountHUD.staticThis.transform.GetChild(2).gameObject.activeSelf);
        Assert.True(Logged("itemGet") && Logged("playerGetHealth"));
    }
}
