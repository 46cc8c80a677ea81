/*
 * Drives the game from text: the constructor turns the command-line options into Application
 * settings and a language, builds either the promo scene or the game scene, ends the load and runs
 * one frame. Run then takes one command per line, strips anything after '#', and sends it to a
 * handler. Most handlers advance time with Frames so the scene can react before the next line.
 * Find resolves object paths for Click, Send and Convert. Show prints the level, the coins, the
 * board as characters and the active Canvas UI, using the paths Find accepts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: loads the scene, runs frames at 30 a second and turns command lines
/// into input. The commands are in README.md.
/// </summary>
public class Host
{
    /// <summary>
    /// Time for each frame, in seconds; "wait" turns seconds into frames by multiplying by 30, so
    /// "wait 0.5" runs 15 frames.
    /// </summary>
    const float FrameTime = 1f / 30f;
    /// <summary>
    /// Set only by --promo in the constructor; Show uses it to choose PromoGridManager and
    /// PromoPlayer over GridManager and Player.
    /// </summary>
    readonly bool promo;

    public Host(string[] args)
    {
        Language language = Language.English;
        // These defaults are set before the options are read, so any option that follows replaces
        // them.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.internetReachability = NetworkReachability.NotReachable;
        Application.persistentDataPath = "save";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--lang":
                    // args[++i] takes the next word as the option's value; a missing value throws
                    // IndexOutOfRangeException. The enum name must match in case, e.g. "--lang
                    // Chinese".
                    language = Enum.Parse<Language>(args[++i]);
                    break;
                case "--platform":
                    Application.platform = Enum.Parse<RuntimePlatform>(args[++i]);
                    break;
                case "--online":
                    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "--save":
                    Application.persistentDataPath = args[++i];
                    break;
                case "--promo":
                    promo = true;
                    break;
                default:
                    // The constructor runs outside Program's try block, so an unknown option stops
                    // the program.
                    throw new ArgumentException("unknown option " + args[i]);
            }
        }
        if (promo)
        {
            Scene.BuildPromo();
        }
        else
        {
            Scene.BuildGame(language);
        }
        // Scene leaves the load open, so EndLoad must follow the build; the frame after it runs
        // before any command is read.
        Engine.EndLoad();
        Engine.Frame(FrameTime);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>A root object's path, or a path under Canvas.</summary>
    public static Transform Find(string path)
    {
        // The first segment decides: if a root object has that name, the rest is looked up under
        // it; otherwise the whole path is looked up under Canvas. E.g. "StartPage/btn_start" gives
        // Canvas/StartPage/btn_start. A root with the same name as a Canvas child wins.
        string first = path.Split('/')[0];
        GameObject root = Engine.Roots.FirstOrDefault(r => r.name == first);
        if (root != null)
        {
            // first.Length + 1 skips the slash after the root's name.
            return path == first ? root.transform : root.transform.Find(path.Substring(first.Length + 1));
        }
        GameObject canvas = Engine.Roots.FirstOrDefault(r => r.name == "Canvas");
        // Returns null when there is no Canvas or the path is not under it.
        return canvas == null ? null : canvas.transform.Find(path);
    }

    public void Run(string line)
    {
        // A '#' anywhere starts a comment, so "click X # note" runs as "click X".
        int hash = line.IndexOf('#');
        // RemoveEmptyEntries lets words be split by several spaces, and a blank or comment-only
        // line gives no words.
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "wait":
                // Parsed with the invariant culture, so the decimal point is always '.'; "wait 1"
                // runs 30 frames.
                Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 30));
                break;
            case "click":
                Click(words[1]);
                break;
            case "swipe":
                Swipe(words[1]);
                break;
            case "key":
                // The key name is matched ignoring case, then one frame lets the press be read.
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                Frames(1);
                break;
            case "send":
                // A missing path or method name throws IndexOutOfRangeException, which Program
                // reports as a bad command.
                Send(words[1], words[2], words.Skip(3).ToArray());
                break;
            case "show":
                // Write, not WriteLine, because Show's text already ends with a line break.
                Engine.Output.Write(Show());
                break;
            default:
                // An unknown command is printed rather than thrown, so the script goes on.
                Engine.Output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    void Click(string path)
    {
        Transform t = Find(path);
        Button button = t == null ? null : t.GetComponent<Button>();
        // Refuses a missing object, one with no Button, one inactive in the hierarchy or a
        // non-interactable button, and reports it instead of throwing.
        if (button == null || !t.gameObject.activeInHierarchy || !button.interactable)
        {
            Engine.Output.WriteLine("can't click " + path);
            return;
        }
        ButtonAnimation anim = t.GetComponent<ButtonAnimation>();
        if (anim != null)
        {
            // ButtonAnimation gets a pointer-down event before the listeners run, so its press
            // handling takes place as well.
            anim.OnPointerDown(new PointerEventData());
        }
        button.onClick.Invoke();
        // One frame lets the click's results appear before the next command.
        Frames(1);
    }

    void Swipe(string direction)
    {
        // The centre of the 1080 by 1920 canvas that Scene builds.
        var from = new Vector3(540, 960, 0);
        // An unknown direction throws KeyNotFoundException, which Program reports. The 200 units
        // exceed SwipeManager's 50-unit minimum.
        Vector3 by = new Dictionary<string, Vector3>
        {
            { "left", new Vector3(-200, 0, 0) }, { "right", new Vector3(200, 0, 0) },
            { "up", new Vector3(0, 200, 0) }, { "down", new Vector3(0, -200, 0) }
        }[direction];
        Input.Press(from);
        // A frame between press and release makes GetMouseButtonDown and GetMouseButtonUp fall on
        // different frames; SwipeManager reads release minus press, so "left" gives x = -200 and
        // Left.
        Frames(1);
        Input.Release(from + by);
        Frames(2);
    }

    /// <summary>What Unity's SendMessage does, with the words converted to the parameters' types.</summary>
    void Send(string path, string method, string[] args)
    {
        Transform t = Find(path);
        if (t == null)
        {
            Engine.Output.WriteLine("no object " + path);
            return;
        }
        // Like SendMessage, every component on the object that has a matching method is called,
        // not only the first.
        foreach (Component c in t.gameObject.GetComponents(typeof(Component)))
        {
            // Takes the first method with this name whose count of required parameters is at most
            // the number of words and whose total count is at least that number. E.g. M(int a, int
            // b = 0) matches one or two words.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == method && x.GetParameters().Count(p => !p.HasDefaultValue) <= args.Length && x.GetParameters().Length >= args.Length)
                .FirstOrDefault();
            if (m == null)
            {
                continue;
            }
            // Words fill the parameters in order, and parameters beyond the words take their
            // default values.
            object[] values = m.GetParameters()
                .Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            try
            {
                m.Invoke(c, values);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the method is logged and the loop goes on to the next
                // component; conversion errors are not caught here and reach Program.
                Debug.LogException(e.InnerException);
            }
        }
    }

    static object Convert(string word, Type type)
    {
        // A Component parameter takes an object path through Find; a Transform is returned as
        // found, other types through GetComponent. An unknown path gives null for Transform and
        // NullReferenceException otherwise.
        if (typeof(Component).IsAssignableFrom(type))
        {
            Transform t = Find(word);
            return type == typeof(Transform) ? t : t.GetComponent(type);
        }
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            // Comma-separated numbers padded with three zeros, so "3,4" becomes Vector3(3, 4, 0)
            // and "1" becomes Vector2(1, 0).
            float[] v = word.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).Concat(new float[3]).ToArray();
            return type == typeof(Vector2) ? new Vector2(v[0], v[1]) : (object)new Vector3(v[0], v[1], v[2]);
        }
        if (type.IsEnum)
        {
            // Enum names must match in case here, unlike the key command.
            return Enum.Parse(type, word);
        }
        // Other types, such as int, float, bool and string, convert with the invariant culture.
        return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Level and coins, the board, and the texts and buttons on the screen.</summary>
    public string Show()
    {
        var s = new StringBuilder();
        s.AppendLine("level: " + DataManager.Level + " coins: " + DataManager.Coin);
        if (promo)
        {
            PromoPlayer p = PromoPlayer.Instance;
            AppendBoard(s, PromoGridManager.Instance.gridList, p.row, p.col, p.transform.Find("mesh").gameObject.activeSelf);
        }
        else if (GridManager.Instance.gridList != null)
        {
            AppendBoard(s, GridManager.Instance.gridList, Player.Instance.row, Player.Instance.col, Player.Instance.transform.Find("mesh").gameObject.activeSelf);
        }
        GameObject canvas = Engine.Roots.FirstOrDefault(r => r.name == "Canvas");
        if (canvas != null)
        {
            // Each child of Canvas starts a path with its own name, which is the form Find
            // accepts, so printed paths can be given to click or send.
            foreach (Transform child in canvas.transform)
            {
                AppendUi(s, child, child.name);
            }
        }
        return s.ToString();
    }

    static void AppendBoard(StringBuilder s, List<List<Grid>> rows, int playerRow, int playerCol, bool playerShown)
    {
        foreach (List<Grid> row in rows)
        {
            foreach (Grid g in row)
            {
                bool shown = g.transform.Find("mesh").gameObject.activeSelf;
                bool item = g.IsContainsItem && g.item.gameObject.activeSelf;
                // One character per cell, in priority order: 'P' for the player's cell when its
                // mesh is active, 'o' for an active item, ' ' for a cell whose mesh is hidden, '#'
                // for a block, '.' otherwise.
                s.Append(g.Row == playerRow && g.Col == playerCol && playerShown ? 'P' : item ? 'o' : !shown ? ' ' : g.IsBlock ? '#' : '.');
            }
            s.AppendLine();
        }
    }

    static void AppendUi(StringBuilder s, Transform t, string path)
    {
        // An inactive object is skipped together with all of its children.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        TMP_Text tmpText = t.GetComponent<TMP_Text>();
        Text text = t.GetComponent<Text>();
        if (tmpText != null || text != null)
        {
            // A TMP_Text is preferred when both kinds of text are present.
            s.AppendLine(path + " = \"" + (tmpText != null ? tmpText.text : text.text) + "\"");
        }
        Button button = t.GetComponent<Button>();
        if (button != null)
        {
            // Disabled buttons are still listed, with a marker.
            s.AppendLine(path + " [button]" + (button.interactable ? "" : " (disabled)"));
        }
        foreach (Transform child in t)
        {
            AppendUi(s, child, path + "/" + child.name);
        }
    }
}
