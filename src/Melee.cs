/*
 * Melee weapon whose Shot casts an unlimited ray from its grandparent's position along its facing
 * and damages the first IDamageable it hits.
 */
using UnityEngine;

public class Melee : Weapoon
{
    public override void Drop()
    {
        // Not needed
    }

    public override void Shot()
    {
        Debug.Log("Shot");
        Vector3 muzzle_position = transform.parent.parent.position;
        Vector3 shoot_direction = transform.right;

        RaycastHit2D hit = Physics2D.Raycast(muzzle_position, shoot_direction);

        // Any failure is caught and ignored, so the swing simply does nothing; examples are a ray
        // that hits nothing (null transform) or a hit object without IDamageable.
        try
        {
            IDamageable damageableObject = hit.transform.GetComponent<IDamageable>();
            Debug.Log("damageableObject: " + damageableObject);
            damageableObject.TakeDamage(damage);
            damageableObject.CreateParticles(hit.point, Quaternion.LookRotation(muzzle_position - (Vector3)hit.point, Vector3.forward));
        }
        catch
        {
        }
    }
}
