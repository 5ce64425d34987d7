using System;
using UnityEngine;

/// <summary>
/// A gun: fires from its muzzle along the right axis of its transform. Its number is its stash key, the key that
/// selects it and the name of its model, Prefabs/Weapoons/number.
/// </summary>
public class Weapoon : MonoBehaviour
{
    [SerializeField] private int number = 1;

    /// <summary>
    /// Rounds in the magazine.
    /// </summary>
    public int Ammo;
    [SerializeField] private int magazineSize = 10;
    public float Range = 10;
    public float ShotDelay = 0.2f;
    public float ReloadingDelay = 1;
    public bool IsAutomatic;
    [SerializeField] protected float damage = 5;

    [SerializeField] private Transform muzzle = null;
    /// <summary>
    /// Launched along the right axis when set; otherwise the shot is a ray.
    /// </summary>
    [SerializeField] private Rigidbody2D bullet = null;
    [SerializeField] private float bulletSpeed = 20;
    [SerializeField] private FireSprite tracer = null;
    private Transform shotTransform;

    public static explicit operator int(Weapoon weapoon)
    {
        return weapoon.number;
    }

    public void SetMuzzle(Transform muzzle)
    {
        this.muzzle = muzzle;
    }

    public Transform GetMuzzle()
    {
        return muzzle;
    }

    public void SetTransform(Transform shotTransform)
    {
        this.shotTransform = shotTransform;
    }

    public Transform GetTransform()
    {
        return shotTransform != null ? shotTransform : transform;
    }

    /// <summary>
    /// Fills the magazine up to its size from the stash, taking those rounds out of it.
    /// </summary>
    public void LoadAmmo(ref int stash)
    {
        int rounds = Math.Min(magazineSize - Ammo, stash);
        Ammo += rounds;
        stash -= rounds;
    }

    /// <summary>
    /// Uses one round; reads only the muzzle, the shot transform and its own fields, as the held weapon's own
    /// object may be gone.
    /// </summary>
    public virtual void Shot()
    {
        Ammo -= 1;
        Vector2 origin = muzzle.position;
        Vector2 direction = ((Vector2)GetTransform().right).normalized;

        if (bullet != null)
        {
            Instantiate(bullet, muzzle.position, GetTransform().rotation).velocity = direction * bulletSpeed;
            return;
        }

        RaycastHit2D hit = Physics2D.Raycast(origin, direction, Range);
        Vector2 end = hit ? hit.point : origin + direction * Range;
        if (hit)
        {
            IDamageable damageableObject = hit.transform.GetComponent<IDamageable>();
            if (damageableObject != null)
            {
                damageableObject.TakeDamage(damage);
                damageableObject.CreateParticles(hit.point, Quaternion.LookRotation(origin - hit.point, Vector3.forward));
            }
        }
        Instantiate(tracer, muzzle.position, Quaternion.identity).Strech(origin, end);
    }

    /// <summary>
    /// Leaves the weapon in the world as a pickup, out from under its holder so it outlives it.
    /// </summary>
    public virtual void Drop()
    {
        transform.parent = null;
        gameObject.AddComponent<Item>();
    }
}
