/*
 * Plays the attached sound, then destroys the object once its current animation plus delay have
 * elapsed.
 */
using UnityEngine;

public class AnimationEnd : MonoBehaviour
{
    public float delay;

    void Start()
    {
        GetComponent<AudioSource>().Play();
        Destroy(gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length + delay);
    }
}
