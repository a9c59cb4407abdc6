/*
 * Guards the boss arena. It hides its gate and disables its own object in Start, so it reacts only
 * after something reactivates it. On the first contact with the Player, it shows the gate and
 * starts the level boss, if one is set, and then stays spent.
 */
using UnityEngine;

public class BossGateTrigger : MonoBehaviour
{
    public GameObject gate;
    public WorldController WC;
    public bool bossSpawned;

    // Start is called before the first frame update
    void Start()
    {
        gate.SetActive(false);
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (bossSpawned) return;
        if (collision.gameObject.CompareTag("Player"))
        {
            gate.SetActive(true);
            if(WC.levelBoss)
                WC.levelBoss.GetComponent<BossController>().StartBoss();
            bossSpawned = true;
        }
    }
}
