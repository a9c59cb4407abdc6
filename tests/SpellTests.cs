/*
 * Tests the spells by loading a level, sending input through Step, and checking the world
 * afterwards: a thrown spell's particles and damage, area damage to enemies and the boss, how far
 * and how long a spell flies, a buff's effects and refresh, and a summon's log line.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpellTests : Play
{
    // Puts the player 3 units left of the target, aiming at it, chooses the spell and casts it.
    private static void CastAt(Component target, string runes)
    {
        Player.transform.position = target.transform.position - new Vector3(3, 0);
        Step("1 3,0 " + runes);
        Step("1 Mouse0");
    }

    [Fact]
    public void AThrowableHitsAnEnemyWithItsParticles()
    {
        Level("LevelBlue");
        EnemyController target = World.enemiesOnMap[0];
        CastAt(target, "Alpha1");
        Assert.NotNull(Named<ParticleSystemRenderer>("Fireball Spawn"));
        Assert.NotNull(Named<ParticleSystemRenderer>("Fireball Trail"));
        Step("20");
        Assert.Null(Find<SpellController>());
        Assert.Equal(75, target.currentHealth);
        Assert.NotNull(Named<ParticleSystemRenderer>("Fireball Burst"));
        Step("60");
        Assert.Null(Named<ParticleSystemRenderer>("Fireball Burst"));
        Assert.Null(Named<ParticleSystemRenderer>("Fireball Spawn"));
    }

    [Fact]
    public void AnAoEThrowableAlsoHitsEveryEnemyWithinTwoUnits()
    {
        // Moving the second spawn to (9,1) puts that enemy within range of the area hit. The
        // directly hit enemy is the one left on 60.
        Level("LevelBlue", () => World.spawnPositions[1].transform.position = new Vector3(9, 1));
        EnemyController[] enemies = World.enemiesOnMap.ToArray();
        CastAt(enemies[0], "Alpha2");
        Step("20");
        Assert.Equal(new float[] { 60, 80 }, enemies.Select(e => e.currentHealth).OrderBy(h => h));
    }

    [Fact]
    public void ASpellHitsTheBossAndItsAoEHitsItAgain()
    {
        BossController boss = StartBoss("LevelBlue");
        boss.bossState = BossController.BossState.idling;
        CastAt(boss, "Alpha2");
        Step("20");
        Assert.Equal(160, boss.GetComponent<BossStats>().currentHealth, 0);
    }

    [Fact]
    public void AThrowableFliesAtTenUnitsASecondForTenSeconds()
    {
        Level("LevelBlue");
        Step("1 Alpha1 0,5");
        Step("1 Mouse0");
        SpellController spell = Find<SpellController>();
        Step("50");
        // Fifty steps should carry the spell 10 units. It is still alive after 495 steps and gone
        // after 505.
        Near(0, 10, spell.transform.position);
        Step("445");
        Assert.True(spell);
        Step("10");
        Assert.False(spell);
    }

    [Fact]
    public void ABuffAddsHealthOnceAndSpeedForItsTimeAndARecastRefreshesIt()
    {
        Level("LevelBlue");
        Player.currentHealth = 50;
        Step("1 Alpha3");
        Step("1 Mouse0");
        // Health rises once, from 50 to 70, and speed goes from its base of 2 to 4.
        Assert.Equal(70, Player.currentHealth, 0);
        Assert.Equal(4, Player.speed);
        Assert.Null(Find<SpellController>());
        // The recast restarts the timer. Speed is still 4 at step 350 and back to 2 by step 410,
        // when the effect component is also gone.
        Step("150");
        Step("1 Mouse0");
        Assert.Equal(4, Player.speed);
        Step("200");
        Assert.Equal(4, Player.speed);
        Step("60");
        Assert.Equal(2, Player.speed);
        Assert.Null(Player.GetComponent<SpellBuffEffect>());
    }

    [Fact]
    public void ASummonLogs()
    {
        StringWriter log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        Level("LevelBlue");
        Step("1 Alpha1 Alpha2 Alpha3");
        Step("1 Mouse0");
        // Console output is restored before the assertion, so a failing check does not leave it
        // redirected.
        System.Console.SetOut(console);
        Assert.Contains("Summon Summon Golem", log.ToString());
    }
}
