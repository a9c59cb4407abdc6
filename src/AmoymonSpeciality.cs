/*
 * Gives a boss a recurring poison-cloud ability. While the sibling BossController is active and
 * the world is unpaused, it forces the boss into walking every frame and counts down a timer. When
 * the timer runs out, it plays the attack animation, spawns a cloud prefab and rolls a new delay.
 */
using UnityEngine;

public class AmoymonSpeciality : MonoBehaviour
{
    private BossController BC;

    [SerializeField] private GameObject poisonousCloudPrefab;
    [SerializeField] private Vector2 timeToSpawnMinMax;

    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        BC = GetComponent<BossController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (BC.WC.pauseGame) return;
        if (!BC.active) return;

        BC.bossState = BossController.BossState.walking;
        timer -= Time.deltaTime;
        // The timer starts at zero, so the first cloud appears on the first active frame. Later
        // delays are drawn between the x and y of timeToSpawnMinMax.
        if (timer < 0)
        {
            SpawnCloud();
            timer = Random.Range(timeToSpawnMinMax.x, timeToSpawnMinMax.y);
        }
    }

    private void SpawnCloud()
    {
        GetComponent<Animator>().SetTrigger("attack");
        Instantiate(poisonousCloudPrefab, transform.position, Quaternion.identity);
    }
}
