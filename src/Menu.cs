/*
 * Main menu controller and singleton. It restores and saves the difficulty choice and turns it
 * into PlayerWeapoon multipliers. It also shows or hides the menu while turning the Player
 * movement script off or on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    [SerializeField] private GameObject settings = null;

    [SerializeField] private GameObject menu = null;

    [SerializeField] private Player playerScript = null;

    [SerializeField] private Dropdown dropdown = null;

    void OnEnable()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            throw new Exception("Menu already set");

        // Restores the saved difficulty index into the dropdown, if one has been stored.
        if (PlayerPrefs.HasKey("Difficult"))
        {
            dropdown.value = PlayerPrefs.GetInt("Difficult");           
        }

        // The named clip plays one second after the menu is enabled.
        Invoke("StartSound", 1f);
    }

    private void StartSound()
    {
        AudioScript.Play("небудет");
    }

    private static Menu Instance;

    /// <summary>
    /// Maps the difficulty index to (bonus ammo factor, damage divisor): 0 gives (0, 1), 1 gives
    /// (1, 0.67) and 2 gives (2, 0.5). The divisor 0.5 doubles damage taken, for example 10 becomes
    /// 20. Any other index is saved but changes nothing.
    /// </summary>
    public void SetDifficult()
    {
        PlayerPrefs.SetInt("Difficult", dropdown.value);
        switch (dropdown.value)
        {
            case 0:
                PlayerWeapoon.Instance.SetMultiPlayers(0f, 1f);
                return;
            case 1:
                PlayerWeapoon.Instance.SetMultiPlayers(1f, 0.67f);
                return;
            case 2:
                PlayerWeapoon.Instance.SetMultiPlayers(2f, 0.5f);
                return;

        }
    }

    /// <summary>
    /// Disabling the Player script stops its Update, so movement and jump input are frozen while
    /// the menu is shown.
    /// </summary>
    public static void OpenMenu()
    {
        Instance.playerScript.enabled = false;
        Instance.menu.SetActive(true);
    }

    public void StartGame()
    {
        playerScript.enabled = true;
        menu.SetActive(false);
    }

    public void Settings()
    {
        settings.SetActive(!settings.activeSelf);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
