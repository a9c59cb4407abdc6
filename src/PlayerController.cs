/*
 * Drives the player every frame. WASD moves the player and sets which way it faces, the staff
 * rotates toward the mouse, and a left click fires the selected spell. Health and mana regenerate,
 * and the values are pushed to the stats bar. When a WorldController is assigned, it registers the
 * two audio sources, its pauseGame flag stops Update completely, and death hands control to its
 * YouDiedPanel. Clicking does nothing until SetSpellToCast has supplied a spell. Other components
 * hurt the player through TakeDamage.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    // player components
    [SerializeField]
    private GameObject staff;
    [SerializeField]
    private SpriteRenderer staffRenderer;
    private Camera cam;

    [SerializeField]
    private WorldController WC;

    // player stats
    [SerializeField] public float speed = 2;
    private Spell spellToCast;
    public float currentHealth;
    public float currentMana;
    /// <summary>
    /// Counts down every frame and may go negative. A spell can be cast only while it is below
    /// zero, and the staff particles are shown again at that point.
    /// </summary>
    private float spellCooldownTimer;
    /// <summary>
    /// Offset added to the mouse angle so the staff sprite points at the cursor. It is -60 when
    /// facing right and 240 when facing left, switched by the D and A branches.
    /// </summary>
    private float angleToAdd = -60;

    public float baseHealth = 100;
    public float restorationRateHealth = 1;
    public float baseMana = 100;
    public float restorationRateMana = 5;

    // player animation
    private float timeSinceMovement;
    private Animator anim;
    [SerializeField] private SpriteRenderer SR;

    // player GUI
    [SerializeField] private StatsBar SB;

    // player sound
    [SerializeField] private AudioSource hurtPlayerAudioSource;
    [SerializeField] private AudioSource spellCastAudioSource;

    private void Start()
    {
        cam = Camera.main;
        anim = GetComponent<Animator>();

        currentHealth = baseHealth;
        currentMana = baseMana;

        if (WC)
        {
            WC.AM.AddSource(hurtPlayerAudioSource);
            WC.AM.AddSource(spellCastAudioSource);
        }

    }

    void Update()
    {
        // pause game when ask
        if (WC && WC.pauseGame)
        {
            // Returning here skips the cooldown, movement, regeneration and GUI refresh, so
            // nothing advances while paused.
            return;
        }

        // update spell cooldown
        spellCooldownTimer -= Time.deltaTime;
        if (spellCooldownTimer < 0)
        {
            staffRenderer.GetComponentInChildren<ParticleSystemRenderer>().enabled = true;
        }

        // update animation timer
        timeSinceMovement += Time.deltaTime;

        //movement
        if (Input.GetKey(KeyCode.W))
        {
            transform.position += Vector3.up * speed * Time.deltaTime;
            timeSinceMovement = 0;
        }
        if (Input.GetKey(KeyCode.S))
        {
            transform.position += -Vector3.up * speed * Time.deltaTime;
            timeSinceMovement = 0;
        }
        // The branches are independent. Holding W and S together cancels out, and if A and D are
        // both held, D runs last and decides the facing.
        if (Input.GetKey(KeyCode.A))
        {
            transform.position += Vector3.left * speed * Time.deltaTime;
            SR.flipX = true;
            staffRenderer.flipX = true;
            angleToAdd = 240;
            // Sorting order -1 draws the staff and its particles behind the player when facing
            // left. The D branch uses +1 to draw them in front.
            staffRenderer.sortingOrder = -1;
            staffRenderer.GetComponentInChildren<ParticleSystemRenderer>().sortingOrder = -1;
            timeSinceMovement = 0;
        }
        if (Input.GetKey(KeyCode.D))
        {
            transform.position += -Vector3.left * speed * Time.deltaTime;
            SR.flipX = false;
            staffRenderer.flipX = false;
            angleToAdd = -60;
            staffRenderer.sortingOrder = 1;
            staffRenderer.GetComponentInChildren<ParticleSystemRenderer>().sortingOrder = 1;
            timeSinceMovement = 0;
        }
        // cheats - give all runes
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Q))
        {
            PlayerPrefs.SetInt("LevelBlue_DONE", 1);
            PlayerPrefs.SetInt("LevelGreen_DONE", 1);
            PlayerPrefs.SetInt("LevelPurple_DONE", 1);
        }
        // cheats - remove all runes
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.W))
        {
            PlayerPrefs.SetInt("LevelBlue_DONE", 0);
            PlayerPrefs.SetInt("LevelGreen_DONE", 0);
            PlayerPrefs.SetInt("LevelPurple_DONE", 0);
        }

        //animation
        if (timeSinceMovement > 1)
        {
            anim.speed = 1.0f;
            anim.SetBool("idle", true);
        }
        else if (timeSinceMovement == 0)
        {
            anim.SetBool("idle", false);
            anim.speed = 1;
        }
        else
        {
            anim.speed = 0;
        }

        // staff rotation
        Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
        // Vector from the player to the cursor on the XY plane. A cursor straight above gives an
        // angle of 90, so the staff is set to 30 while facing right.
        Vector3 dir = new Vector3(pos.x - transform.position.x, pos.y - transform.position.y, 0);
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        staff.transform.rotation = Quaternion.Euler(0, 0, angle + angleToAdd);

        // Eases any rotation of the player body back to upright at 45 degrees per second.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, 45 * Time.deltaTime);

        // spell casting
        if (Input.GetMouseButtonDown(0) && spellCooldownTimer < 0)
        {
            // dir is passed unnormalized; CastSpell normalizes it before handing it to the
            // projectile.
            CastSpell(dir);
        }


        // health and mana update
        if (currentHealth <= 0) // player died
        {
            PlayerDied();
        }

        // Regeneration can overshoot base by one frame's worth before the else branch clamps it.
        // For example, with base 100, health 99.99, rate 1 and a 0.02 s frame, health reaches
        // 100.01, then 100 the next frame. The same clamp trims any health a buff adds above base.
        if (currentHealth < baseHealth) // update hp
        {
            currentHealth += Time.deltaTime * restorationRateHealth;
        }
        else
        {
            currentHealth = baseHealth;
        }
        if (currentMana < baseMana) // update mana
        {
            currentMana += Time.deltaTime * restorationRateMana;
        }
        else
        {
            currentMana = baseMana;
        }

        // refresh gui
        RefreshGUI();
    }

    public void PlayerDied()
    {
        if (WC)
        {
            WC.pauseGame = true;
            WC.YDP.ShowScreen();
        }
    }

    private void CastSpell(Vector3 direction)
    {
        // Without a spell or with too little mana, nothing happens and no cooldown starts. The
        // check also keeps mana from going below zero.
        if (spellToCast != null && currentMana >= spellToCast.manaCost)
        {
            GameObject spell = Instantiate(spellToCast.prefab, transform.position, Quaternion.identity);
            // Speed 10 is the projectile speed. Passing this object as the caster makes
            // SpellController treat the spell as player-cast.
            spell.GetComponent<SpellController>().CastSpell(10, direction.normalized, spellToCast, this.gameObject);

            spellCooldownTimer = spellToCast.spellCooldown;
            staffRenderer.GetComponentInChildren<ParticleSystemRenderer>().enabled = false;

            spellCastAudioSource.clip = spellToCast.spellSound;
            spellCastAudioSource.Play();

            currentMana -= spellToCast.manaCost;
        }
    }

    public void SetSpellToCast(Spell spell)
    {
        spellToCast = spell;
    }

    private void RefreshGUI()
    {
        if (SB)
        {
            SB.RefreshStatsUI(currentHealth, baseHealth, currentMana, baseMana);
        }
    }

    public void TakeDamage(float damage)
    {
        // Death is not checked here; Update's health <= 0 test catches it on the next unpaused
        // frame.
        hurtPlayerAudioSource.Play();
        currentHealth -= damage;
        RefreshGUI();
    }
}
