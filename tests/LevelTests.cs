/*
 * Each test starts the game afresh and drives it only through the text commands that Play sends,
 * waiting in game time. It then checks the returned screen text, the script log captured by
 * Play.Log, best times saved in PlayerPrefs, spawned objects, and camera and sprite values. The
 * checks cover the gate and torch, winning, the item spawner, the camera follow and depth sorting.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void GhostLightingTheTorchOpensTheGateAndCrossingItWins()
    {
        Play.Level();
        // The log is captured after the level is loaded, so the counts below include only messages
        // caused by these commands.
        var log = Play.Log();
        var screen = Play.Do("swap", "move 0 1", "wait 4");
        // Times show as whole seconds: a best stored at 1.9 to 2 s reads 00:01.
        Assert.Contains("WON 00:01  new best", screen);
        Assert.Contains("torch out  gate shut", screen);
        Assert.Equal(1, Play.Count(log, "Gate opens"));
        Assert.Equal(1, Play.Count(log, "Gate closes"));
        Assert.InRange(PlayerPrefs.GetFloat("Level 1"), 1.9f, 2);
        Assert.StartsWith("Level 1  00:01", Play.Do("menu"));
    }

    [Fact]
    public void AShutGateDoesNothingAndOnlyABetterTimeEarnsTheBadge()
    {
        Play.Level();
        // A saved best of 1.5 s is faster than this run can be, so winning must leave it
        // unchanged.
        PlayerPrefs.SetFloat("Level 1", 1.5f);
        // Without the swap the gate stays shut, so walking forward for three seconds does not win.
        Assert.DoesNotContain("WON", Play.Do("move 0 1", "wait 3"));
        var screen = Play.Do("swap", "move 0 -1", "wait 3");
        // Only the prefix is checked, since the exact finishing time after these moves may vary.
        Assert.Contains("WON 00:0", screen);
        Assert.DoesNotContain("new best", screen);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Level 1"));
    }

    [Fact]
    public void SpawnerDropsItemsInItsAreaUpToMaxSpawnsAndWithoutLimitAtZero()
    {
        Play.Level();
        Play.Do("wait 0.6");
        var item = GameObject.FindGameObjectsWithTag("StunItem")[0].transform;
        Assert.Equal("Items", item.parent.name);
        // The first item appears within 0.6 s, inside its area at x 2.5 to 3.5 and at height 1.
        Assert.InRange(item.position.x, 2.5f, 3.5f);
        Assert.Equal(1, item.position.y);
        Play.Do("wait 2");
        // Two more seconds still leave only two items, because the default maxSpawns caps the
        // count.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("StunItem").Length);
        Engine.Set(Play.Get<Spawner>("StunSpawner"), "maxSpawns", 0);
        Play.Do("wait 1.1");
        Assert.True(GameObject.FindGameObjectsWithTag("StunItem").Length > 2);
    }

    [Fact]
    public void CameraClosesOnThePlayerPlusOffset()
    {
        Play.Level();
        Play.Do("move 1 1", "wait 1");
        var camera = GameObject.Find("Main Camera").transform;
        var before = camera.position;
        Engine.Frame();
        var goal = Play.Player.position + new Vector3(-6, 8, -6);
        // Each frame the camera covers 1% of the way to the player plus (-6, 8, -6) in x and z.
        // For example, from x 0 toward a goal of 10 it reaches 0.1.
        Assert.Equal(before.x + (goal.x - before.x) * .01f, camera.position.x, 4);
        Assert.Equal(before.z + (goal.z - before.z) * .01f, camera.position.z, 4);
        Assert.Equal(before.y, camera.position.y);
    }

    [Fact]
    public void SpritesSortByDepth()
    {
        Play.Level();
        Play.Do("move 0 1", "wait 1");
        // The player's order is int(z * -100) + 1, so z 3.5 gives -350 + 1 = -349.
        int order = (int)(Play.Player.position.z * -100) + 1;
        Assert.Equal(order, Play.Get<SpriteRenderer>("HumanForm").sortingOrder);
        Assert.Equal(order, Play.Player.Find("GhostForm").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(-700, Play.Get<SpriteRenderer>("Torch").sortingOrder);
        Engine.Set(Play.Get<SpriteOrderObject>("Torch"), "movableObject", true);
        GameObject.Find("Torch").transform.position = new Vector3(7, 1, 5);
        Engine.Frame();
        // The torch has no +1 offset: once movable at z 5, it gets 5 * -100 = -500 on the next
        // frame.
        Assert.Equal(-500, Play.Get<SpriteRenderer>("Torch").sortingOrder);
    }
}
