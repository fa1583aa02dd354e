// The start: does the engine's part for the game's scripts. It loads the Menu scene, or the scene
// named as its one argument, then runs frames of 1/60 s on typed commands, one a line, and after
// each prints every Text whose text changed.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The length of one frame in seconds; wait turns seconds into frames with it, so "wait 0.5"
    /// gives 0.5 / (1/60) = 30 frames and "wait 0.51" rounds 30.6 up to 31.
    /// </summary>
    public const float Frame = 1 / 60f;
    /// <summary>
    /// The text last printed for each Text; a Text seen for the first time counts as "", so one
    /// whose text is empty is never printed.
    /// </summary>
    static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();

    public static void Main(string[] args)
    {
        // The scene's first report is printed before any command is read, and the loop ends when
        // input runs out and ReadLine gives null.
        System.Console.Write(Start(args.Length > 0 ? args[0] : "Menu"));
        string line;
        while ((line = System.Console.ReadLine()) != null)
            System.Console.Write(Command(line));
    }

    /// <summary>
    /// An 800 x 600 pixel screen; the camera's centre is at pixel (400, 300), 50 pixels a unit.
    /// </summary>
    public static string Start(string scene)
    {
        Host.width = 800;
        Host.height = 600;
        Scenes.Register();
        Host.SetInput(false, new Vector2(0, 0));
        SceneManager.LoadScene(scene);
        // The load only happens at the end of this frame, so the report holds the new scene's
        // texts as built and woken; their Start and Update first run on the next command's frame.
        return Frames(1);
    }

    public static string Command(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Only failures in reading the words are caught: an empty line fails at words[0], a
        // missing number at words[1], an unknown phase in Enum.Parse. An exception from a game
        // script passes out of Command.
        try
        {
            switch (words[0])
            {
                case "wait":
                    // A negative time rounds to a negative count, so no frame runs, but changes
                    // are still reported.
                    return Frames((int)System.Math.Round(Number(words[1]) / Frame));
                case "press":
                case "move":
                    Host.SetInput(true, Point(words));
                    return Frames(1);
                case "release":
                    // The button is let go where it was last pressed or moved.
                    Host.SetInput(false, Input.mousePosition);
                    return Frames(1);
                case "touch":
                    // The phase name is matched without regard to case, as in "touch 400 300
                    // began"; the mouse stays as it was.
                    TouchPhase phase = System.Enum.Parse<TouchPhase>(words[3], true);
                    Host.SetInput(Input.GetMouseButton(0), Input.mousePosition, new Touch { position = Point(words), phase = phase });
                    return Frames(1);
                case "click":
                    // The words are joined again so that a name with spaces can be matched.
                    string name = string.Join(" ", words.Skip(1));
                    // The first active, interactable button wins, matched by its object's name or
                    // by the first Text on it or its children; its listeners are called directly,
                    // with no pointer input.
                    Button button = Host.Live(true).Select(o => o.GetComponent<Button>())
                        .FirstOrDefault(b => b != null && b.interactable && (b.gameObject.name == name || b.GetComponentInChildren<Text>()?.text == name));
                    if (button == null) return "no button to click: " + name + "\n";
                    button.onClick.Invoke();
                    return Frames(1);
                case "look":
                    return Look();
            }
        }
        catch (System.Exception e) when (e is System.IndexOutOfRangeException || e is System.FormatException || e is System.ArgumentException)
        {
        }
        // Also reached when the first word is not a command.
        return "cannot read: " + line + "\n";
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Vector2 Point(string[] words)
    {
        return new Vector2(Number(words[1]), Number(words[2]));
    }

    static string Frames(int count)
    {
        // All frames run before texts are compared, so a text that changes and changes back within
        // one wait is not reported.
        for (int i = 0; i < count; i++) Host.RunFrame(Frame);
        string changed = "";
        // Inactive objects count too, so texts on a hidden screen are still reported.
        foreach (Text text in Host.Live(false).Select(o => o.GetComponent<Text>()).Where(t => t != null))
        {
            shown.TryGetValue(text, out string before);
            if ((before ?? "") == text.text) continue;
            shown[text] = text.text;
            // The newline is escaped to keep one line per Text.
            changed += text.gameObject.name + ": " + text.text.Replace("\n", "\\n") + "\n";
        }
        return changed;
    }

    /// <summary>
    /// A line an active object: world position, scale, sprite colour (or sprite), mesh vertices.
    /// </summary>
    static string Look()
    {
        string all = "";
        foreach (GameObject live in Host.Live(true))
        {
            Vector3 position = live.transform.position, scale = live.transform.localScale;
            // Only the x scale is printed, with at most two decimals.
            string line = string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.##}, {2:0.##}) scale {3:0.##}", live.name, position.x, position.y, scale.x);
            SpriteRenderer sprite = live.GetComponent<SpriteRenderer>();
            if (sprite != null)
                line += sprite.enabled ? string.Format(CultureInfo.InvariantCulture, " colour {0:0.##} {1:0.##} {2:0.##} {3:0.##}", sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a) : " hidden";
            Image image = live.GetComponent<Image>();
            if (image != null && image.sprite != null) line += " sprite " + image.sprite.name;
            MeshFilter mesh = live.GetComponent<MeshFilter>();
            if (mesh != null) line += " mesh " + mesh.mesh.vertices.Length + " vertices";
            all += line + "\n";
        }
        return all;
    }
}
