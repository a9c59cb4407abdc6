using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start's own scenes on its typed steps and reads what the game shows or keeps.
/// </summary>
public abstract class Play
{
    protected static PlayerController Player { get { return Find<PlayerController>(); } }
    protected static WorldController World { get { return Find<WorldController>(); } }

    protected static string Step(string line) { return Program.Step(line); }
    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    protected static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
    protected static T Named<T>(string name) where T : Component { return Program.Find<T>(name); }

    protected static int RunesWon()
    {
        return PlayerPrefs.GetInt("LevelBlue_DONE") + PlayerPrefs.GetInt("LevelGreen_DONE") + PlayerPrefs.GetInt("LevelPurple_DONE");
    }

    protected static void Near(float x, float y, Vector3 actual)
    {
        Assert.Equal(x, actual.x, 2);
        Assert.Equal(y, actual.y, 2);
    }

    // A level with only Golems at its spawn positions, after its first frame; the seed fixes the
    // scripts' other picks, and setup changes the scene's data before that frame.
    protected static void Level(string scene, System.Action setup = null)
    {
        Random.InitState(1);
        Program.Begin(scene);
        foreach (WorldController.SpawnPosition sp in World.spawnPositions)
        {
            sp.enemyToSpawn = sp.enemyToSpawn.Where(e => e.name == "Golem").ToList();
        }
        setup?.Invoke();
        Step("1");
    }

    // Kills the level's enemies and walks the player into the boss trigger, which starts the boss.
    protected static BossController StartBoss(string scene)
    {
        Level(scene);
        foreach (EnemyController ec in All<EnemyController>()) ec.TakeDamage(1000);
        Step("1");
        Player.transform.position = new Vector3(0, 12);
        Step("2");
        return Find<BossController>();
    }
}
