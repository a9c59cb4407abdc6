/*
 * Temporary buff that SpellController adds to a caster. StartEffect adds health to a
 * PlayerController or EnemyController and adds speed to a PlayerController. Update then counts
 * buffTime down, and StopEffect subtracts the speed and removes the component.
 */
using UnityEngine;

public class SpellBuffEffect : MonoBehaviour
{
    public float buffTime;
    public int health;
    public int speed;
    /// <summary>
    /// Update ignores the component until StartEffect sets this flag.
    /// </summary>
    public bool active = false;

    private PlayerController PC;
    private EnemyController EC;

    public void StartEffect(int hlt, int spd, float bfT)
    {
        buffTime = bfT;
        health = hlt;
        speed = spd;

        PC = GetComponent<PlayerController>();
        EC = GetComponent<EnemyController>();

        if(PC)
        {
            PC.currentHealth += health;
            PC.speed += speed;
        }
        if (EC)
        {
            EC.currentHealth += health;
        }
        active = true;
    }

    public void StopEffect()
    {
        if (PC)
        {
            PC.speed -= speed;
        }
        Destroy(this);
    }

    void Update()
    {
        if(active)
        {
            buffTime -= Time.deltaTime;
            if(buffTime < 0)
            {
                StopEffect();
            }
        }
    }
}
