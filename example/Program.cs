// The host's part: loads the menu, then runs frames and hands the typed commands to the scene, one a
// line, and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Reads commands until the input ends or Execute returns false for quit. The loop body is
    /// empty because Execute does all the work, and a failing command still returns true, so the
    /// session goes on.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line))
        {
        }
        Application.Quit();
    }

    public static void Start()
    {
        // Register must come first, because LoadScene looks the builder up in
        // SceneManager.builders by index; scene 0 is the menu.
        Scenes.Register();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Runs one command; false once it is quit. Every command but wait, show and quit is handed to
    /// the scene in a frame of its own, as a click would be.
    /// </summary>
    public static bool Execute(string line)
    {
        // Splits on whitespace but keeps a double-quoted run as one word without its quotes, so
        // select "Guess 1" 2 gives select, Guess 1 and 2.
        string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
        if (words.Length == 0)
        {
            return true;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Runs whole frames only: wait 0.05 becomes ceiling(2.5 - 0.001) = 3 frames,
                    // and no extra frame follows, unlike the commands further down.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return true;
                case "show":
                    // With a name, this shows that object's subtree; otherwise it shows each live
                    // root, so prefabs, which are not live, never appear.
                    foreach (GameObject root in words.Length > 1 ? new[] { Find(words[1]) } : Engine.Objects.Where(g => g.transform.parent == null).ToArray())
                    {
                        Show(root, "");
                    }
                    return true;
                case "quit":
                    return false;
                case "call":
                    Call(Find(words[1]), words[2], words.Skip(3).ToArray());
                    break;
                case "click":
                    Find(words[1]).GetComponent<Button>().onClick.Invoke();
                    break;
                case "select":
                    Find(words[1]).GetComponent<Dropdown>().value = int.Parse(words[2]);
                    break;
                case "key":
                    // Key names match ignoring case, and a key that is not in KeyCode throws here.
                    // The key reads as up in the frame run just after, since each frame starts by
                    // moving queued keys to up.
                    Input.QueueKeyUp(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    return true;
            }
            // The command itself runs outside a frame; this single frame lets Start, Update,
            // coroutines and invokes react before the next command.
            Engine.Run(Engine.FrameLength);
        }
        catch (Exception e)
        {
            // Missing words, bad numbers, unknown names and exceptions from reflected methods all
            // land here, with the inner message when reflection wrapped one; the frame above is
            // then skipped.
            Console.WriteLine((e.InnerException ?? e).Message);
        }
        return true;
    }

    /// <summary>
    /// The live object of that name, an active one first.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Ordering by !activeInHierarchy puts active objects first, and OrderBy is stable, so ties
        // keep Engine.Objects order; prefabs are not in that list and are never found.
        return Engine.Objects.Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault() ?? throw new ArgumentException("No object named " + name);
    }

    static void Call(GameObject gameObject, string method, string[] args)
    {
        // Components are tried in order and the GameObject last. The first public method with that
        // name and argument count wins, with no check of the argument types.
        foreach (object target in gameObject.GetComponents<Component>().Append<object>(gameObject))
        {
            MethodInfo info = target.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (info != null)
            {
                Type[] types = info.GetParameters().Select(p => p.ParameterType).ToArray();
                // Parameters of UnityEngine.Object types are looked up by name in Scenes.assets,
                // so song1 passes that clip; other parameters go through Convert.ChangeType with
                // the invariant culture.
                info.Invoke(target, args.Select((arg, i) => typeof(Object).IsAssignableFrom(types[i]) ? Scenes.assets[arg] : Convert.ChangeType(arg, types[i], CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        }
        Console.WriteLine(gameObject.name + " has no method " + method);
    }

    static void Show(GameObject gameObject, string indent)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        string line = indent + gameObject.name;
        Text text = gameObject.GetComponent<Text>();
        Image image = gameObject.GetComponent<Image>();
        Dropdown dropdown = gameObject.GetComponent<Dropdown>();
        Animator animator = gameObject.GetComponent<Animator>();
        AudioSource audio = gameObject.GetComponent<AudioSource>();
        line += text != null ? " \"" + text.text + "\"" : "";
        // At most two decimals: an Image without a sprite and a fill of 0.5 prints as [no sprite,
        // fill 0.5].
        line += image != null ? " [" + (image.sprite == null ? "no sprite" : image.sprite.name) + ", fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + "]" : "";
        line += dropdown != null ? " value " + dropdown.value : "";
        line += animator != null ? " speed " + animator.GetFloat("Speed").ToString(CultureInfo.InvariantCulture) : "";
        line += audio != null && audio.clip != null ? " (" + audio.clip.name + (audio.isPlaying ? ", playing)" : ", stopped)") : "";
        Console.WriteLine(line);
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Show(gameObject.transform.GetChild(i).gameObject, indent + "  ");
        }
    }
}
