using UnityEngine;

public class BackAndForth : MonoBehaviour
{
    float startPosY;
    // Start is called before the first frame update
    void Start()
    {
        startPosY = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Bobs one unit above and below the starting height, one full cycle every 2π (about 6.28)
        // seconds.
        transform.position = new Vector3(transform.position.x, startPosY + Mathf.Sin(Time.time), transform.position.z);
    }
}
