/*
 * Holds a boss's health and combat numbers, read by BossController. TakeDamage handles both damage
 * and healing (negative values) and resizes the health bar above the boss. When health reaches
 * zero, it reports the win to WorldController.
 */
using UnityEngine;

public class BossStats : MonoBehaviour
{
    public float currentHealth;
    public float baseHealth;
    public float waitPerStateChange = 5f;
    public float healthRecovery;
    public float damage;
    public float speed;
    private float waitTime;
    private float healthBarTime;
    private float attackCooldownTimer;

    public SpriteRenderer healthRenderer;

    // Start is called before the first frame update
    void Start()
    {
        currentHealth = baseHealth;
    }

    public void TakeDamage(float damage)
    {
        currentHealth -= damage;
        healthRenderer.transform.position = new Vector2(transform.position.x, transform.position.y + 5);
        // Bar height is the health fraction times 5, so full health draws a bar 5 units tall.
        healthRenderer.size = new Vector2(0.3f, currentHealth / baseHealth *5);
        healthRenderer.enabled = true;
        if (currentHealth <= 0)
        {
            Die();
        }
        // The cap is applied after the bar is sized and after the death check.
        if (currentHealth > baseHealth) currentHealth = baseHealth;
    }

    public void Die()
    {
        // Needs a BossController on the same object to reach WorldController.
        GetComponent<BossController>().WC.PlayerWonTheLevel();
        Destroy(gameObject);
    }
}
