/*
 * Plays the levels' boss fights and checks what the boss, its trigger, its missiles and its clouds
 * do to the player and to the saved progress. Each test sets up its scene with Level or StartBoss,
 * then runs frames with Step and reads objects that it finds by type. The engine's state is
 * shared, so the tests depend on the assembly running them one at a time. Each test also starts
 * its own scene before it reads anything.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BossTests : Play
{
    [Fact]
    public void TheLastKillShowsTheTriggerThatStartsTheBossOnce()
    {
        Level("LevelBlue");
        BossGateTrigger trigger = World.bossTriggerGate;
        BossController boss = Find<BossController>();
        BossStats stats = boss.GetComponent<BossStats>();
        // The single assertion needs all three to be off before any kill: the trigger object, the
        // boss sprite and the boss health bar.
        Assert.False(trigger.gameObject.activeSelf || boss.GetComponent<SpriteRenderer>().enabled || stats.healthRenderer.enabled);
        // LevelBlue spawns two Golems. A dead enemy leaves enemiesOnMap, so index 0 names the
        // remaining Golem for the second kill. Only that second kill shows the trigger.
        World.enemiesOnMap[0].TakeDamage(1000);
        Step("1");
        Assert.False(trigger.gameObject.activeSelf);
        World.enemiesOnMap[0].TakeDamage(1000);
        Step("1");
        Assert.True(trigger.gameObject.activeSelf);

        // Moving the player to (0, 12) reaches the trigger, as StartBoss does. One frame is enough
        // to raise the gate and start the boss.
        Player.transform.position = new Vector3(0, 12);
        Step("1");
        Assert.True(trigger.gate.activeSelf && boss.active);
        Assert.True(boss.GetComponent<SpriteRenderer>().enabled && boss.GetComponent<CapsuleCollider2D>().enabled && stats.healthRenderer.enabled);
        Assert.True(boss.GetComponent<AudioSource>().isPlaying);
        // StopBoss must stop the music. Leaving and re-entering the trigger must not set the boss
        // active again.
        boss.StopBoss();
        Assert.False(boss.GetComponent<AudioSource>().isPlaying);
        Player.transform.position = Vector3.zero;
        Step("1");
        Player.transform.position = new Vector3(0, 12);
        Step("1");
        Assert.False(boss.active);
    }

    [Fact]
    public void TheTriggerStaysHiddenWhenTheGoalIsNotKillingAll()
    {
        Level("LevelBlue");
        // With the kill-all goal cleared before any kill, the trigger stays hidden even when every
        // enemy is dead.
        World.goal_killAllEnemies = false;
        foreach (EnemyController ec in All<EnemyController>()) ec.TakeDamage(1000);
        Step("1");
        Assert.False(World.bossTriggerGate.gameObject.activeSelf);
    }

    [Fact]
    public void ARangedBossFiresMissilesThatHurtOnContactAndVanish()
    {
        BossController boss = StartBoss("LevelBlue");
        // Forcing the attacking state makes LevelBlue's boss fire within one frame, and its
        // missile is expected to have speed 10.
        boss.bossState = BossController.BossState.attacking;
        Step("1");
        MissileController missile = Find<MissileController>();
        Assert.Equal(10, missile.speed);
        Vector3 from = missile.transform.position;
        // The assertion expects one unit of travel in five frames at speed 10, which implies 0.02
        // seconds a frame if speed is in units per second. The missile must also lose height.
        Step("5");
        Assert.Equal(1, Vector2.Distance(from, missile.transform.position), 2);
        Assert.True(missile.transform.position.y < from.y);
        // Putting the player on the missile makes them touch on the next frame. The missile must
        // be destroyed, and the player drops from 100 to 90 health.
        Player.transform.position = missile.transform.position;
        Step("1");
        Assert.False(missile);
        Assert.Equal(90, Player.currentHealth, 0);

        // With the player 30 units away, the 25 frames let a missile appear, and the loop then
        // follows it until it is destroyed. Its last timeAlive reading is expected near 2.5
        // seconds. At 0.02 seconds a frame that is about 125 frames, inside the loop's bound of
        // 200.
        Player.transform.position = new Vector3(30, 0);
        Step("25");
        missile = Find<MissileController>();
        float lived = 0;
        for (int i = 0; i < 200 && missile; i++)
        {
            lived = missile.timeAlive;
            Step("1");
        }
        Assert.Equal(2.5f, lived, 1);
    }

    [Fact]
    public void TheBossWalksIdlesHealingAndRedrawsItsBarOnAHit()
    {
        Level("LevelBlue");
        // Before the fight, the boss's goal is expected within x −5 to 5 and y 16 to 24.
        Vector3 goal = Find<BossController>().desiredPosition;
        Assert.InRange(goal.x, -5, 5);
        Assert.InRange(goal.y, 16, 24);
        BossController boss = StartBoss("LevelBlue");
        BossStats stats = boss.GetComponent<BossStats>();
        // After 50 damage, the bar must measure 0.3 by 3.75 and sit five units above the boss's
        // position.
        stats.TakeDamage(50);
        Assert.Equal(new Vector2(0.3f, 3.75f), stats.healthRenderer.size);
        Near(boss.transform.position.x, boss.transform.position.y + 5, stats.healthRenderer.transform.position);

        // Fifty idle frames must heal the boss to 152 while the animator's idle flag is set.
        boss.bossState = BossController.BossState.idling;
        Step("50");
        Assert.Equal(152, stats.currentHealth, 1);
        Assert.True(boss.GetComponent<Animator>().GetBool("idle"));
        // Walking toward a point ten units up, the boss is expected to move one unit straight up
        // in 25 frames.
        boss.bossState = BossController.BossState.walking;
        boss.desiredPosition = boss.transform.position + new Vector3(0, 10);
        Vector3 from = boss.transform.position;
        Step("25");
        Near(from.x, from.y + 1, boss.transform.position);

        // With the player 100 units away, the boss changes state on its own. Over 750 frames it
        // must pass through exactly three distinct states.
        Player.transform.position = new Vector3(100, 0);
        HashSet<BossController.BossState> seen = new HashSet<BossController.BossState>();
        for (int i = 0; i < 750; i++)
        {
            Step("1");
            seen.Add(boss.bossState);
        }
        Assert.Equal(3, seen.Count);
    }

    [Fact]
    public void AMeleeBossHitsWithinItsWidth()
    {
        BossController boss = StartBoss("LevelGreen");
        // LevelGreen's boss has no serpentPrefab. A player 1.5 units to its side loses 10 health
        // within one frame.
        Assert.Null(boss.serpentPrefab);
        Player.transform.position = boss.transform.position + new Vector3(1.5f, 0);
        Step("1");
        Assert.Equal(90, Player.currentHealth, 0);
        // A forced attack right after a hit must leave the boss walking after one frame.
        boss.bossState = BossController.BossState.attacking;
        Step("1");
        Assert.Equal(BossController.BossState.walking, boss.bossState);
        // With the player 30 units away, a forced attack must not lower the player's health. The
        // check uses >= so that regeneration may raise it.
        Player.transform.position = new Vector3(30, 0);
        Step("30");
        float health = Player.currentHealth;
        boss.bossState = BossController.BossState.attacking;
        Step("1");
        Assert.True(Player.currentHealth >= health);
    }

    [Fact]
    public void TheFinalBossFiresHomingMissilesFasterAsItWeakens()
    {
        BossController boss = StartBoss(Scenes.FinalLevel);
        // At 100 health, the final boss's missile is expected at speed 12.5, faster than the 10 of
        // LevelBlue's boss.
        boss.GetComponent<BossStats>().currentHealth = 100;
        boss.bossState = BossController.BossState.attacking;
        Step("1");
        MissileController missile = Find<MissileController>();
        Assert.Equal(12.5f, missile.speed);
        // With the player three units to the missile's left, one frame must turn targetDirection
        // to the unit vector (−1, 0).
        Player.transform.position = missile.transform.position + new Vector3(-3, 0);
        Step("1");
        Near(-1, 0, missile.targetDirection);
    }

    [Fact]
    public void ThePoisonBossDropsCloudsThatPoisonThePlayerFiveTimes()
    {
        // Without a started boss, 100 frames of LevelPurple produce no cloud.
        Level("LevelPurple");
        Step("100");
        Assert.Null(Find<PoisonousCloud>());
        // Starting the boss sets the animator's attack flag and leaves a cloud. Forcing idling
        // then gives walking after one frame.
        BossController boss = StartBoss("LevelPurple");
        PoisonousCloud cloud = Find<PoisonousCloud>();
        Assert.True(boss.GetComponent<Animator>().GetBool("attack"));
        boss.bossState = BossController.BossState.idling;
        Step("1");
        Assert.Equal(BossController.BossState.walking, boss.bossState);
        // Touching the cloud adds a PoisonousEffect to the player. Health readings of 95.1 after
        // 30 frames and 77.3 after 110 more combine the poison with regeneration, and by then the
        // effect is gone.
        Player.transform.position = cloud.transform.position;
        Step("1");
        Assert.NotNull(Player.GetComponent<PoisonousEffect>());
        Player.transform.position = new Vector3(30, 0);
        Step("30");
        Assert.Equal(95.1f, Player.currentHealth, 1);
        Step("110");
        Assert.Equal(77.3f, Player.currentHealth, 1);
        Assert.Null(Player.GetComponent<PoisonousEffect>());
        // Counted from the frame it was found, the cloud still exists after 942 frames and is gone
        // by 1002.
        Step("800");
        Assert.True(cloud);
        Step("60");
        Assert.False(cloud);
    }

    [Fact]
    public void KillingTheBossSavesTheLevelAndShowsTheWinPanel()
    {
        BossController boss = StartBoss("LevelBlue");
        // The killing blow saves LevelBlue_DONE as 1 and pauses the game at once, before any frame
        // runs.
        boss.GetComponent<BossStats>().TakeDamage(1000);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelBlue_DONE"));
        Assert.True(World.pauseGame);
        // After 110 frames the win text must show and the boss must be destroyed. Clicking Button
        // then leads to MainMenu.
        Assert.Contains("You retrieved the rune, good job!", Step("110"));
        Assert.False(boss);
        Assert.StartsWith("MainMenu", Step("click:Button"));

        // Beating the boss of the final level leads to Credits instead.
        boss = StartBoss(Scenes.FinalLevel);
        boss.GetComponent<BossStats>().TakeDamage(1000);
        Assert.StartsWith("Credits", Step("110"));
    }
}
