/*
 * Tests the player's movement, dodge charges, world swapping, held hits and the stun item by
 * sending text commands in game time. Each test then checks positions, Animator flags, Health
 * values, knockback speeds, log counts and effect objects. Play.FirstWave sets up tests that need
 * enemies, and Play.Log counts only messages logged after it is called.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void PlayerWalksAlongTheCameraAxesAndStandsWhileAiming()
    {
        Play.Level();
        var player = Play.Player;
        var animator = Play.Get<Animator>("Player");
        Play.Do("move 0 1", "wait 1");
        // Forward input follows the camera's diagonal, so x and z grow equally, reaching about 3.5
        // to 3.8 after one second.
        Assert.Equal(player.position.x, player.position.z, 3);
        Assert.InRange(player.position.x, 3.5f, 3.8f);
        Assert.True(animator.GetBool("Running") && animator.GetBool("Back") && !animator.GetBool("Front"));
        Play.Do("move 1 0");
        // Horizontal input flips the sprite through localScale.x: right gives -1 and left gives 1.
        Assert.Equal(-1, player.localScale.x);
        Play.Do("move -1 0");
        Assert.Equal(1, player.localScale.x);
        Assert.True(animator.GetBool("Side"));

        var at = player.position;
        Play.Do("aim on", "wait 0.5");
        Assert.Equal(at, player.position);
        Play.Do("move 0.05 0.05", "aim off", "wait 0.5");
        // Aiming holds the player in place. An input as small as 0.05 also leaves the player
        // standing.
        Assert.Equal(at, player.position);
        Assert.False(animator.GetBool("Running"));
    }

    [Fact]
    public void DodgeDashesThenSpendsAChargeAndGetsItBack()
    {
        Play.Level();
        Play.Do("move 1 0");
        var start = Play.Player.position;
        var log = Play.Log();
        Play.Do("dodge", "move 0 0", "wait 0.18");
        // The dash covers about 3 units in 0.18 s even though movement input has stopped.
        Assert.InRange(Vector3.Distance(start, Play.Player.position), 2.9f, 3.1f);
        Assert.Equal(1, Play.Count(log, "Dodge"));
        Assert.NotNull(GameObject.Find("DodgeTrail"));
        // About 0.28 s after the dash the charge reads 0.50, and one second later it is full
        // again, with no drift after the dash.
        Assert.Contains("charge 0.50", Play.Do("wait 0.1"));
        var stopped = Play.Player.position;
        Assert.Contains("charge 1.00", Play.Do("wait 1"));
        Assert.Equal(stopped, Play.Player.position);
    }

    [Fact]
    public void NoDodgeStandingStillOrWithoutACharge()
    {
        Play.Level();
        // A dodge while standing still spends no charge.
        Assert.Contains("charge 1.00", Play.Do("dodge", "wait 0.3"));
        Assert.Contains("charge 0.00", Play.Do("move 1 0", "dodge", "wait 0.3", "dodge", "wait 0.3"));
        var start = Play.Player.position;
        Play.Do("dodge", "wait 0.18");
        // With the charge empty, a dodge only moves the player at walking pace, about 1 unit in
        // 0.18 s.
        Assert.InRange(Vector3.Distance(start, Play.Player.position), .9f, 1.1f);
        Assert.Contains("charge 1.00", Play.Do("wait 3"));
    }

    [Fact]
    public void SwapTogglesFormsWorldsAndSkyButNotWithinResetTime()
    {
        Play.Level();
        var log = Play.Log();
        // The second swap comes within the reset time, so it is ignored and only one switch is
        // logged.
        Play.Do("swap", "swap");
        Assert.True(Play.Get<PlayerWorldSwap>("Player").inGhostWorld);
        Assert.NotNull(GameObject.Find("GhostForm"));
        Assert.Null(GameObject.Find("HumanForm"));
        Assert.NotNull(GameObject.Find("GhostWorld"));
        Assert.Null(GameObject.Find("HumanWorld"));
        Assert.Equal("GhostSky", RenderSettings.skybox.name);
        Assert.Equal(1, Play.Count(log, "To ghost world"));

        Play.Do("wait 0.5", "swap");
        Assert.False(Play.Get<PlayerWorldSwap>("Player").inGhostWorld);
        Assert.NotNull(GameObject.Find("HumanForm"));
        Assert.Null(GameObject.Find("GhostWorld"));
        Assert.Equal("HumanSky", RenderSettings.skybox.name);
        Assert.Equal(1, Play.Count(log, "To human world"));
    }

    [Fact]
    public void HeldHitDamagesAndKnocksBackEnemiesInRange()
    {
        Play.FirstWave();
        var shooter = Play.Spawned("Shooter");
        Play.Do("swap");
        shooter.transform.position = new Vector3(0, 1, 2);
        var log = Play.Log();
        Play.Do("hit 0.5");
        // A 0.5 s held hit takes 10 from the shooter (30 to 20). The charger, out of range, keeps
        // 30, and the shooter is knocked back at about 4.5.
        Assert.Equal(20, shooter.GetComponent<Health>().currentHealth);
        Assert.Equal(30, Play.Spawned("Charger").GetComponent<Health>().currentHealth);
        Assert.InRange(shooter.GetComponent<Rigidbody>().velocity.magnitude, 4.4f, 4.6f);
        Assert.Equal(1, Play.Count(log, "Hit"));
        Assert.NotNull(GameObject.Find("HitEffect"));
    }

    [Fact]
    public void NoHitInTheHumanWorldOrDuringRefreshAndKnockbackGrowsWithTheHoldUpToItsCap()
    {
        Play.FirstWave();
        var shooter = Play.Spawned("Shooter");
        var health = shooter.GetComponent<Health>();
        var body = shooter.GetComponent<Rigidbody>();
        shooter.transform.position = new Vector3(0, 1, 1.5f);
        Play.Do("hit 0.1");
        // Hits do nothing in the human world.
        Assert.Equal(30, health.currentHealth);

        Play.Do("swap", "hit 0.1");
        float tap = body.velocity.magnitude;
        Play.Do("hit 0.1");
        // The second hit lands during the refresh time, so only one hit's damage is taken.
        Assert.Equal(20, health.currentHealth);
        Play.Do("wait 0.5", "hit 2");
        Assert.Equal(10, health.currentHealth);
        Assert.InRange(tap, .8f, 1);
        // Knockback speed grows with the hold: 0.1 s gives about 0.9, and 0.5 s gives about 4.5.
        // At that rate a 2 s hold would reach about 18, but the cap keeps it at 9 to 9.5.
        Assert.InRange(body.velocity.magnitude, 9, 9.5f);
    }

    [Fact]
    public void StunItemGrantsOneStunThatHoldsAndHurtsEnemiesInRange()
    {
        Play.Level();
        Play.Do("wait 0.6");
        var item = GameObject.FindGameObjectsWithTag("StunItem").Single();
        Play.Do("move 0 1", "wait 1", "move 0 0");
        // Walking onto the item destroys it, and Unity's object test then reads false.
        Assert.False(item);
        Assert.True(Play.Get<PlayerHit>("Player").canStun);
        Assert.NotNull(GameObject.Find("StunIcon"));

        Play.Do("wait 0.5", "swap");
        var enemies = Play.Enemies();
        enemies[0].transform.position = Play.Player.position + new Vector3(0, 0, 1.5f);
        enemies[1].transform.position = Play.Player.position + new Vector3(1.5f, 0, 0);
        Play.Do("stun");
        var held = enemies.Select(e => e.transform.position).ToArray();
        Play.Do("wait 4", "stun");
        // The second stun changes nothing, because only one stun was granted. Each enemy lost 10
        // just once and stayed held for the four seconds.
        Assert.Equal(held, enemies.Select(e => e.transform.position));
        Assert.All(enemies, e => Assert.Equal(20, e.GetComponent<Health>().currentHealth));
        Assert.NotNull(enemies[0].transform.Find("StunEffect"));
        Play.Do("wait 1.5");
        // About 5.5 s after the stun, the enemy moves again and its StunEffect child is removed.
        Assert.NotEqual(held[0], enemies[0].transform.position);
        Assert.Null(enemies[0].transform.Find("StunEffect"));
    }
}
