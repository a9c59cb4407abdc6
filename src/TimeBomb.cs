/*
 * Destroys its own GameObject once the public timer, 5 seconds by default, runs out.
 */
using UnityEngine;

public class TimeBomb : MonoBehaviour
{
    public float timer = 5f;

    void Update()
    {
        timer -= Time.deltaTime;

        if(timer < 0)
        {
            Destroy(this.gameObject);
        }
    }
}
