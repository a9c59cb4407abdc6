/*
 * Holds state shared across the level: the pause flag, the audio manager, the end panel and the
 * list of live enemies. On Start it finds the AudioManager, spawns one random enemy per spawn
 * position, registers the boss's audio and stops the boss. Enemies report their removal through
 * RemoveUnitFromList. When that list empties on a kill-all level, the boss gate is activated.
 * PlayerWonTheLevel records the scene as done in PlayerPrefs, pauses the game and shows the win
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldController : MonoBehaviour
{
    public bool pauseGame;
    public List<Spell> spellLibrary;
    public List<Enemy> enemyLibrary; // avaleable enemies on level
    public List<SpawnPosition> spawnPositions; // each enemy spawn location
    [System.Serializable]
    public class SpawnPosition { public List<Enemy> enemyToSpawn; public Transform transform; }
    public PlayerController PC;
    public BossGateTrigger bossTriggerGate;
    public BossStats levelBoss;
    public AudioManager AM;
    public YouDiedPanel YDP;

    [Header("Level goal")]
    public bool goal_killAllEnemies = false;

    public List<EnemyController> enemiesOnMap;

    private void Start()
    {
        // Looked up at runtime, replacing any inspector value. It must be set before SpawnEnemies,
        // which registers every enemy's AudioSource with it.
        AM = FindObjectOfType<AudioManager>();

        // spawn random enemies taken from unit libary
        SpawnEnemies();

        // if boss exists register his audio and stop him
        if (levelBoss)
        {
            AM.AddSource(levelBoss.GetComponent<AudioSource>());
            levelBoss.GetComponent<BossController>().StopBoss();
        }
    }

    private void SpawnEnemies()
    {
        enemiesOnMap = new List<EnemyController>();
        //  random the enemies to spawn

        //  derermine where to spawn them
        foreach (SpawnPosition SP in spawnPositions)
        {
            // The integer Random.Range excludes its upper bound, so a list of 3 yields index 0, 1
            // or 2.
            Enemy enemy = SP.enemyToSpawn[Random.Range(0, SP.enemyToSpawn.Count)];

            GameObject newEnemy = Instantiate(enemy.prefab);

            List<Transform> nodes = new List<Transform>();
            // The spawn point's child transforms become the node list given to the enemy.
            foreach (Transform node in SP.transform)
            {
                nodes.Add(node);
            }

            newEnemy.GetComponent<EnemyController>().SpawnEnemy(enemy, SP.transform, nodes, this);
            enemiesOnMap.Add(newEnemy.GetComponent<EnemyController>());
            AM.AddSource(newEnemy.GetComponent<AudioSource>());
        }
    }


    public void RemoveUnitFromList(EnemyController ec)
    {
        enemiesOnMap.Remove(ec);

        // The gate opens only when the last enemy is removed and the level's goal is to kill all
        // enemies.
        if (enemiesOnMap.Count < 1)
        {
            if(goal_killAllEnemies)
            {
                SpawnBoss();
            }
        }
    }

    public void SpawnBoss()
    {
        if(bossTriggerGate != null)
        {
            bossTriggerGate.gameObject.SetActive(true);
        }
    }

    public void PlayerWonTheLevel()
    {
        Debug.Log("Player won the level");
        // The key is the scene name plus "_DONE", such as LevelBlue_DONE, the same keys
        // PlayerController's Shift+Q and Shift+W set.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_DONE", 1);
        pauseGame = true;
        YDP.ShowWinScreen();
    }
}
