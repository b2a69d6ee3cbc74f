using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static GameObject Spawned(string name) => Play.Enemies().First(e => e.name == name);

    /// <summary>Plays the level until the first wave is in, and leaves only the named enemy.</summary>
    static GameObject Alone(string name)
    {
        Play.Level();
        Play.Do("wait 2.1");
        foreach (var other in Play.Enemies().Where(e => e.name != name))
        {
            other.GetComponent<Health>().dealDamage(100);
        }
        return Spawned(name);
    }

    static int Count(object log, string text) => log.ToString().Split(text).Length - 1;

    [Fact]
    public void TargetLocksOnTheNearestEnemyAndRetargetsByDirection()
    {
        Play.Level();
        Play.Do("wait 2.1");
        var shooter = Spawned("Shooter");
        var charger = Spawned("Charger");
        shooter.transform.position = new Vector3(3, 1, 0);
        charger.transform.position = new Vector3(-5, 1, 0);
        var controller = Play.Get<PlayerController>("Player");
        var target = typeof(PlayerController).GetField("target", BindingFlags.NonPublic | BindingFlags.Instance);
        Play.Do("target");
        Assert.Same(shooter, target.GetValue(controller));
        Play.Do("retarget 1 0");
        Assert.Same(charger, target.GetValue(controller));
    }

    [Fact]
    public void ShooterWalksUpAndShootsThePlayerOncePerAttackRate()
    {
        var shooter = Alone("Shooter");
        float start = Vector3.Distance(shooter.transform.position, Vector3.up);
        Play.Do("swap", "wait 3");
        Assert.True(Vector3.Distance(shooter.transform.position, Vector3.up) < start - 4);
        Assert.InRange(Play.Get<Health>("Player").currentHealth, 70, 90);
    }

    [Fact]
    public void ChargerWindsUpDashesAndHitsThePlayer()
    {
        var charger = Alone("Charger");
        Play.Do("swap", "wait 3");
        var animator = charger.GetComponent<Animator>();
        Assert.True(animator.GetBool("Move") && animator.GetBool("Charge") && animator.GetBool("Attack"));
        Assert.Equal(90, Play.Get<Health>("Player").currentHealth);
    }

    [Fact]
    public void EnemiesFreezeFadeAndHoldFireOutsideTheGhostWorld()
    {
        var shooter = Alone("Shooter");
        shooter.transform.position = new Vector3(0, 1, 6);
        var log = Play.Log();
        Play.Do("wait 1");
        Assert.Equal(new Vector3(0, 1, 6), shooter.transform.position);
        Assert.Equal(.3f, shooter.GetComponentsInChildren<SpriteRenderer>()[0].color.a);
        Assert.True(shooter.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(0, Count(log, "Shooter attacks"));

        Play.Do("swap", "wait 0.1");
        Assert.True(shooter.transform.position.z < 6);
        Assert.Equal(1, shooter.GetComponentsInChildren<SpriteRenderer>()[0].color.a);
        Assert.False(shooter.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(1, Count(log, "Shooter attacks"));
    }
}
