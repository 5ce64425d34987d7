/*
 * One-shot trigger: the collider is forced to be a trigger, and the first entering object that has
 * a PlayerWeapoon fires the UnityEvent and destroys this object.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class MyEvent : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent myUnityEvent;

    void OnEnable()
    {
        GetComponent<BoxCollider2D>().isTrigger = true;
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerWeapoon>() != null)
        {
            if (myUnityEvent != null)
            {
                myUnityEvent.Invoke();
            }
            Destroy(gameObject);
        }
    }
}
