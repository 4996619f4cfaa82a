// Stand-in for Unity's engine, written for this project: the console is the stand-in's window,
// keyboard and mouse. One command a line; `show` prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace UnityEngine
{
    public class StandInConsole
    {
        readonly TextWriter _output;

        public StandInConsole(TextWriter output) { _output = output; }

        // Runs commands until the input ends or the program quits.
        public void Run(TextReader input)
        {
            string line;
            while (!StandIn.quitRequested && (line = input.ReadLine()) != null) Execute(line);
        }

        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0];
            string name = words.Length > 1 ? words[1] : null;
            switch (command)
            {
                case "frames":
                    int count = 1;
                    if (name != null && !int.TryParse(name, out count)) { _output.WriteLine("not a number of frames: " + name); return; }
                    Frames(count);
                    return;
                case "show":
                    _output.Write(Screen());
                    return;
                case "mouse":
                    string[] xy = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (xy.Length == 3 && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                        && float.TryParse(xy[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                        Input.mousePosition = new Vector3(x, y, 0);
                    else _output.WriteLine("mouse takes X Y");
                    return;
                case "down":
                case "up":
                case "press":
                    if (name == null || !Input.IsName(name)) { _output.WriteLine("unknown key or button: " + name); return; }
                    if (command == "up") Input.held.Remove(name);
                    else Input.held.Add(name);
                    // Press holds the key for one frame and releases it in the next, so a script
                    // sees it held and then released.
                    if (command != "press") return;
                    Frames(1);
                    Input.held.Remove(name);
                    Frames(1);
                    return;
                case "click":
                    Point<IPointerClickHandler>(name, h => h.OnPointerClick(new PointerEventData()));
                    return;
                case "hover":
                    Point<IPointerEnterHandler>(name, h => h.OnPointerEnter(new PointerEventData()));
                    return;
                case "leave":
                    Point<IPointerExitHandler>(name, h => h.OnPointerExit(new PointerEventData()));
                    return;
                case "type":
                    InputField field = GameObject.Find(name ?? "")?.GetComponent<InputField>();
                    if (field == null) { _output.WriteLine("no active input field named " + name); return; }
                    if (!field.interactable) { _output.WriteLine(name + " is not interactable"); return; }
                    StandIn.Frame(() => field.text = words.Length > 2 ? words[2] : "");
                    return;
                default:
                    _output.WriteLine("unknown command: " + command);
                    return;
            }
        }

        void Frames(int count)
        {
            for (int i = 0; i < count && !StandIn.quitRequested; i++) StandIn.Frame();
        }

        void Point<T>(string name, Action<T> send)
        {
            GameObject go = GameObject.Find(name ?? "");
            if (go == null) { _output.WriteLine("no active object named " + name); return; }
            if (StandIn.quitRequested) return;
            StandIn.Frame(() =>
            {
                // Only handlers on the named object itself receive the event. Unity's EventSystem
                // picks the target by raycasting at the pointer and passes the event up to the
                // nearest parent that has a handler.
                foreach (T handler in go.components.OfType<T>().ToArray()) StandIn.Call(() => send(handler));
            });
        }

        // The build index and time scale, then each active object in scene order, indented by depth.
        public static string Screen()
        {
            var text = new System.Text.StringBuilder();
            text.AppendLine("scene " + StandIn.activeScene + ", time scale " + F(Time.timeScale));
            foreach (GameObject go in StandIn.SceneOrder())
            {
                if (!go.activeInHierarchy) continue;
                int depth = 0;
                for (Transform p = go.transform.parent; p != null; p = p.parent) depth++;
                List<string> parts = Describe(go);
                text.Append(' ', depth * 2).Append(go.name);
                if (parts.Count > 0) text.Append(": ").Append(string.Join(", ", parts));
                text.AppendLine();
            }
            return text.ToString();
        }

        static List<string> Describe(GameObject go)
        {
            var parts = new List<string>();
            bool placed = false;
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case Text t: parts.Add("text \"" + t.text + "\""); break;
                    case TextMeshProUGUI t: parts.Add("text \"" + t.text + "\""); break;
                    case Image image:
                        string line = "image " + (image.sprite != null ? image.sprite.name : "none") + " alpha " + F(image.color.a);
                        Material material = image.materialForRendering;
                        if (material.ints.TryGetValue("_StencilComp", out int compare)) line += " stencil " + (CompareFunction)compare;
                        parts.Add(line);
                        break;
                    case Button b: parts.Add(b.interactable ? "button interactable" : "button disabled"); break;
                    case Toggle t: parts.Add("toggle " + (t.isOn ? "on" : "off") + (t.interactable ? "" : " locked")); break;
                    case InputField f: parts.Add("field \"" + f.text + "\"" + (f.interactable ? "" : " locked")); break;
                    case Animator a:
                        foreach (var pair in a.integers) parts.Add(pair.Key + "=" + pair.Value);
                        break;
                    case AudioSource s:
                        if (s.isPlaying) parts.Add("playing " + s.clip.name);
                        if (s.mute) parts.Add("muted");
                        break;
                    case Collider _:
                    case Rigidbody _:
                    case NavMeshAgent _:
                        placed = true;
                        break;
                }
            }
            if (placed) parts.Add("at " + go.transform.position);
            if (go.transform.localScale != Vector3.one) parts.Add("scale " + F(go.transform.localScale.x));
            return parts;
        }

        static string F(float value) { return value.ToString("0.##", CultureInfo.InvariantCulture); }
    }
}
