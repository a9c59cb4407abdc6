/*
 * Drives a boss through a random loop of walking, idling and attacking inside a rectangle set by
 * two transforms. Every unpaused frame it turns the boss back upright. While active, it also
 * counts down its timers, runs the current state, checks melee range and rerolls the state every
 * few seconds. StartBoss and StopBoss switch the collider, sprite, health bar and audio on or off
 * and register the audio with the AudioManager. Attacks either launch a missile or deal melee
 * damage to the player reached through WorldController.
 */
using UnityEngine;

public class BossController : MonoBehaviour
{
    /// <summary>
    /// The integer values matter: Update picks a state with Random.Range(0, 3), which returns 0, 1
    /// or 2.
    /// </summary>
    public enum BossState
    {
        idling = 0,
        walking = 1,
        attacking = 2
    }

    public Transform minTransform;
    public Transform maxTransform;
    /// <summary>
    /// Upper bound of each random state duration; every reroll picks between 2 and this value.
    /// </summary>
    private float waitPerStateChange = 5f;
    public float attackCooldown = 0.5f;
    public float bossWidth = 2f;
    private Vector2 minPosition;
    private Vector2 maxPosition;
    public Vector3 desiredPosition;
    public bool active;
    private float waitTime;
    private float attackCooldownTimer;

    private BossStats BS;
    private Animator anim;
    private AudioSource AS;
    [SerializeField] public WorldController WC;
    [SerializeField] private SpriteRenderer spriteRenderer;
    private CapsuleCollider2D capsuleCol;

    public bool meleeAttack;
    public bool misileSpeedByHealth;
    public GameObject serpentPrefab;
    public BossState bossState;

    void Awake()
    {
        BS = GetComponent<BossStats>();
        anim = GetComponent<Animator>();
        AS = GetComponent<AudioSource>();
        capsuleCol = GetComponent<CapsuleCollider2D>();
        // Only the x and y of the bound transforms are kept, and they are read once here, so
        // moving those transforms later changes nothing.
        minPosition = minTransform.position;
        maxPosition = maxTransform.position;
        desiredPosition = new Vector3(Random.Range(minPosition.x, maxPosition.x), Random.Range(minPosition.y, maxPosition.y), 0f);
    }

    void Update()
    {
        if (WC.pauseGame) return;

        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, 60 * Time.deltaTime);

        // Turning upright runs even while inactive, but everything below needs active.
        if (!active) return;

        waitTime -= Time.deltaTime;
        attackCooldownTimer -= Time.deltaTime;
        switch(bossState)
        {
            case BossState.walking:
                anim.SetBool("idle", false);
                // waitTime is decremented a second time here, so a walking phase runs out about
                // twice as fast as the other states.
                waitTime -= Time.deltaTime;
                // Moves at half of BossStats.speed toward desiredPosition.
                transform.position += (desiredPosition - transform.position).normalized * BS.speed / 2 * Time.deltaTime;
                if(Vector2.Distance(transform.position, desiredPosition) < 1)
                {
                    // When the boss is within 1 unit of its target, one time in four it picks a
                    // random point in the bounds as the next target; otherwise it heads for where
                    // the player is now.
                    if (Random.Range(0, 4) == 0)
                        desiredPosition = new Vector3(Random.Range(minPosition.x, maxPosition.x), Random.Range(minPosition.y, maxPosition.y), 0);
                    else
                        desiredPosition = WC.PC.transform.position;
                    spriteRenderer.flipX = desiredPosition.x > transform.position.x;
                }
                break;
            case BossState.idling:
                anim.SetBool("idle", true);
                // Negative damage heals at healthRecovery per second, and TakeDamage caps the
                // result at baseHealth.
                BS.TakeDamage(-Time.deltaTime * BS.healthRecovery);
                break;
            case BossState.attacking:
                // Melee bosses leave the attacking state at once and strike only through the range
                // check below.
                if (meleeAttack) bossState = BossState.walking;
                else if (attackCooldownTimer < 0)
                {
                    AttackPlayer();
                }
                break;
        }

        if(meleeAttack)
        {
            if(Vector2.Distance(transform.position, WC.PC.transform.position) < bossWidth)
            {
                if (attackCooldownTimer < 0)
                {
                    AttackPlayer();
                }
            }
        }
    
        if (waitTime < 0)
        {
            // Each reroll can land on the current state again.
            bossState = (BossState)Random.Range(0, 3);
            waitTime = Random.Range(2f, waitPerStateChange);
        }
    }

    public void AttackPlayer()
    {
        attackCooldownTimer = attackCooldown;
        anim.SetTrigger("attack");
        // serpentPrefab must carry a MissileController. Without a prefab, a ranged boss only plays
        // the attack animation.
        if (serpentPrefab)
        {
            var serpent = Instantiate(serpentPrefab, transform.position, Quaternion.identity).GetComponent<MissileController>();
            if(misileSpeedByHealth)
            {
                // Missile speed rises as health falls: full health gives 20 - 15 = 5, half health
                // gives 12.5, and near zero health gives close to 20.
                serpent.SetTarget(WC.PC.transform, 20 - 15 * BS.currentHealth / BS.baseHealth, BS.damage, WC);
            }
            else
            {
                serpent.SetTarget(WC.PC.transform, 10f, BS.damage, WC);
            }
        }
        if (meleeAttack)
        {
            WC.PC.TakeDamage(BS.damage);
        }
    }

    public void StartBoss()
    {
        capsuleCol.enabled = true;
        spriteRenderer.enabled = true;
        BS.healthRenderer.enabled = true;
        AS.Play();
        WC.AM.AddSource(AS);
        active = true;
    }

    public void StopBoss()
    {
        capsuleCol.enabled = false;
        spriteRenderer.enabled = false;
        BS.healthRenderer.enabled = false;
        AS.Stop();
        WC.AM.RemoveSource(AS);
        active = false;
    }
}
