/*
 * Projectile that first remembers whatever collider overlaps its spawn point. Each frame it then
 * checks a small circle at its position, and touching any other collider destroys it, spawns a
 * fire effect and deals 5 damage if the collider has an IDamageable.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    private Collider2D Collider;
    private Collider2D StartCollider;

    void Start()
    {
        // The collider overlapping the spawn point is excluded from later hits, so the bullet does
        // not explode on whatever fired it.
        StartCollider = Physics2D.OverlapCircle(transform.position, 0.1f);
        // On this layer, default-layer raycasts and overlap checks skip the bullet.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        // Caps the lifetime at 5 seconds if nothing is hit.
        Destroy(gameObject, 5);
    }

    void Update()
    {
        Collider = Physics2D.OverlapCircle(transform.position, 0.1f);
        if (Collider && Collider != StartCollider)
        {
            Destroy(gameObject);
            Instantiate(Resources.Load("Fire") as GameObject, transform.position, transform.rotation);
            IDamageable DamageableObj = Collider.GetComponent<IDamageable>();
            if (DamageableObj != null)
            {
                DamageableObj.TakeDamage(5);
            }
        }
    }
}
