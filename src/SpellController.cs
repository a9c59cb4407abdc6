/*
 * Moves a spawned spell projectile and applies its effect. CastSpell must be called right after
 * Instantiate. It stores the Spell data, speed, direction and caster, turns the object toward its
 * direction and runs Casted. Casted spawns particles, and for buff spells it applies a
 * SpellBuffEffect to the caster and destroys the projectile at once. Update moves the projectile
 * in a straight line and destroys it after 10 seconds. OnTriggerEnter2D applies damage depending
 * on who cast it, and OnDestroy spawns the destroy particle.
 */
using UnityEngine;

public class SpellController : MonoBehaviour
{
    private float speed;
    private Vector3 direction;
    private Spell spell;
    private bool castedByPlayer;
    private GameObject caster;

    float lifeTime = 10;
    public void CastSpell(float spd, Vector3 dir, Spell spl, GameObject cstr)
    {
        spell = spl;
        speed = spd;
        direction = dir;
        caster = cstr;

        if (caster != null)
        {
            // A Component converts to true when present, so this is true only if the caster has a
            // PlayerController.
            castedByPlayer = caster.GetComponent<PlayerController>();
            // The position terms cancel, leaving (dir.x, dir.y, 0). For example, dir (0, 1, 0)
            // gives 90 degrees, so the sprite faces up.
            Vector3 pos = new Vector3(transform.position.x + dir.x - transform.position.x, transform.position.y + dir.y - transform.position.y, 0);
            float angle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        Casted();
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
        lifeTime -= Time.deltaTime;
        if(lifeTime < 0)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        // Runs on every destruction of the projectile: lifetime expiry, a hit, or the immediate
        // destroy of a buff cast.
        if (spell.destroyParticle)
        {
            Instantiate(spell.destroyParticle, transform.position, Quaternion.identity);
        }
    }

    private void Casted()
    {
        if(spell.spellParticle)
        {
            Instantiate(spell.spellParticle, transform);
        }
        if (spell.spawnParticle)
        {
            Instantiate(spell.spawnParticle, transform.position, Quaternion.identity);
        }

        switch (spell.type)
        {
            case Spell.SpellType.throwable:
                break;
            case Spell.SpellType.buff:
                // Any buff already on the caster with the same health and speed values is stopped
                // first, so recasting it restarts the timer instead of stacking. Buffs with other
                // values remain.
                SpellBuffEffect[] effects = caster.GetComponents<SpellBuffEffect>();
                if(effects.Length > 0)
                {
                    for (int i = 0; i < effects.Length; i++)
                    {
                        if(effects[i].health == spell.health && effects[i].speed == spell.speed)
                        {
                            effects[i].StopEffect();
                        }
                    }
                }

                SpellBuffEffect effect = caster.AddComponent<SpellBuffEffect>();
                effect.StartEffect(spell.health, spell.speed, spell.buffTime);
                Destroy(this.gameObject);
                break;
            case Spell.SpellType.summon:
                Debug.Log("Summon " + spell.name);
                break;
            default:
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Friendliness is decided by whether the caster had a PlayerController when casting, so a
        // player spell only damages objects tagged Enemy.
        if(castedByPlayer)
        {
            if(collision.CompareTag("Enemy"))
            {
                if (collision.GetComponent<EnemyController>())
                {
                    collision.GetComponent<EnemyController>().TakeDamage(spell.damage);
                }
                if (collision.GetComponent<BossStats>())
                {
                    collision.GetComponent<BossStats>().TakeDamage(spell.damage);
                }

                // Every Enemy-tagged collider within 2 units of the projectile also takes the
                // spell's damage, including the collider just hit when it lies inside the circle.
                if (spell.AoEdamage)
                {
                    Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, 2f);
                    foreach (Collider2D hit in hits)
                    {
                        if (hit.CompareTag("Enemy"))
                        {
                            if (hit.GetComponent<EnemyController>())
                            {
                                hit.GetComponent<EnemyController>().TakeDamage(spell.damage);
                            }
                            if (hit.GetComponent<BossStats>())
                            {
                                hit.GetComponent<BossStats>().TakeDamage(spell.damage);
                            }
                        }
                    }
                }

                // The projectile is destroyed only when it touches an Enemy-tagged collider; other
                // triggers let it pass.
                Destroy(this.gameObject);
            }
        }
        else // enemy spell
        {
            if(collision.CompareTag("Player"))
            {
                // Player-tagged colliders are expected to carry a PlayerController here.
                collision.GetComponent<PlayerController>().TakeDamage(spell.damage);

                Destroy(this.gameObject);
            }
        }
    }
}
