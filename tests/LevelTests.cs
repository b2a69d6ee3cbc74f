using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void GhostLightingTheTorchOpensTheGateAndCrossingItWins()
    {
        Play.Level();
        var screen = Play.Do("swap", "move 0 1", "wait 4");
        Assert.Contains("WON 00:01  new best", screen);
        Assert.False(Play.Get<ChallengeManager>("ChallengeManager").gameRunning);
        Assert.StartsWith("Level 1  00:01", Play.Do("menu"));
    }
}
