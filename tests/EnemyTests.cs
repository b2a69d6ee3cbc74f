/*
 * Plays the level through the Play helper and checks enemy behaviour by what shows up in the
 * scene. It covers targeting, Shooter and Charger attacks, enemies outside the ghost world, health
 * and death, the spawning of waves, health bars and sprite mirroring. Tests drive play with
 * Play.Do commands such as "swap", "wait" and "target", then read components, a private
 * PlayerController field and counts of log lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>Plays the level until the first wave is in, and leaves only the named enemy.</summary>
    static GameObject Alone(string name)
    {
        Play.FirstWave();
        foreach (var other in Play.Enemies().Where(e => e.name != name))
        {
            // A dealDamage of 100 kills each enemy kind here; the wave test below shows both die
            // from it, and a Shooter has 30 health.
            other.GetComponent<Health>().dealDamage(100);
        }
        return Play.Spawned(name);
    }

    [Fact]
    public void TargetLocksOnTheNearestEnemyAndRetargetsByDirection()
    {
        Play.FirstWave();
        var shooter = Play.Spawned("Shooter");
        var charger = Play.Spawned("Charger");
        shooter.transform.position = new Vector3(3, 1, 0);
        charger.transform.position = new Vector3(-5, 1, 0);
        var controller = Play.Get<PlayerController>("Player");
        // target is a private instance field, so it is read by reflection.
        var target = typeof(PlayerController).GetField("target", BindingFlags.NonPublic | BindingFlags.Instance);
        // The shooter at x 3 is nearer than the charger at x -5, so the lock goes to the shooter;
        // retargeting toward (-1, 0) then reaches the charger.
        Play.Do("target");
        Assert.Same(shooter, target.GetValue(controller));
        Play.Do("retarget -1 0");
        Assert.Same(charger, target.GetValue(controller));
        Play.Do("retarget 0 1");
        Assert.Same(shooter, target.GetValue(controller));
    }

    [Fact]
    public void ShooterWalksUpAndShootsThePlayerOncePerAttackRate()
    {
        var shooter = Alone("Shooter");
        float start = Vector3.Distance(shooter.transform.position, Vector3.up);
        Play.Do("swap", "wait 3");
        // After "swap" and 3 s, the shooter must be more than 4 units closer to (0, 1, 0) than it
        // started.
        Assert.True(Vector3.Distance(shooter.transform.position, Vector3.up) < start - 4);
        Assert.InRange(Play.Get<Health>("Player").currentHealth, 70, 90);
    }

    [Fact]
    public void ChargerWindsUpDashesAndHitsThePlayer()
    {
        var charger = Alone("Charger");
        Play.Do("swap", "wait 3");
        var animator = charger.GetComponent<Animator>();
        // The stub Animator keeps a flag true until it is set false, so a flag raised at any point
        // in the 3 s still reads true here.
        Assert.True(animator.GetBool("Move") && animator.GetBool("Charge") && animator.GetBool("Attack"));
        // Unlike the shooter's range, the charger test pins player health to exactly 90.
        Assert.Equal(90, Play.Get<Health>("Player").currentHealth);
    }

    [Fact]
    public void EnemiesFreezeFadeAndHoldFireOutsideTheGhostWorld()
    {
        var shooter = Alone("Shooter");
        shooter.transform.position = new Vector3(0, 1, 6);
        var log = Play.Log();
        // Before "swap", a full second passes with the shooter frozen, at alpha 0.3, with a
        // trigger collider, and without attacking.
        Play.Do("wait 1");
        Assert.Equal(new Vector3(0, 1, 6), shooter.transform.position);
        Assert.Equal(.3f, shooter.GetComponentsInChildren<SpriteRenderer>()[0].color.a);
        Assert.True(shooter.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(0, Play.Count(log, "Shooter attacks"));

        // Within 0.1 s of "swap", the shooter moves toward the player, turns opaque, becomes solid
        // and attacks once.
        Play.Do("swap", "wait 0.1");
        Assert.True(shooter.transform.position.z < 6);
        Assert.Equal(1, shooter.GetComponentsInChildren<SpriteRenderer>()[0].color.a);
        Assert.False(shooter.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(1, Play.Count(log, "Shooter attacks"));
    }

    [Fact]
    public void HealthFallsAndTheUnitDiesOnceAtZero()
    {
        Play.FirstWave();
        var shooter = Play.Spawned("Shooter");
        var health = shooter.GetComponent<Health>();
        var died = new List<GameObject>();
        health.unitDestroyed.AddListener(died.Add);
        var log = Play.Log();
        // A Shooter starts at 30, so 20 damage leaves 10 and the bar shows 1/3; false means it is
        // still alive.
        Assert.False(health.dealDamage(20));
        Assert.Equal(1 / 3f, health.healthBar.value, 3);
        Assert.Equal(1, Play.Count(log, "Shooter hurt"));
        // This hit takes health to 0 and returns true; the next hit returns false, so death is
        // reported only once.
        Assert.True(health.dealDamage(10));
        Assert.False(health.dealDamage(10));
        Play.Do("wait 0.1");
        Assert.False(shooter);
        // unitDestroyed passed the dead object to its listener once, even though two hits landed
        // after the first 20.
        Assert.Equal(new[] { shooter }, died);
        Assert.Equal(1, Play.Count(log, "Shooter dies"));
        Assert.NotNull(GameObject.Find("DestroyEffect"));
    }

    [Fact]
    public void WavesSpawnTheirStepsAndTheNextComesWithTheLastEnemysDeath()
    {
        Play.Level();
        // At level start only the spawn effect exists; enemies appear 2 s later, when the effect
        // is gone.
        Assert.NotNull(GameObject.Find("SpawnEffect"));
        Assert.Empty(Play.Enemies());
        Play.Do("wait 2");
        Assert.Null(GameObject.Find("SpawnEffect"));
        var wave = Play.Enemies();
        Assert.Equal(new[] { "Charger", "Shooter" }, wave.Select(e => e.name).OrderBy(n => n));
        Assert.All(wave, e => Assert.Equal("Enemies", e.transform.parent.name));
        // Each enemy's x is expected to lie between -8.1 and -3.9.
        Assert.All(wave, e => Assert.InRange(e.transform.position.x, -8.1f, -3.9f));

        var manager = Play.Get<EnemyManager>("EnemyManager");
        bool cleared = false;
        manager.waveCleared.AddListener(c => cleared = c);
        wave[0].GetComponent<Health>().dealDamage(100);
        Play.Do("wait 0.1");
        Assert.False(cleared);
        wave[1].GetComponent<Health>().dealDamage(100);
        // cleared is checked with no wait after the last kill, so waveCleared fires inside
        // dealDamage itself.
        Assert.True(cleared);
        Play.Do("wait 2.1");
        // 2.1 s after a wave is cleared, the next wave of 3 enemies is in.
        Assert.Equal(3, Play.Enemies().Length);
        cleared = false;
        foreach (var enemy in Play.Enemies()) enemy.GetComponent<Health>().dealDamage(100);
        Assert.True(cleared);
        // After two waves, createNewWave accepts wave 3 and refuses wave 2.
        Assert.True(manager.createNewWave(3));
        Assert.False(manager.createNewWave(2));
    }

    [Fact]
    public void EnemyHealthBarsFollowTheirEnemyAndGoWithIt()
    {
        Play.FirstWave();
        var shooter = Play.Spawned("Shooter");
        var bar = shooter.GetComponent<Health>().healthBar;
        Assert.Equal("Canvas", bar.transform.parent.name);
        shooter.transform.position = new Vector3(2, 1, 2);
        // After one 0.02 s frame, the bar has moved to the enemy's screen x, and it sits above the
        // enemy on screen.
        Play.Do("wait 0.02");
        var onScreen = Camera.main.WorldToScreenPoint(shooter.transform.position);
        Assert.Equal(onScreen.x, bar.transform.position.x, 3);
        Assert.True(bar.transform.position.y > onScreen.y);
        shooter.GetComponent<Health>().dealDamage(15);
        // 15 of 30 health leaves half; the second 15 kills the shooter, and its bar is destroyed
        // with it.
        Assert.Equal(.5f, bar.value);
        shooter.GetComponent<Health>().dealDamage(15);
        Play.Do("wait 0.1");
        Assert.False(bar);
    }

    [Fact]
    public void EnemySpriteMirrorsWhenThePlayerChangesSide()
    {
        Play.FirstWave();
        var shooter = Play.Spawned("Shooter");
        float before = shooter.transform.localScale.x;
        // Moving the player far to the left puts it on the other side of the shooter.
        Play.Player.position = new Vector3(-20, 1, 0);
        Play.Do("wait 0.1");
        Assert.Equal(-before, shooter.transform.localScale.x);
        // A second wait must not flip the sprite back, so it mirrors only when the side changes,
        // not on every frame.
        Play.Do("wait 0.1");
        Assert.Equal(-before, shooter.transform.localScale.x);
    }
}
