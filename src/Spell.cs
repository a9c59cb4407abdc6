using UnityEngine;

/// <summary>
/// Asset holding the data for one castable spell.
/// </summary>
[CreateAssetMenu(fileName = "New Spell", menuName = "#Spell")]
public class Spell : ScriptableObject
{
    public enum CastType
    {
        fire,
        ice,
        earth
    }

    public enum SpellType
    {
        throwable, // deals damage - usually also does something additionally
        buff, // gives buff to player
        summon // summons something that will make you powerfull
    }

    // basic values that all spells have
    public CastType spellType;
    public int manaCost;
    public Color spellColor;
    public GameObject prefab; 

    [TextArea(10, 50)]
    public string description;

    public SpellType type; // throwable, buff or summon
    public float damage;
    public bool AoEdamage;
    public float buffTime;
    /// <summary>
    /// Added to current health once when a buff starts; it is not removed when the buff ends.
    /// </summary>
    public int health; // reward when crating buff spell (+health)
    /// <summary>
    /// Added to the player's speed for buffTime seconds, then taken away again.
    /// </summary>
    public int speed; // reward when crating buff spell (+speed)

    public GameObject spawnParticle;
    public GameObject spellParticle; 
    public GameObject destroyParticle;

    public AudioClip spellSound;
    public AudioClip destroySound;

    public float spellCooldown = 0.5f;

    /// <summary>
    /// Three flags, one per colour channel.
    /// </summary>
    public bool[] RGB = new bool[3];
}
