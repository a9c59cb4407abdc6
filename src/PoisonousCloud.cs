/*
 * Timed hazard that destroys itself after 20 seconds. Each entry of a Player-tagged collider adds
 * another PoisonousEffect, so repeated entries stack.
 */
using UnityEngine;

public class PoisonousCloud : MonoBehaviour
{
    float timer = 20;

    void Update()
    {
        timer -= Time.deltaTime;
        if(timer < 0)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            collision.gameObject.AddComponent<PoisonousEffect>();
        }
    }
}
