using UnityEngine;
using Xunit;

public class JetTests
{
    [Fact]
    public void ThrottleUpSpeedsTheJetUpAlongItsNose()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        Host.Frames(30);
        float cruise = jet.Velocity.magnitude;

        Game.Press("r");
        Host.Frames(120);

        Assert.Equal(1f, jet.Throttle);
        Assert.True(jet.Velocity.magnitude > cruise + 5f);
        Assert.True(jet.transform.position.z > 100f);
        Assert.Equal(0, Host.ErrorCount);
    }
}
