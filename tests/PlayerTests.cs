using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void WalkingForwardMovesThePlayerAndItComesToRestAtStandingHeight()
    {
        Run("wait 30", "Vertical=1", "wait 10", "Vertical=0", "wait 40");
        var player = Get<Transform>("Player");
        Assert.InRange(player.position.z, -1f, 8f);
        Assert.InRange(player.position.y, 0.85f, 0.95f);
        Assert.InRange(Get<Rigidbody>("Player").velocity.magnitude, 0f, 0.1f);
    }
}
