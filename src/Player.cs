/*
 * Player movement: horizontal axis input sets the speed directly, Jump adds an upward impulse only
 * when grounded, and Cancel opens the menu.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] private Transform legs = null;
    [SerializeField] private Transform snowPoint = null;
    [SerializeField] private float maxSpeed = 10f;
    [SerializeField] private float jumpForce = 8f;

    private Rigidbody2D rb;

    private bool isGrounded
    {
        get
        {
            // More than one collider must overlap the legs circle, so a single overlapping
            // collider does not count as ground.
            return Physics2D.OverlapCircleAll(legs.position, 0.3f).Length > 1;
        }
    }
    private bool walkingOnSnow
    {
        get
        {
            // True when grounded and to the right of snowPoint.
            return isGrounded && transform.position.x > snowPoint.position.x;
        }
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            Menu.OpenMenu();
        }
        var hor = Input.GetAxis("Horizontal");
        // Velocity is replaced each frame, with horizontal speed from input times maxSpeed and
        // vertical speed kept for gravity and jumps.
        rb.velocity = new Vector2(hor * maxSpeed, rb.velocity.y);

        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            Jump();
        }
    }

    public void Jump()
    {
        rb.AddForce(transform.up * jumpForce, ForceMode2D.Impulse);
    }
}
