/*
 * Walker that stays idle until StartBrooming is called. It then becomes light, shows and swings
 * its broom, and paces 2 units either side of its spawn x. It pauses 3 seconds at each end and
 * turns by rotating 180 degrees about y.
 */
using UnityEngine;

public class gavnuki : MonoBehaviour
{
    private float angle = 25;
    private float broomingSpeed = 2.8f;
    [SerializeField]
    private Transform broom;

    private int PatrolState = Enums.PatrolStates.Move;
    private Vector3 EnemySpawn;
    private Rigidbody2D EnemyRB;
    /// <summary>
    /// The state starts at 2, so neither the broom swing nor patrolling runs until StartBrooming
    /// sets it to 1.
    /// </summary>
    private int State = 2;

    // Start is called before the first frame update
    void Start()
    {
        EnemySpawn = transform.position;
        EnemyRB = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // The broom swings ±25 degrees on a sine; at speed 2.8 a full swing takes about 2π/2.8 ≈
        // 2.24 seconds.
        if (State == 1) broom.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Sin(Time.time * broomingSpeed) * angle));
    }

    public void StartBrooming()
    {
        // A mass of 0.1 makes the body easy to push while sweeping.
        EnemyRB.mass = 0.1f;
        State = 1;

        StartCoroutine(Patrol());
    }

    private System.Collections.IEnumerator Patrol()
    {
        broom.gameObject.SetActive(true);

        // Within this class State is only ever set to 1, so the patrol runs until the object is
        // destroyed.
        while (State == 1)
        {
            switch (PatrolState)
            {
                case Enums.PatrolStates.Move:
                    if (gameObject.transform.position.x < EnemySpawn.x + 2f)
                    {
                        EnemyRB.velocity = new Vector2(1.1f, EnemyRB.velocity.y);
                    }
                    else
                    {
                        PatrolState += 1;
                    }
                    break;

                case Enums.PatrolStates.WaitWhileChangingDirection:
                    yield return new WaitForSeconds(3);
                    PatrolState = Enums.PatrolStates.ReverseMove;
                    // Turning by rotation flips facing-based axes such as transform.right, not
                    // just the sprite.
                    gameObject.transform.Rotate(new Vector3(0f, 180f));
                    break;

                case Enums.PatrolStates.ReverseMove:
                    if (gameObject.transform.position.x > EnemySpawn.x - 2f)
                    {
                        EnemyRB.velocity = new Vector2(-1.1f, EnemyRB.velocity.y);
                    }
                    else
                    {
                        PatrolState += 1;
                    }
                    break;

                case Enums.PatrolStates.ReverseWaitWhileChangingDirection:
                    yield return new WaitForSeconds(3);
                    PatrolState = Enums.PatrolStates.Move;
                    gameObject.transform.Rotate(new Vector3(0f, 180f));
                    break;
            }

            // Waits one physics step per loop, so velocity is set at physics rate.
            yield return new WaitForFixedUpdate();
        }

    }
}
