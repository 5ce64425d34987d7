/*
 * Persists across scene loads. Escape loads the Menu scene and removes this object, while M loads
 * the Map scene.
 */
using UnityEngine;

public class MenuOpen : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Menu");
            Destroy(gameObject);
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            Application.LoadLevel("Map");
        }
    }
}
