/*
 * Damage-over-time component on the player. Every half second it calls PlayerController.TakeDamage
 * with 5, and after the fifth tick it removes itself, for 25 damage total. Resetting the timer to
 * 0 drops leftover frame time.
 */
using UnityEngine;

public class PoisonousEffect : MonoBehaviour
{
    int poisonTick;
    float timer = 0;
    float poisonDamage = 5;
    void Update()
    {
        // update poison tick
        timer += Time.deltaTime;
        if(timer > 0.5f)
        {
            timer = 0;
            poisonTick++;
            if (GetComponent<PlayerController>())
            {
                GetComponent<PlayerController>().TakeDamage(poisonDamage);
            }
        }

        // destroy effect (second timer refrence to poison)
        if (poisonTick > 4)
        {
            Destroy(this);
        }
    }
}
