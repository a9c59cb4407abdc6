/*
 * Checks the two Golems that LevelBlue spawns: where they stand and patrol, how they look, and how
 * they chase, strike, heal and die. The tests do this by stepping frames and reading the enemies'
 * components. Play.Level filters the spawns to Golems and runs the first frame, so each test
 * starts with both enemies in place.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
    [Fact]
    public void ALevelSpawnsOneEnemyAtEachPositionFromItsAsset()
    {
        Level("LevelBlue");
        // The first spawn position's first asset is the source that the spawned enemy's color and
        // animator controller must match.
        Enemy golem = World.spawnPositions[0].enemyToSpawn[0];
        Assert.Equal(new[] { "Golem", "Golem" }, All<EnemyController>().Select(e => e.name));
        EnemyController ec = World.enemiesOnMap[0];
        // The first enemy patrols between (8, 0) and (8, 3). Its only child is its health bar,
        // which is 0.2 by 1 at full health and sits at (8, 2).
        Assert.Equal(new[] { new Vector3(8, 0), new Vector3(8, 3) }, ec.patrolPosition);
        Assert.Equal(golem.enemyColor, ec.GetComponent<SpriteRenderer>().color);
        Assert.Equal(new Vector2(1.5f, 2), ec.GetComponent<CapsuleCollider2D>().size);
        Assert.Equal(new Vector2(0, 0.5f), ec.GetComponent<CapsuleCollider2D>().offset);
        SpriteRenderer bar = ec.transform.Cast<Transform>().Single().GetComponent<SpriteRenderer>();
        Assert.Equal(new Vector2(0.2f, 1), bar.size);
        Near(8, 2, bar.transform.position);
        Assert.Same(golem.AnimatorController, ec.GetComponent<Animator>().runtimeAnimatorController);
    }

    [Fact]
    public void AnEnemyInSightChasesAndHitsOnItsCooldown()
    {
        Level("LevelBlue");
        EnemyController ec = World.enemiesOnMap[0];
        // At x 11.5 the player stands 3.5 units right of the enemy, close enough for it to attack
        // on the first frame. Counting frames from there, health is still 100 at frame 16 and 90
        // by frame 26. Regeneration then brings it to 91 at zero decimals by frame 66, and the
        // next hit gives 81 by frame 78.
        Player.transform.position = new Vector3(11.5f, 0);
        Step("1");
        Assert.Equal(EnemyController.EnemyState.attacking, ec.enemyState);
        Step("15");
        Assert.Equal(100, Player.currentHealth);
        Assert.True(ec.GetComponent<SpriteRenderer>().flipX);
        Step("10");
        Assert.Equal(90, Player.currentHealth, 0);
        Step("40");
        Assert.Equal(91, Player.currentHealth, 0);
        Step("12");
        Assert.Equal(81, Player.currentHealth, 0);
    }

    [Fact]
    public void AnEnemyPatrolsItsPointsAndHealsWhileIdle()
    {
        Level("LevelBlue");
        EnemyController ec = World.enemiesOnMap[0];
        // In these readings the bar height is health over 100. One frame of idle healing raises 40
        // to 40.02, which gives 0.4002 and rounds to 0.4 at three decimals.
        ec.currentHealth = 40;
        Step("1");
        Assert.Equal(40.02f, ec.currentHealth, 3);
        Assert.Equal(0.4f, ec.transform.Cast<Transform>().Single().GetComponent<SpriteRenderer>().size.y, 3);
        Assert.Equal(EnemyController.EnemyState.patroling, ec.enemyState);
        float highest = 0;
        bool idled = false;
        // The loop stops once the enemy has reached y 2 and come back to y 1 or below, or after
        // 1000 frames. The test expects a peak between 2 and 2.1, below the patrol point at y 3,
        // with an idle state after passing y 1.
        for (int i = 0; i < 1000 && (highest < 2 || ec.transform.position.y > 1); i++)
        {
            Step("1");
            highest = System.Math.Max(highest, ec.transform.position.y);
            idled |= highest > 1 && ec.enemyState == EnemyController.EnemyState.idling;
        }
        Assert.True(idled);
        Assert.InRange(highest, 2, 2.1f);
        Assert.True(ec.transform.position.y <= 1);
    }

    [Fact]
    public void AHitShowsTheBarAndEngagesUntilOutOfRangeAndDeathLeavesTheList()
    {
        Level("LevelBlue");
        EnemyController ec = World.enemiesOnMap[0];
        SpriteRenderer bar = ec.transform.Cast<Transform>().Single().GetComponent<SpriteRenderer>();
        // At 30 units away the player is ignored and the bar stays hidden. Fifty damage then
        // halves the bar at once.
        Player.transform.position = new Vector3(-30, 0);
        Step("1");
        Assert.False(bar.enabled);
        ec.TakeDamage(50);
        Assert.Equal(new Vector2(0.2f, 0.5f), bar.size);
        // The hit keeps the enemy attacking, with its bar shown, through 119 frames. The enemy
        // must be patroling again within 129 frames, and the bar hidden within 159.
        Step("119");
        Assert.Equal(EnemyController.EnemyState.attacking, ec.enemyState);
        Assert.True(bar.enabled);
        Step("10");
        Assert.Equal(EnemyController.EnemyState.patroling, ec.enemyState);
        Step("30");
        Assert.False(bar.enabled);

        // A second 50 damage kills the enemy. After one frame the object is destroyed, and
        // enemiesOnMap holds only the other Golem.
        ec.TakeDamage(50);
        Step("1");
        Assert.False(ec);
        Assert.Single(World.enemiesOnMap);
    }
}
