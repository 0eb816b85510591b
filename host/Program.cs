// The host: does Unity's part for the game. It creates the GameManager object, steps frames of
// 1/30 s and reads one command a line from standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    /// <summary>
    /// This length is used for every Engine.Step. "wait" turns seconds into a count of these steps,
    /// so 1 s gives 30 steps.
    /// </summary>
    const float Frame = 1f / 30f;

    public static void Main()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        // One frame runs before any input is read, so the first command sees the scene after a
        // frame has stepped.
        Engine.Step(Frame);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank or space-only lines give no words and are skipped.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                if (words[0] == "quit")
                {
                    break;
                }
                Run(words, line);
            }
            catch (Exception e)
            {
                // Reflection wraps exceptions thrown by the invoked method in
                // TargetInvocationException, so the inner message is printed when there is one.
                // The loop then goes on to the next line.
                Console.WriteLine("command failed: " + (e.InnerException ?? e).Message);
            }
        }
        // Reached on "quit" or at the end of input.
        Engine.Quit();
    }

    static void Run(string[] words, string line)
    {
        switch (words[0])
        {
            case "click":
            {
                Component target = Find(words[1]);
                // Takes the first public method with that name, so overloads are not told apart.
                // Each parameter is converted from the word in the same position after the method
                // name: "click Foo#2 Bar 3" calls Bar(3) on the second active Foo when Bar takes
                // one int.
                MethodInfo method = target.GetType().GetMethods().First(m => m.Name == words[2]);
                object[] args = method.GetParameters()
                    .Select((p, i) => Convert.ChangeType(words[3 + i], p.ParameterType, CultureInfo.InvariantCulture))
                    .ToArray();
                method.Invoke(target, args);
                Engine.Step(Frame);
                break;
            }
            case "drag":
            {
                // The four numbers are start x, start y, end x and end y. The drag is sent as
                // begin, one move straight to the end point, then end, with a frame between each
                // step.
                float[] v = words.Skip(1).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                SeatPanel seatPanel = SeatPanel.Instance;
                seatPanel.OnBeginDrag(new PointerEventData { position = new Vector2(v[0], v[1]) });
                Engine.Step(Frame);
                seatPanel.OnDrag(new PointerEventData { position = new Vector2(v[2], v[3]) });
                Engine.Step(Frame);
                seatPanel.OnEndDrag(new PointerEventData { position = new Vector2(v[2], v[3]) });
                Engine.Step(Frame);
                break;
            }
            case "scroll":
            {
                UnityEngine.UI.ScrollRect list = (UnityEngine.UI.ScrollRect)Find("ScrollRect");
                // The number becomes the x delta of a single OnDrag on the first active
                // ScrollRect, followed by OnEndDrag a frame later.
                list.OnDrag(new PointerEventData { delta = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), 0) });
                Engine.Step(Frame);
                list.OnEndDrag(new PointerEventData());
                Engine.Step(Frame);
                break;
            }
            case "input":
            {
                Component target = Find(words[1]);
                // The field may be private. Its value must be an InputField or a TMP_InputField;
                // anything else fails the cast below and the command fails.
                FieldInfo field = target.GetType().GetField(words[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // The rest of the line is rejoined with single spaces, because runs of spaces were
                // removed by the split.
                string text = string.Join(" ", words.Skip(3));
                object input = field.GetValue(target);
                if (input is UnityEngine.UI.InputField uiInput)
                {
                    uiInput.text = text;
                    // Setting text does not raise onEndEdit, so it is invoked here to run the
                    // end-of-edit handler.
                    uiInput.onEndEdit.Invoke(text);
                }
                else
                {
                    TMPro.TMP_InputField tmpInput = (TMPro.TMP_InputField)input;
                    tmpInput.text = text;
                    tmpInput.onEndEdit.Invoke(text);
                }
                Engine.Step(Frame);
                break;
            }
            case "hold":
                // x comes from the command and y is half the screen height; "release" sets the
                // button back up.
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), Screen.height / 2f, 0);
                Input.SetMouseButton(0, true);
                Engine.Step(Frame);
                break;
            case "release":
                Input.SetMouseButton(0, false);
                Engine.Step(Frame);
                break;
            case "wait":
                // Seconds are rounded to whole frames: "wait 0.5" gives 15 steps and "wait 0.01"
                // gives 0.
                int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame);
                for (int i = 0; i < frames; i++)
                {
                    Engine.Step(Frame);
                }
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>The n-th (from 1) active component of the class named "Class" or "Class#n".</summary>
    static Component Find(string spec)
    {
        string[] parts = spec.Split('#');
        // "AIController#3" means the third one found; without "#" the first is taken.
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        // Looks first in the game's assembly by name, then for any type in the engine assembly
        // with that simple name, such as ScrollRect; if neither has it, First throws.
        Type type = typeof(GameManager).Assembly.GetType(parts[0]) ?? typeof(Engine).Assembly.GetTypes().First(t => t.Name == parts[0]);
        UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(type);
        if (found.Length < n)
        {
            throw new InvalidOperationException("no active " + spec);
        }
        return (Component)found[n - 1];
    }

    /// <summary>Prints the texts that can be seen: on an active object, not flattened to zero scale.</summary>
    static void Show()
    {
        foreach (BasePanel panel in UnityEngine.Object.FindObjectsOfType<BasePanel>())
        {
            Console.WriteLine("[" + panel.name + "]");
            foreach (TMPro.TMP_Text text in panel.GetComponentsInChildren<TMPro.TMP_Text>())
            {
                // Empty texts and texts with a zero x or y world scale are treated as hidden. The
                // input fields below are printed even when empty.
                if (!string.IsNullOrEmpty(text.text) && text.transform.lossyScale.x * text.transform.lossyScale.y != 0)
                {
                    Console.WriteLine("  " + text.name + ": " + text.text);
                }
            }
            foreach (UnityEngine.UI.Text text in panel.GetComponentsInChildren<UnityEngine.UI.Text>())
            {
                if (!string.IsNullOrEmpty(text.text) && text.transform.lossyScale.x * text.transform.lossyScale.y != 0)
                {
                    Console.WriteLine("  " + text.name + ": " + text.text);
                }
            }
            foreach (UnityEngine.UI.InputField input in panel.GetComponentsInChildren<UnityEngine.UI.InputField>())
            {
                Console.WriteLine("  " + input.name + ": " + input.text);
            }
        }
        RedPointMgr red = RedPointMgr.Instance;
        GameObject[] points = { red.singinRed, red.missionRed, red.lotteryRed };
        // Lists only the red-point objects whose own activeSelf flag is set, so an object under a
        // hidden parent still counts as on.
        Console.WriteLine("[red points on] " + string.Join(" ", points.Where(p => p.activeSelf).Select(p => p.name)));
    }
}
