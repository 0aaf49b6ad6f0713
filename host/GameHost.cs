/*
 * Runs text commands against the game's scripts through Engine. The constructor resets global
 * state and boots Main. Run splits each line and dispatches it to a private handler, which acts on
 * live objects and usually advances one or more frames. Run then appends any script errors Engine
 * collected. All handlers write into one shared StringWriter that Run empties first, so each call
 * returns only its own command's text. The board command is answered by Scenes.Board.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game's scripts: boots Main, then runs the typed commands of the README
/// (scene loads, button clicks, taps, key presses, frames) and describes the screen.
/// </summary>
public class GameHost
{
    private readonly StringWriter output = new StringWriter();

    public GameHost(string prefsPath)
    {
        // Order matters: engine state is wiped first, then the prefs file and the network and
        // sign-in stubs are set before any scene script runs, and scenes are registered before
        // Main is loaded.
        Engine.Reset();
        PlayerPrefs.FilePath = prefsPath;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayGamesPlatform.Reset();
        Scenes.Register();
        Engine.LoadFirstScene("Main");
        // One frame lets Main's scripts begin; the time server is started and its address given to
        // TimeManager.Instance only after that frame.
        Engine.Frame();
        TimeManager.Instance.timeServerUrl = TimeService.TimeServer.Start();
    }

    /// <summary>
    /// Runs one command line and returns what it printed.
    /// </summary>
    public string Run(string line)
    {
        output.GetStringBuilder().Clear();
        // Empty entries are dropped, so several spaces separate words just like one. A blank line
        // returns an empty string and leaves Engine.Errors untouched.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        string rest = string.Join(" ", words.Skip(1));
        try
        {
            // A missing word surfaces as IndexOutOfRangeException and an unparsable number as
            // FormatException; both are reported below as a bad command, so "tap Level x" fails in
            // int.Parse. Tap's count defaults to 1. Net treats any word but "on" as off, and
            // signin treats any word but "fail" as success.
            switch (words[0])
            {
                case "scene": LoadScene(rest); break;
                case "call": Call(words[1], words.Skip(2).ToArray()); break;
                case "tap": Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
                case "tile": Tile(int.Parse(words[1]), int.Parse(words[2])); break;
                // (-1000, -1000) lies outside the 1080 by 1920 layout the scenes use, so this
                // presses where no tile is.
                case "press": Press(new Vector3(-1000, -1000, 0)); break;
                case "key": Input.PressKey(KeyCode.Escape); Engine.Frame(); output.WriteLine("Escape pressed"); break;
                case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
                case "frames": Engine.Frames(int.Parse(words[1])); output.WriteLine(words[1] + " frames run"); break;
                case "wait": Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); output.WriteLine("waited " + words[1] + " s"); break;
                case "show": Show(); break;
                case "board": output.Write(Scenes.Board()); break;
                case "scroll": Scroll(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "net": Net(words[1] == "on"); break;
                case "signin": PlayGamesPlatform.SignInFails = words[1] == "fail"; output.WriteLine("sign-in will " + (words[1] == "fail" ? "fail" : "succeed")); break;
                case "quit": Quit(); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Only these three exception kinds become a message; any other escapes Run.
            output.WriteLine("bad command: " + e.Message);
        }
        // Script errors, including exceptions a called method threw (which Call queues here),
        // print after the command's own output, even after a bad command. They are then cleared,
        // so each is printed once.
        foreach (Exception error in Engine.Errors)
        {
            output.WriteLine("script error: " + error.GetType().Name + ": " + error.Message);
        }
        Engine.Errors.Clear();
        return output.ToString();
    }

    private void LoadScene(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        Engine.Frames(2);
        output.WriteLine("scene " + Engine.ActiveSceneName + " loaded");
    }

    /// <summary>
    /// A button's click: the method on the live component of that type, then one frame.
    /// </summary>
    private void Call(string target, string[] args)
    {
        // The target is "TypeName.Method"; without a dot, parts[1] throws and Run reports a bad
        // command.
        string[] parts = target.Split('.');
        // Only components on active objects count, matched by the type's short name; the first
        // match wins.
        MonoBehaviour component = Engine.Objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == parts[0]);
        if (component == null)
        {
            output.WriteLine("no active " + parts[0]);
            return;
        }
        // GetMethods without binding flags lists only public methods. An overload qualifies when
        // its parameter count matches and every argument converts. For example, "call X.Y 3 true"
        // fits both Y(int, bool) and Y(float, string), and whichever GetMethods lists first is
        // taken.
        MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length
            && m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType) != null).All(ok => ok));
        if (method == null)
        {
            output.WriteLine("no method " + target + " taking " + args.Length + " argument(s)");
            return;
        }
        object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        try
        {
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            // The script's own exception joins Engine.Errors, so Run prints it as a script error;
            // the frame below still runs.
            Engine.Errors.Add(e.InnerException);
        }
        Engine.Frame();
        output.WriteLine("called " + target);
    }

    private static object Convert(string arg, System.Type type)
    {
        // Null means the text does not fit the type, so Call can never match a parameter of a type
        // not listed here. A GameObject argument fits only when an object of that name is found.
        if (type == typeof(GameObject)) return GameObject.Find(arg);
        if (type == typeof(string)) return arg;
        if (type == typeof(int)) return int.TryParse(arg, out int i) ? i : null;
        if (type == typeof(float)) return float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : null;
        if (type == typeof(bool)) return bool.TryParse(arg, out bool b) ? b : null;
        return null;
    }

    /// <summary>
    /// Pointer down on the n-th object of that name (level stones are all named "Level": n is the
    /// level), which must be active.
    /// </summary>
    private void Tap(string name, int n)
    {
        // Counting covers every object of that name, active or not, in Engine.Objects order. A
        // count of 0 or less skips nothing and acts as 1.
        GameObject target = Engine.Objects.Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
        if (target == null || !target.activeInHierarchy)
        {
            output.WriteLine("no visible " + name + (n > 1 ? " " + n : ""));
            return;
        }
        // Every pointer-down handler on the object gets its own blank event; one frame then lets
        // the game react.
        foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(new PointerEventData());
        }
        Engine.Frame();
        output.WriteLine("tapped " + name + (n > 1 ? " " + n : ""));
    }

    private void Tile(int row, int column)
    {
        GameObject rowObject = GameObject.FindGameObjectsWithTag("row").FirstOrDefault(r => r.name == "Row" + row);
        // Transform.Find also returns inactive children, so a tile that is not yet on the path is
        // still pressed.
        Transform tile = rowObject?.transform.Find("Column" + column);
        if (tile == null)
        {
            output.WriteLine("no tile " + row + " " + column);
            return;
        }
        Press(tile.position);
    }

    private void Press(Vector3 point)
    {
        // The press is only queued; the following frame is when the game's scripts can read it.
        Input.PressMouse(point);
        Engine.Frame();
        output.WriteLine("pressed at " + point);
    }

    private void Type(string name, string text)
    {
        // GameObject.Find sees only active objects, so a field inside an inactive panel reports as
        // not visible.
        InputField field = GameObject.Find(name)?.GetComponent<InputField>();
        if (field == null)
        {
            output.WriteLine("no visible input " + name);
            return;
        }
        // No frame runs, so nothing reacts until a later command advances time.
        field.text = text;
        output.WriteLine(name + " = " + text);
    }

    /// <summary>
    /// A drag of the map: DY is added to the map content's y (negative shows higher levels), then a
    /// frame runs, so the game's own clamp and background hiding follow.
    /// </summary>
    private void Scroll(float dy)
    {
        GameObject maps = GameObject.Find("Maps");
        if (maps == null)
        {
            output.WriteLine("no visible Maps");
            return;
        }
        Vector3 position = maps.transform.localPosition;
        maps.transform.localPosition = new Vector3(position.x, position.y + dy, position.z);
        Engine.Frame();
        // Read after the frame, so the printed y includes any correction the game made, not just
        // the old y plus DY.
        output.WriteLine("map at y " + maps.transform.localPosition.y);
    }

    private void Net(bool on)
    {
        Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        output.WriteLine("network " + (on ? "on" : "off"));
    }

    private void Quit()
    {
        // Every behaviour, active or not, is called. The list is copied first so the calls cannot
        // disturb the loop, and no frame runs afterwards.
        foreach (MonoBehaviour behaviour in Engine.Objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
        {
            Engine.Call(behaviour, "OnApplicationQuit");
        }
        output.WriteLine("quit");
    }

    /// <summary>
    /// The screen in words: every visible text and image (a hidden popup is transparent), then
    /// Game's values.
    /// </summary>
    private void Show()
    {
        output.WriteLine("[" + Engine.ActiveSceneName + "]");
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            Graphic graphic = go.GetComponent<Graphic>();
            // Each object is judged on its own Graphic and alpha, not its parent's.
            if (graphic == null || graphic.color.a <= 0)
            {
                continue;
            }
            string depth = new string(' ', 2 * Depth(go.transform));
            string state = go.GetComponent<Button>() is Button button && !button.interactable ? " (disabled)" : "";
            // An Image prints only if it has a sprite, and other Graphic kinds print nothing. Text
            // line breaks become spaces so each entry stays on one line.
            switch (graphic)
            {
                case Text text: output.WriteLine(depth + go.name + ": " + text.text.Replace("\n", " ") + state); break;
                case TMP_Text tmp: output.WriteLine(depth + go.name + ": " + tmp.text + state); break;
                case Image image when image.sprite != null: output.WriteLine(depth + go.name + " [" + image.sprite.name + "]" + state); break;
            }
        }
        Game game = Game.Instance;
        output.WriteLine("Game: Level " + game.Level + ", Gold " + game.Gold + ", Heart " + game.Heart + ", Star " + game.Star
            + ", Boosters " + game.Booster1 + "/" + game.Booster2 + "/" + game.Booster3 + "/" + game.Booster4
            + ", Music " + game.Music + ", Sound " + game.Sound + ", DailyRewardDay " + game.DailyRewardDay);
        // Lists clips of every playing AudioSource on any object; with none playing, "Playing: "
        // prints alone.
        output.WriteLine("Playing: " + string.Join(", ", Engine.Objects.SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying).Select(a => a.clip.name)));
    }

    private static int Depth(Transform transform)
    {
        int depth = 0;
        // Counts parents up to the root: a root gives 0, a child of a child of a root gives 2.
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            depth++;
        }
        return depth;
    }
}
