/*
 * Animates a snow particle system: a timer cycles over lerpTime, and the snowSpeed curve sampled
 * at that progress drives both particle speed and simulation speed. The emitter shape is also kept
 * at the player's x.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleController : MonoBehaviour
{
    [SerializeField] private Transform player = null;

    [SerializeField] private float lerpTime = 3f;

    private ParticleSystem _particleSystem;
    private ParticleSystem.ShapeModule _editableShape;
    private ParticleSystem.MainModule _editMain;
    private ParticleSystem.VelocityOverLifetimeModule _editVelocuty;

    [SerializeField] private AnimationCurve snowSpeed = null;

    private bool toRight = true;
    private float timer;

    void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        // Particle module structs act as handles into the system, so setting properties on these
        // cached copies changes the live particle system.
        _editableShape = _particleSystem.shape;
        _editMain = _particleSystem.main;
        _editVelocuty = _particleSystem.velocityOverLifetime;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > lerpTime)
        {
            timer = 0;
            toRight = !toRight;
        }

        // Progress runs from 0 to 1 over each cycle; for example, with lerpTime 3 and timer 1.5 it
        // is 0.5.
        float ProgressInPercentage = timer / lerpTime;
        // One curve value sets both the horizontal velocity multiplier and the simulation speed.
        _editVelocuty.xMultiplier = _editMain.simulationSpeed = snowSpeed.Evaluate(ProgressInPercentage);

        // Only the shape's x follows the player; its configured height is kept.
        _editableShape.position = new Vector3(player.position.x, _editableShape.position.y, 0);
    }
}
