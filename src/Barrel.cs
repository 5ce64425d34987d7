/*
 * Breakable obstacle with hit points: damage lowers hp, and at zero or below it plays the break
 * sound and destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Barrel : MonoBehaviour, IDamageable
{
    [SerializeField] private float hp = 15f;

    void IDamageable.CreateParticles(Vector2 point, Quaternion quaternion)
    {
        // Nothing
    }

    void IDamageable.TakeDamage(float amount)
    {
        hp -= amount;
        if (hp <= 0)
        {
            AudioScript.Play("BarrelBreak");
            Destroy(gameObject);
        }
    }
}
