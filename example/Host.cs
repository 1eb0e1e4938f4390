// The example host: it plays the Unity player's part, starting the game at the menu and running
// frames of the loop between typed commands. It is not Unity.
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Start()
    {
        Engine.Reset();
        Prefabs.Build();
        Scenes.Register();
        Engine.Load(0);
    }

    static void Frames(int count)
    {
        // Stops early once Engine.Quitting is set, so a command that quits the game runs no
        // further frames.
        for (int i = 0; i < count && !Engine.Quitting; i++) Engine.Frame();
    }

    static void Hold(string keys, int frames)
    {
        // Keys joined by '+' are held together, so "hold 10 w+space" keeps w and space down for 10
        // frames. Releasing them afterwards also clears heldBefore, so the same key in the next
        // command counts as a new press.
        string[] held = keys.Split('+');
        foreach (string key in held) Engine.KeysHeld.Add(key);
        Frames(frames);
        foreach (string key in held) Engine.Release(key);
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // Runs one typed command and returns what it prints.
    public static string Run(string line)
    {
        // Only the first space splits the command from the rest, which stays whole for "key" and
        // "scroll"; args splits the rest again at each single space for "hold" and "look".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        string[] args = rest.Split(' ');
        switch (words[0])
        {
            case "wait":
                Frames(int.Parse(rest));
                return "";
            case "key":
                Hold(rest, 1);
                return "";
            case "hold":
                Hold(args.Length > 1 ? rest.Substring(args[0].Length + 1) : "", int.Parse(args[0]));
                return "";
            case "look":
                // Engine.Frame clears Axes after every frame, so a look moves the mouse for just
                // the one frame run here.
                Engine.Axes["Mouse X"] = Number(args[0]);
                Engine.Axes["Mouse Y"] = Number(args[1]);
                Frames(1);
                return "";
            case "scroll":
                Engine.Axes["Mouse ScrollWheel"] = Number(rest);
                Frames(1);
                return "";
            case "click":
                return Click(rest);
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                return "";
            case "":
                return "";
        }
        return "unknown command: " + words[0] + "\n";
    }

    static string Click(string label)
    {
        foreach (GameObject go in Engine.SceneObjects())
        {
            Button button = go.GetComponent<Button>();
            // A button matches when the first text below it equals the label, both trimmed and
            // lower-cased. Objects are searched in id order, and only the first active, enabled
            // match is clicked.
            if (button != null && go.activeInHierarchy && button.enabled && go.GetComponentInChildren<TMP_Text>()?.text.Trim().ToLowerInvariant() == label.Trim().ToLowerInvariant())
            {
                button.onClick.Invoke();
                Frames(1);
                return "";
            }
        }
        return "no button: " + label + "\n";
    }

    // Every visible text and image of the screen, then where the player stands and looks.
    static string Show()
    {
        StringBuilder screen = new StringBuilder("scene " + Engine.ActiveScene + "\n");
        GameObject player = null;
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            TMP_Text text = go.GetComponent<TMP_Text>();
            if (text != null && text.enabled && text.text.Trim().Length > 0) screen.AppendLine(go.name + ": " + text.text.Trim().Replace("\n", " | "));
            Image image = go.GetComponent<Image>();
            // An image shows its sprite name. One with no sprite is listed only while partly
            // see-through, as a flash with its alpha: alpha 0.5 prints "[flash 0.50]", so the
            // hidden hit flash at alpha 0 stays out.
            if (image != null && image.enabled && image.sprite != null) screen.AppendLine(go.name + ": [" + image.sprite.name + "]");
            else if (image != null && image.enabled && image.color.a > 0.01f && image.color.a < 1) screen.AppendLine(go.name + ": [flash " + image.color.a.ToString("F2", CultureInfo.InvariantCulture) + "]");
            if (go.GetComponent<PlayerIdentifier>() != null) player = go;
        }
        if (player != null)
        {
            // The eye is the Miner's object, the camera, so the direction includes its up-down
            // tilt as well as the body's turn.
            Transform eye = player.GetComponentInChildren<Miner>().transform;
            screen.AppendLine("player at " + player.transform.position + " looking " + eye.forward);
        }
        return screen.ToString();
    }
}
