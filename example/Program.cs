using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part, building each scene and running frames of 0.02 s on the
/// player's typed input, one step a line.
/// </summary>
public static class Program
{
    private static Vector3 cursor;

    public static void Main(string[] args)
    {
        Begin(args.Length > 0 ? args[0] : "Intro");
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Step(line));
        }
    }

    // A new run: no saved progress, the cursor at the screen's origin, the scene built.
    public static void Begin(string scene)
    {
        PlayerPrefs.DeleteAll();
        cursor = Vector3.zero;
        Host.BuildScene = Scenes.Build;
        Host.Load(scene);
    }

    /// <summary>
    /// A step: an optional frame count, then what the player holds during those frames: KeyCode
    /// names (Mouse0 is the left button), the cursor as x,y, Slider=value, click:Button.
    /// </summary>
    public static string Step(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = words.Length > 0 && int.TryParse(words[0], out int n) ? n : 1;
        List<KeyCode> keys = new List<KeyCode>();
        foreach (string word in words)
        {
            string[] pair = word.Split('=');
            string[] xy = word.Split(',');
            if (xy.Length == 2)
                cursor = new Vector3(Number(xy[0]), Number(xy[1]));
            else if (pair.Length == 2)
                Find<Slider>(pair[0])?.value = Number(pair[1]);
            else if (word.StartsWith("click:"))
                Find<Button>(word.Substring(6))?.onClick.Invoke();
            else if (char.IsLetter(word[0]) && Enum.TryParse(word, out KeyCode key))
                keys.Add(key);
        }
        Input.Press(keys, cursor);
        for (int i = 0; i < frames && !Application.quit; i++)
        {
            Host.Frame(0.02f);
        }
        return Screen();
    }

    // One line of what the screen shows.
    public static string Screen()
    {
        List<string> shown = new List<string> { SceneManager.GetActiveScene().name };
        foreach (PlayerController pc in UnityEngine.Object.FindObjectsOfType<PlayerController>())
            shown.Add(string.Format("player {0} health {1:0} mana {2:0}", (Vector2)pc.transform.position, pc.currentHealth, pc.currentMana));
        foreach (EnemyController ec in UnityEngine.Object.FindObjectsOfType<EnemyController>())
            shown.Add(string.Format("{0} {1} health {2:0}", ec.name, (Vector2)ec.transform.position, ec.currentHealth));
        foreach (BossController bc in UnityEngine.Object.FindObjectsOfType<BossController>().Where(b => b.active))
            shown.Add(string.Format("boss health {0:0}", bc.GetComponent<BossStats>().currentHealth));
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.enabled && t.text != ""))
            shown.Add(text.text);
        return string.Join(" | ", shown);
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }
}
