/*
 * Describes one kind of enemy as an asset. EnemyController.SpawnEnemy reads its colour, health,
 * speeds, size, ranges, damage, cooldown, animator override and sounds for a spawned unit.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Enemy", menuName = "#Enemy")]
public class Enemy : ScriptableObject
{
    public Color enemyColor;
    public GameObject prefab;

    public float baseHealth = 100;
    public float idleSpeed = 2;
    public float enrageSpeed = 2;
    public float restorationRateHealth = 1;

    /// <summary>
    /// Height and width size the unit's collider. Height also sets the health bar size and
    /// position, and width sets the melee reach (width + 1).
    /// </summary>
    public float enemyHeight = 1;
    public float enemyWidth = 1;

    public float damage;
    public float sightRange;
    public float disengageRange;
    public float attackCooldown;

    public AnimatorOverrideController AnimatorController;
    public AudioClip unitHurt;
    public AudioClip unitAttack;
}
