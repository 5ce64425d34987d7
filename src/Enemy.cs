/*
 * Enemy AI with two states. While patrolling, a coroutine walks it 2 units either side of its
 * spawn x. Each frame Update casts rays toward the player, and spotting the player (or taking
 * damage) switches it to persecution. In persecution it aims its weapon, runs toward the player,
 * or fires when in range. Shooting and reloading share one cooldown coroutine guarded by
 * weaponReloading, and death drops the hand weapon before destroying the enemy.
 */
using System;
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour, IDamageable
{
    private Transform PlayerTransform;

    [SerializeField] private float spotTime = 0.3f;

    public GameObject EnemyWeapon;
    private Rigidbody2D EnemyRB;
    private Vector2 EnemySpawn;
    [SerializeField] private Weapoon HandWeapoon;
    private bool weaponReloading;
    private Vector2 Delta;
    private const float RUNSPEED = 5f;
    /// <summary>
    /// Static, so every enemy's Start overwrites the same value; it is half the visible width in
    /// world units.
    /// </summary>
    private static float CamreHalfWidth;
    private const float persecutionRange = 25;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Starts in Patrolling, which is what keeps the Patrol coroutine running.
    /// </summary>
    public int State = Enums.States.Patrolling;
    private int PatrolState = Enums.PatrolStates.Move;
    
    [SerializeField] private float hp = 10;
    /// <summary>
    /// Enemy reserve passed by ref to LoadAmmo; starting at int.MaxValue makes it practically
    /// endless.
    /// </summary>
    private int ammo = int.MaxValue;

    void Start()
    {
        // orthographicSize is half the view height, so multiplying by width/height gives half the
        // width; for example, size 5 at 1920x1080 gives 5/1080*1920 ≈ 8.89.
        CamreHalfWidth = Camera.main.orthographicSize / Screen.height * Screen.width;
        spriteRenderer = GetComponent<SpriteRenderer>();

        PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;

        EnemySpawn = gameObject.transform.position;

        EnemyRB = GetComponent<Rigidbody2D>();

        StartCoroutine(Patrol());
    }

    void Update()
    {
        // Delta points from this enemy to the player, and both its direction and its length are
        // used below.
        Delta = PlayerTransform.position - transform.position;
        // This unbounded ray reports the first collider toward the player, which shows whether
        // anything blocks the line of sight.
        RaycastHit2D PlayerRay = Physics2D.Raycast(gameObject.transform.position, Delta, Mathf.Infinity);
        switch (State)
        {
            case (Enums.States.Patrolling):

                // Spotting needs all of the following: something within half a screen width along
                // the ray, the first hit being the object named "Player", and the player less than
                // 90 degrees from the enemy's facing (transform.right).
                if (Physics2D.Raycast(gameObject.transform.position, Delta, CamreHalfWidth) && PlayerRay.collider.name == "Player" && Vector2.Angle(gameObject.transform.right, Delta) < 90)
                {
                    Debug.Log("Spot Player");
                    State = Enums.States.Persecution;
                    // State already changes here, so Patrol ends at its next loop check;
                    // SpotPlayer then runs after spotTime.
                    Invoke("SpotPlayer", spotTime);
                }

                break;

            case (Enums.States.Persecution):
                EnemyWeapon.transform.LookAt(new Vector3(PlayerTransform.position.x, PlayerTransform.position.y, 0));

                Debug.DrawRay(gameObject.transform.position, Delta, Color.red);

                // The player is only chased when some collider lies within persecutionRange along
                // the ray.
                var PlayerInRange = Physics2D.Raycast(gameObject.transform.position, Delta, persecutionRange);
                if (PlayerInRange)
                {
                    // A barrel in the way still counts as a clear shot, since shots can break it.
                    if (PlayerRay.collider.name == "Player" || PlayerRay.collider.transform.tag == "barrel")
                    {
                        // Attacks only inside the weapon's range and within half a screen
                        // horizontally; otherwise it closes in.
                        if (Delta.magnitude < HandWeapoon.Range && Math.Abs(Delta.x) < CamreHalfWidth)
                        {
                            Attack();
                        }
                        else
                        {
                            MoveToPlayer();
                        }
                    }
                }
                break;
        }
    }

    private void SpotPlayer()
    {
        Debug.Log("SpotPlayer");
        gameObject.transform.Rotate(new Vector3(0f, 0f));
        State = Enums.States.Persecution;
    }

    private void MoveToPlayer()
    {
        // CompareTo gives -1, 0 or 1, so the velocity is -5, 0 or 5 horizontally, while the
        // vertical velocity is kept for gravity.
        EnemyRB.velocity = new Vector2(Delta.x.CompareTo(0) * RUNSPEED, EnemyRB.velocity.y);
        spriteRenderer.flipX = Delta.x > 0;
        Debug.Log("MoveToPlayer");
    }

    /// <summary>
    /// Being hit while patrolling puts the enemy straight into persecution, so damage from out of
    /// sight still triggers a chase.
    /// </summary>
    void IDamageable.TakeDamage(float damage)
    {
        if (State == Enums.States.Patrolling)
        {
            Debug.Log("TakeDamage");
            gameObject.transform.Rotate(new Vector3(0f, 0f));
            State = Enums.States.Persecution;
        }

        hp -= damage;

        if (hp <= 0)
        {
            if (HandWeapoon != null)
                HandWeapoon.Drop();
            Die();
        }
    }

    private void Die()
    {
        Destroy(gameObject);
    }

    private IEnumerator Patrol()
    {
        // The loop ends as soon as State leaves Patrolling, because the check runs once per
        // physics step.
        while (State == Enums.States.Patrolling)
        {
            switch (PatrolState)
            {
                case (Enums.PatrolStates.Move):
                    // Moves right at 1.1 until x reaches spawn x + 2, then advances to the next
                    // integer PatrolState.
                    if (gameObject.transform.position.x < EnemySpawn.x + 2f)
                    {
                        EnemyRB.velocity = new Vector2(1.1f, EnemyRB.velocity.y);
                    }
                    else
                    {
                        PatrolState += 1;
                    }
                    break;
                case (Enums.PatrolStates.WaitWhileChangingDirection):
                    {
                        // Pauses 3 seconds at the edge before turning; the sprite flip makes it
                        // face the new direction.
                        yield return new WaitForSeconds(3);
                        PatrolState = Enums.PatrolStates.ReverseMove;
                        spriteRenderer.flipX = false;
                        break;
                    }
                case (Enums.PatrolStates.ReverseMove):
                    {
                        // Mirror of the first leg: it walks left until spawn x - 2.
                        if (gameObject.transform.position.x > EnemySpawn.x - 2f)
                        {
                            EnemyRB.velocity = new Vector2(-1.1f, EnemyRB.velocity.y);
                        }
                        else
                        {
                            PatrolState += 1;
                        }
                        break;
                    }
                case (Enums.PatrolStates.ReverseWaitWhileChangingDirection):
                    {
                        yield return new WaitForSeconds(3);
                        PatrolState = Enums.PatrolStates.Move;
                        spriteRenderer.flipX = true;
                        break;
                    }
            }
            // Yielding once per physics step means the velocity is set at physics rate.
            yield return new WaitForFixedUpdate();
        }
    }
    private void Attack()
    {
        Debug.Log("Attack");
        // weaponReloading blocks a new cycle until the current shot delay or reload delay has
        // finished.
        if (weaponReloading) return;
        StartCoroutine(StartCoolDownWeapon());
    }

    private IEnumerator StartCoolDownWeapon()
    {
        Debug.Log("StartCoolDownWeapon");
        weaponReloading = true;
        // With ammo it fires and waits ShotDelay; with an empty magazine it reloads from the
        // reserve and waits ReloadingDelay.
        if (HandWeapoon.Ammo > 0)
        {
            Debug.Log("HandWeapoon: " + HandWeapoon);
            HandWeapoon.Shot();
            Debug.Log("HandWeapoon: " + HandWeapoon);
            yield return new WaitForSeconds(this.HandWeapoon.ShotDelay);
        }
        else
        {
            this.HandWeapoon.LoadAmmo(ref ammo);
            yield return new WaitForSeconds(this.HandWeapoon.ReloadingDelay);
        }
        weaponReloading = false;
    }

    void IDamageable.CreateParticles(Vector2 point, Quaternion quaternion)
    {
        // Spawns blood at the hit point with the rotation the shooter supplies.
        Instantiate(Resources.Load("Prefabs/Blood"), point, quaternion);
    }
}
