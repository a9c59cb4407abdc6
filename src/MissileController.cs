/*
 * Moves a projectile toward a target set by SetTarget, which must be called first, because Update
 * does nothing while target is null. SetTarget aims at a point scattered around the target and
 * turns the sprite toward it. Homing missiles re-aim at the exact target every frame. A missile
 * lasts 2.5 unpaused seconds, and hitting the Player deals its damage and destroys it.
 */
using UnityEngine;

public class MissileController : MonoBehaviour
{
    public bool homing;
    public float speed = 8f;
    public float damage = 20f;
    public Transform target;
    public Vector3 targetDirection;
    public SpriteRenderer missileSR;
    public float timeAlive;
    public WorldController WC;

    public void SetTarget(Transform trg, float spd, float dmg, WorldController wc)
    {
        WC = wc;
        target = trg;
        speed = spd;
        damage = dmg;

        // Random.Range with int arguments excludes the upper bound, so each offset is -2, -1, 0 or
        // 1 units.
        Vector3 position = target.position + new Vector3(Random.Range(-2,2), Random.Range(-2, 2), 0);

        targetDirection = (position - transform.position).normalized;

        Vector3 myPos = new Vector3(position.x - transform.position.x,
                                    position.y - transform.position.y,
                                    0f);//vector de postat la playeru 
        // Example: a point straight to the right gives 0 degrees, so the sprite is rotated to 180.
        float angle = Mathf.Atan2(myPos.y, myPos.x);
        float angleInDegrees = Mathf.Rad2Deg * angle;//convertire in grade

        if (missileSR)
            missileSR.transform.rotation = Quaternion.Euler(0f, 0f, angleInDegrees + 180);
    }

    // Update is called once per frame
    void Update()
    {

        if (target != null)
        {
            // The pause check sits inside the target check. Paused missiles neither age nor move.
            if (WC.pauseGame) return;
            timeAlive += Time.deltaTime;
            // Destroy takes effect after this frame's updates, so the missile still moves once
            // more.
            if (timeAlive > 2.5f) Destroy(this.gameObject);
            if (homing)
            {
                targetDirection = (target.position - transform.position).normalized;

                Vector3 myPos = new Vector3(target.position.x - transform.position.x,
                                    target.position.y - transform.position.y,
                                    0f);//vector de postat la playeru 
                float angle = Mathf.Atan2(myPos.y, myPos.x);
                float angleInDegrees = Mathf.Rad2Deg * angle;//convertire in grade

                if (missileSR)
                    missileSR.transform.rotation = Quaternion.Euler(0f, 0f, angleInDegrees + 180);
            }

            // Non-homing missiles keep the direction fixed when SetTarget ran.
            transform.position += targetDirection * speed * Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            // The Player-tagged collider must carry a PlayerController.
            collision.GetComponent<PlayerController>().TakeDamage(damage);
            Destroy(this.gameObject);
        }
    }
}
