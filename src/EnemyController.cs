/*
 * Runs one ordinary enemy. SpawnEnemy must be called first: it binds the unit to an Enemy asset, a
 * patrol route and the WorldController that Update and TakeDamage rely on. Each unpaused frame,
 * the unit switches to attacking when the player is within sight range and hides its health bar
 * three seconds after the last hit. It then runs the current state: walking its route back and
 * forth, idling while it heals, or chasing and striking the player. When the unit is destroyed, it
 * removes itself from WorldController's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public enum EnemyState
    {
        patroling,
        idling,
        attacking
    }

    public float waitPerStateChange = 5f;
    /// <summary>
    /// Direction of travel along the patrol list, +1 or -1. It flips at either end, so the route
    /// runs back and forth.
    /// </summary>
    public int posIncreaser = 1;

    public float currentHealth;
    /// <summary>
    /// Index 0 is the spawn point, followed by the positions of the given patrol transforms.
    /// </summary>
    public List<Vector3> patrolPosition;
    public int currentPatrolPosition;
    public WorldController WC;

    [SerializeField] private SpriteRenderer enemyRenderer;
    [SerializeField] private SpriteRenderer healthRenderer;
    private Enemy thisEnemy;
    public EnemyState enemyState;
    /// <summary>
    /// Idle time left. It starts at zero, so an idle unit with no new time set goes back to
    /// patrolling on the next frame.
    /// </summary>
    private float waitTime;
    private float healthBarTime;
    /// <summary>
    /// Seconds since entering attacking; SetState resets it.
    /// </summary>
    private float engageTimer;
    private float attackCooldownTimer;
    private AudioSource AS;
    private Animator anim;
    private CapsuleCollider2D col;

    public void SpawnEnemy(Enemy enemy, Transform startPosition, List<Transform> patrolPositions, WorldController wc)
    {
        WC = wc;
        transform.position = startPosition.position;
        thisEnemy = enemy;
        name = thisEnemy.name;
        enemyRenderer.color = thisEnemy.enemyColor;

        currentHealth = thisEnemy.baseHealth;
        currentPatrolPosition = 0;

        AS = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        anim.runtimeAnimatorController = thisEnemy.AnimatorController;

        healthRenderer.transform.position = new Vector2(transform.position.x, transform.position.y + thisEnemy.enemyHeight);
        // Bar height is the health fraction, halved, times enemyHeight; a unit 2 tall at full
        // health gets a bar 1 unit tall.
        healthRenderer.size = new Vector2(0.2f, currentHealth / thisEnemy.baseHealth / 2 * thisEnemy.enemyHeight);
        col = GetComponent<CapsuleCollider2D>();
        col.size = new Vector2(thisEnemy.enemyWidth, thisEnemy.enemyHeight);
        // Keeps the capsule's bottom at -0.5 for any height: height 1 gives offset 0, and height 3
        // gives offset 1, with the bottom at 1 - 1.5.
        col.offset = new Vector2(0f, thisEnemy.enemyHeight / 2 - 0.5f);

        patrolPosition = new List<Vector3>();
        patrolPosition.Add(transform.position);
        foreach (Transform t in patrolPositions)
        {
            patrolPosition.Add(t.position);
        }

        enemyState = EnemyState.idling;
    }

    public void TakeDamage(float damage)
    {
        // The hurt sound plays only if the source is silent, so it never cuts off an attack sound.
        if(thisEnemy.unitHurt != null && !AS.isPlaying)
        {
            AS.clip = thisEnemy.unitHurt;
            AS.Play();
        }
        currentHealth -= damage;
        healthRenderer.size = new Vector2(0.2f, currentHealth / thisEnemy.baseHealth / 2 * thisEnemy.enemyHeight);
        healthRenderer.enabled = true;
        healthBarTime = 3f;
        if (currentHealth <= 0)
        {
            // Destroy takes effect after the current frame's updates, so the state change below
            // still runs on a dying unit.
            Destroy(gameObject);
        }
        // Any hit makes the unit aggressive, however far away the player is.
        if(enemyState != EnemyState.attacking)
        {
            SetState(EnemyState.attacking);
        }
    }

    private void OnDestroy()
    {
        WC.RemoveUnitFromList(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (WC.pauseGame) return;

        attackCooldownTimer -= Time.deltaTime;
        healthBarTime -= Time.deltaTime;
        float distFromPlayer = Vector2.Distance(transform.position, WC.PC.transform.position);
        if (distFromPlayer < thisEnemy.sightRange)
        {
            // Set only when not attacking yet, so engageTimer is not reset while the player stays
            // in sight.
            if (enemyState != EnemyState.attacking) SetState(EnemyState.attacking);
        }
        if (healthBarTime < 0)
        {
            healthRenderer.enabled = false;
        }
            
        switch (enemyState)
        {
            case EnemyState.patroling:
                // Moves toward the current waypoint at idleSpeed. Coming within 1 unit switches to
                // idling and advances the index.
                transform.position += (patrolPosition[currentPatrolPosition] - transform.position).normalized * thisEnemy.idleSpeed * Time.deltaTime;
                if (Vector2.Distance(transform.position, patrolPosition[currentPatrolPosition]) < 1f)
                {
                    SetState(EnemyState.idling);
                    if(patrolPosition.Count > 1)
                    {
                        // Example with three points: the index goes 0, 1, 2, then the direction
                        // flips and it goes 1, 0, then it flips again.
                        if (currentPatrolPosition == patrolPosition.Count - 1 && posIncreaser > 0 || currentPatrolPosition == 0 && posIncreaser < 0)
                        {
                            posIncreaser *= -1;
                        }
                        currentPatrolPosition += posIncreaser;
                        enemyRenderer.flipX = patrolPosition[currentPatrolPosition].x > transform.position.x;
                    }
                    // Only one arrival in three sets a new idle time between 0 and
                    // waitPerStateChange. Otherwise waitTime is still below zero from the last
                    // idle, and patrolling resumes on the next frame.
                    if (Random.Range(0, 3) == 0)
                    {
                        waitTime = Random.Range(0, waitPerStateChange);
                    }
                }
                break;
            case EnemyState.idling:
                waitTime -= Time.deltaTime;
                if (waitTime < 0)
                {
                    SetState(EnemyState.patroling);
                }
                currentHealth += Time.deltaTime * thisEnemy.restorationRateHealth;
                // Healing stops at baseHealth, and the bar is resized each idle frame even while
                // hidden.
                if (currentHealth > thisEnemy.baseHealth) currentHealth = thisEnemy.baseHealth;
                healthRenderer.size = new Vector2(0.2f, currentHealth / thisEnemy.baseHealth / 2 * thisEnemy.enemyHeight);
                break;
            case EnemyState.attacking:
                engageTimer += Time.deltaTime;
                // The unit gives up only when the player is beyond disengageRange and more than
                // 2.5 seconds have passed since engaging. If the player is still within
                // sightRange, the check at the top of Update switches straight back to attacking.
                if (distFromPlayer > thisEnemy.disengageRange && engageTimer > 2.5f)
                {
                    SetState(EnemyState.patroling);
                }
                // Strikes when within enemyWidth + 1 units; otherwise it faces the player and
                // chases at enrageSpeed.
                if (distFromPlayer < thisEnemy.enemyWidth + 1)
                {
                    AttackPlayer();
                }
                else
                {
                    enemyRenderer.flipX = WC.PC.transform.position.x > transform.position.x;
                    transform.position += (WC.PC.transform.position - transform.position).normalized * thisEnemy.enrageSpeed * Time.deltaTime;
                }

                break;
        }
            
        // Turns back upright by up to 45 degrees per second.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, 45 * Time.deltaTime);
    }

    /// <summary>
    /// Sets the animator's idle flag for idling and patrolling and restarts engageTimer on entering
    /// attacking; attacking leaves the idle flag unchanged.
    /// </summary>
    public void SetState(EnemyState state)
    {
        switch(state)
        {
            case EnemyState.idling:
                anim.SetBool("idle", true);
                break;
            case EnemyState.patroling:
                anim.SetBool("idle", false);
                break;
            case EnemyState.attacking:
                engageTimer = 0f;
                break;
        }
        enemyState = state;
    }

    public void AttackPlayer()
    {
        // Only one strike per attackCooldown. The attack sound plays only if the source is silent,
        // but damage is dealt either way.
        if(attackCooldownTimer < 0)
        {
            if (thisEnemy.unitAttack != null && !AS.isPlaying)
            {
                AS.clip = thisEnemy.unitAttack;
                AS.Play();
            }
            anim.SetTrigger("attack");
            attackCooldownTimer = thisEnemy.attackCooldown;
            WC.PC.TakeDamage(thisEnemy.damage);
        }
    }
}
