/*
 * Pickup trigger that, when the player's weapon holder enters, adds its own Weapoon to the
 * player's stash and then runs the MyEvent behaviour.
 */
using UnityEngine;

public class Item : MyEvent
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerWeapoon>() != null)
        {
            var weapon = GetComponent<Weapoon>();
            if (weapon != null)
            {
                PlayerWeapoon.Instance.AddWeapoon(weapon);
            }

            base.OnTriggerEnter2D(other);
        }
    }
}
