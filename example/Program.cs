// The example program: it does the host's part that Unity's player does for these scripts. It loads the level
// "Map", turns each line of standard input into what is held during one or more frames, steps those frames and
// prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
Level.Start();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(Host.Play(line));
}

public static class Host
{
    /// <summary>
    /// Plays one line of input (see the README) and returns what the screen shows after it.
    /// </summary>
    public static string Play(string line)
    {
        int frames = 1;
        Input.held.Clear();
        Input.axes.Clear();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = word.Split('=', ',');
            switch (parts[0])
            {
                case "Horizontal": Input.axes["Horizontal"] = float.Parse(parts[1]); break;
                case "Scroll": Input.axes["Mouse ScrollWheel"] = float.Parse(parts[1]); break;
                case "Mouse": Input.mousePosition = new Vector3(float.Parse(parts[1]), float.Parse(parts[2])); break;
                case "StartGame": Level.menu.StartGame(); break;
                case "Settings": Level.menu.Settings(); break;
                case "ExitGame": Level.menu.ExitGame(); break;
                case "Difficult": Level.difficulty.value = int.Parse(parts[1]); break;
                case "Volume": Level.volume.value = float.Parse(parts[1]); break;
                default:
                    if (word.EndsWith('x') && int.TryParse(word[..^1], out int count)) frames = count;
                    else Input.held.Add(word);
                    break;
            }
        }
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame();
            // The wheel turns once, in the line's first frame.
            Input.axes.Remove("Mouse ScrollWheel");
        }
        string shown = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene().name}";
        if (Level.ammo)
        {
            shown += $" hp={Level.hp.fillAmount:0.##} ammo={Level.ammo.text} menu={Level.menuPanel.activeSelf} settings={Level.settings.activeSelf}"
                + $" snow={Level.snow.shape.position.x:0.##}@{Level.snow.main.simulationSpeed:0.##}";
        }
        return shown + " |" + string.Concat(Engine.All<SpriteRenderer>().Select(s => $" {s.name}{(Vector2)s.transform.position}"));
    }
}
