/*
 * Drives the game from text commands. Start resets Engine and GameState, registers the scenes,
 * then boots Title and the requested scene. Command splits one line into words and turns it into
 * frames, button, axis, key or mouse input, a UI click, or a listing of objects. Every command
 * except show runs inside Run, so an exception becomes an "error:" line on the output callback
 * instead of escaping. Click finds public methods on the game's scripts by reflection, checks that
 * their registered button is visible, and falls back to pressing a Button with that name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Does Unity's part for the game's scripts: registers the scenes, loads the first one and turns the host's commands into frames and input.
public class GameHost
{
    /// <summary>
    /// Receives every reply and error line; Start also gives it to Engine.Output.
    /// </summary>
    readonly Action<string> output;

    public GameHost(Action<string> output)
    {
        this.output = output;
    }

    public bool Quit => Engine.QuitRequested;

    // The boot, as the game does: Title runs a frame (it loads the save and settings and sets up the audio), then SCENE loads;
    // before runs between them.
    public void Start(string scene, Action before = null)
    {
        Engine.Output = output;
        Engine.Reset();
        GameState.Reset();
        Scenes.Register();
        Run(() => Engine.LoadScene("Title"));
        Run(() => Engine.Frames(1));
        before?.Invoke();
        // Asking for Title itself stops after the boot frame, so Title is not loaded a second
        // time.
        if (scene != "Title")
        {
            Run(() => Engine.LoadScene(scene));
        }
    }

    public void Command(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped: "  press
        // Fire " gives ["press", "Fire"].
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are treated as comments and produce no output.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        // Only the second word becomes arg; axis and mouse read further words through Number.
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            // A missing or malformed count makes int.Parse throw inside Run, which reports it as
            // an error line.
            case "frames": Run(() => Engine.Frames(int.Parse(arg, CultureInfo.InvariantCulture))); break;
            case "press": Run(() => Engine.PressButton(Need(arg))); break;
            case "hold": Run(() => Engine.HoldButton(Need(arg))); break;
            case "release": Run(() => Engine.ReleaseButton(Need(arg))); break;
            case "axis": Run(() => Engine.SetAxis(Need(arg), Number(words, 2))); break;
            // Key names parse without regard to case, so "key escape" gives KeyCode.Escape.
            case "key": Run(() => Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Need(arg), true))); break;
            // The coordinates are words 1 and 2, as in "mouse 100 200".
            case "mouse": Run(() => Engine.SetMouse(Number(words, 1), Number(words, 2))); break;
            // Words after the target are passed on as strings, and Click converts each one to its
            // parameter's type.
            case "click": Run(() => Click(Need(arg), words.Skip(2).ToArray())); break;
            case "show": Show(arg ?? ""); break;
            default: output("error: unknown command '" + words[0] + "'"); break;
        }
    }

    void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // Reflection wraps exceptions thrown by invoked methods in TargetInvocationException,
            // so the inner message is reported and Click's failures read like direct ones.
            output("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException.Message : e.Message));
        }
    }

    static string Need(string arg)
    {
        // Turns a missing word into an exception that Run reports as "error: missing argument".
        return arg ?? throw new ArgumentException("missing argument");
    }

    static float Number(string[] words, int i)
    {
        if (words.Length <= i)
        {
            throw new ArgumentException("missing number");
        }
        // Invariant culture makes "0.5" parse the same way under any system locale.
        return float.Parse(words[i], CultureInfo.InvariantCulture);
    }

    // What a press of an editor-wired UI button does: the public METHOD of the scene's screen scripts, the main camera's first;
    // or, for an active button of that name, what pressing it does: it is selected, then its onClick runs.
    void Click(string method, string[] args)
    {
        // Only active objects are searched, with Main Camera first; OrderBy is stable, so the rest
        // keep AllGameObjects order. Scripts outside Assembly-CSharp are skipped.
        var scripts = Engine.AllGameObjects().Where(g => g.activeInHierarchy)
            .OrderBy(g => g.name == "Main Camera" ? 0 : 1)
            .SelectMany(g => g.GetComponents<MonoBehaviour>())
            .Where(c => c.GetType().Assembly.GetName().Name == "Assembly-CSharp");
        foreach (var script in scripts)
        {
            // Methods match by name and argument count only, and the first script with a match
            // wins.
            var m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m != null)
            {
                // A method tied to a registered button is refused while that button is hidden,
                // since a player could not press it.
                if (Hidden(script, method, args))
                {
                    throw new ArgumentException("the button of " + method + " is hidden");
                }
                // Each string argument is converted to its parameter's type; a value that cannot
                // be converted throws, and Run reports it.
                m.Invoke(script, m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
                return;
            }
        }
        // The fallback takes the first active object with exactly this name, and it is used only
        // if that object has a Button and no arguments were given.
        var button = Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == method)?.GetComponent<Button>();
        if (button != null && args.Length == 0)
        {
            // The button is selected before its onClick runs, as a real press would do.
            EventSystem.current.SetSelectedGameObject(button.gameObject);
            button.onClick.Invoke();
            return;
        }
        // For example, "click Foo a b" fails with "no screen script here has a public Foo(arg,
        // arg) nor a button of that name".
        throw new ArgumentException("no screen script here has a public " + method + "(" + string.Join(", ", args.Select(a => "arg")) + ") nor a button of that name");
    }

    static bool Hidden(MonoBehaviour script, string method, string[] args)
    {
        // Scenes.Buttons maps a method name to the field that holds its button. With no entry, no
        // such field, or a null field value, the method counts as visible.
        if (!Scenes.Buttons.TryGetValue(method, out string field) || !(script.GetType().GetField(field)?.GetValue(script) is object button))
        {
            return false;
        }
        // A list field holds one button per index, and the first argument picks the entry: args
        // ["2"] picks list[2]. A non-number or an out-of-range index counts as hidden.
        if (button is IList list)
        {
            button = int.TryParse(args[0], out int i) && i >= 0 && i < list.Count ? list[i] : null;
        }
        // The field may hold a GameObject or any Component; anything else counts as hidden.
        var go = button as GameObject ?? (button as Component)?.gameObject;
        return go == null || !go.activeInHierarchy;
    }

    static object Convert(string value, Type type)
    {
        // Enums parse by name regardless of case; other types go through ChangeType with the
        // invariant culture, so "3" becomes 3 for an int.
        return type.IsEnum ? Enum.Parse(type, value, true) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    void Show(string filter)
    {
        // The filter is a case-sensitive substring of the object name.
        foreach (var g in Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.name.Contains(filter)))
        {
            // Transform is left out because every GameObject has one.
            var comps = g.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name);
            var p = g.transform.position;
            // A line reads, for example, "Player (1.5, -2) [SpriteRenderer, PlayerScript]".
            string line = string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}) [{3}]", g.name, p.x, p.y, string.Join(", ", comps));
            var text = g.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                // Newlines are escaped so each object stays on a single output line.
                line += " \"" + text.text.Replace("\n", "\\n") + "\"";
            }
            var audio = g.GetComponent<AudioSource>();
            if (audio != null && audio.clip != null)
            {
                line += string.Format(CultureInfo.InvariantCulture, " clip={0}{1} volume={2:0.###}", audio.clip.name, audio.isPlaying ? " playing" : "", audio.volume);
            }
            if (audio != null && audio.oneShot != null)
            {
                // the last sound effect played on the source, at volume x scale
                line += string.Format(CultureInfo.InvariantCulture, " oneshot={0}{1} volume={2:0.###}x{3:0.###}", audio.oneShot.name,
                    audio.isPlaying ? " playing" : "", audio.volume, audio.oneShotScale);
            }
            output(line);
        }
    }
}
