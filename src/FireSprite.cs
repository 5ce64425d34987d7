/*
 * Short-lived line effect: Strech activates the sprite and stretches it between two points, and it
 * destroys itself 0.02 seconds after being enabled.
 */
using System.Collections;
using UnityEngine;

public class FireSprite : MonoBehaviour
{
    private float width;

    void Start()
    {

    }
    void OnEnable()
    {
        // Stores the inverse of the sprite's world width as measured when enabled, so distance
        // times width gives the scale needed.
        width = 1f / GetComponent<SpriteRenderer>().bounds.size.x;
        StartCoroutine(DestroyAfterDelay());
    }

    private IEnumerator DestroyAfterDelay()
    {
        yield return new WaitForSeconds(0.02f);
        Destroy(gameObject);
    }

    public void Strech(Vector2 initialPosition, Vector2 finalPosition)
    {
        // Activation runs OnEnable, which sets width and starts the short lifetime.
        gameObject.SetActive(true);

        Vector3 centerPosition = (initialPosition + finalPosition) / 2;
        transform.position = centerPosition;

        Vector3 direction = finalPosition - initialPosition;
        direction = Vector3.Normalize(direction);
        // Aligning the local x axis with the direction lays the sprite along the segment.
        transform.right = direction;

        Vector3 scale = new Vector3(1, 1, 1);
        // For example, a sprite 0.5 units wide gives width 2, and points 3 units apart give
        // scale.x 6, so the sprite spans 3 units.
        scale.x = Vector3.Distance(initialPosition, finalPosition) * width;
        transform.localScale = scale;
    }
}
