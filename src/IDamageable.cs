using UnityEngine;

/// <summary>
/// Damage comes by amount, and particles go at a hit point with a rotation.
/// </summary>
public interface IDamageable
{
    void TakeDamage(float amount);

    void CreateParticles(Vector2 point, Quaternion quaternion);
}
