// The typed commands of the device stand-in: click, type, press, release, drag, slide, stick, key, wait, show, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Commands
{
    readonly TextWriter mOut;
    /// <summary>
    /// The unscaled time before which Ready stays false; only "wait" sets it.
    /// </summary>
    float mWaitUntil;
    public bool Quit;

    public Commands(TextWriter output) { mOut = output; }

    /// <summary>False while a "wait" runs.</summary>
    public bool Ready => Time.unscaledTime >= mWaitUntil;

    /// <summary>
    /// Blank lines and lines starting with # are skipped. Words are split on single spaces, so a
    /// doubled space yields an empty word. Any exception a command throws is caught and printed as
    /// "command: message", so one bad line never ends the run.
    /// </summary>
    public void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        string[] words = line.Split(' ');
        string path = words.Length > 1 ? words[1] : null;
        try
        {
            switch (words[0])
            {
                case "click": Pointer.Click(Find(path)); break;
                // The text is the rest of the line after the path with leading spaces trimmed and
                // inner spaces kept, so "type Canvas/Name hello world" types "hello world".
                case "type": Pointer.Type(Find(path), line.Substring(line.IndexOf(path) + path.Length).TrimStart()); break;
                // Press and release act at the object's own position, read through Center.
                case "press": Pointer.Down(Find(path), Center(Find(path))); break;
                case "release": Pointer.Up(Find(path), Center(Find(path))); break;
                // drag PATH X Y, with both numbers read in the invariant culture.
                case "drag": Pointer.Drag(Find(path), new Vector2(Number(words[2]), Number(words[3]))); break;
                case "slide": Pointer.Slide(Find(path), Number(words[2])); break;
                case "stick": Stick(Find(path), words); break;
                // The key name is matched to a KeyCode without regard to case.
                case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), path, true)); break;
                // Until this time passes Ready is false, and Program's loop stops taking lines but
                // keeps stepping frames.
                case "wait": mWaitUntil = Time.unscaledTime + float.Parse(path, CultureInfo.InvariantCulture); break;
                case "show": mOut.Write(Show(path)); break;
                case "quit": Quit = true; break;
                default: mOut.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) { mOut.WriteLine(words[0] + ": " + e.Message); }
    }

    /// <summary>The object at a path such as LobbyScene/LobbyManager/createRoom, among the loaded roots.
    /// NAME[i] is the i-th (from 0) of the children that share a name, such as copies of one template.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // Every root whose name matches the first part is tried in turn, and the first one whose
        // whole path resolves wins.
        foreach (GameObject root in Engine.RootObjects().Where(g => g.name == parts[0]))
        {
            Transform t = root.transform;
            foreach (string part in parts.Skip(1))
            {
                // "Row[2]" gives open 3, name "Row" and index 2. A part such as "[2]" has open 0,
                // so it is taken as a plain name.
                int open = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
                string name = open > 0 ? part.Substring(0, open) : part;
                int index = open > 0 ? int.Parse(part.Substring(open + 1, part.Length - open - 2)) : 0;
                // If the index runs past the matching children, t becomes null, and the ?. carries
                // that null through the remaining parts.
                t = t?.Cast<Transform>().Where(c => c.name == name).Skip(index).FirstOrDefault();
            }
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("no object " + path);
    }

    static Vector2 Center(GameObject go) => go.transform.position;

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // stick PATH ANGLE LENGTH: drag from the stick's centre, angle in degrees clockwise from up,
    // length 0..1 of the stick's radius; stick PATH up: let go.
    static void Stick(GameObject go, string[] words)
    {
        Vector2 center = Center(go);
        // "up" releases at the current mouse position rather than the stick's centre.
        if (words[2] == "up") { Pointer.Up(go, Input.mousePosition); return; }
        float angle = float.Parse(words[2], CultureInfo.InvariantCulture) * Mathf.Deg2Rad;
        float length = float.Parse(words[3], CultureInfo.InvariantCulture);
        // The radius is half the RectTransform's width, or 100 if there is none. With angle 90,
        // length 1 and width 200, the direction is (1,0) and the drag ends 100 to the right of the
        // centre.
        float radius = go.GetComponent<RectTransform>() != null ? go.GetComponent<RectTransform>().sizeDelta.x / 2 : 100f;
        Pointer.Down(go, center);
        Pointer.Drag(go, center + new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * length * radius);
    }

    /// <summary>The active objects under a path (all roots without one), with what they show.</summary>
    public static string Show(string path)
    {
        var sb = new StringBuilder();
        // The sign-in line is written only for the full listing without a path.
        if (path == null) sb.AppendLine(Social.localUser.authenticated ? "signed in as " + Social.localUser.id : "signed out");
        var roots = path == null ? Engine.RootObjects().Where(g => g.activeInHierarchy).ToList() : new[] { Find(path) }.ToList();
        // For "A/B/C" the prefix is "A/B/", so every printed path is a full path that Find
        // accepts. A path with no slash gives index -1 + 1 = 0, an empty prefix.
        foreach (GameObject root in roots) Show(root.transform, path == null ? "" : path.Substring(0, path.LastIndexOf('/') + 1), sb);
        return sb.ToString();
    }

    static void Show(Transform t, string prefix, StringBuilder sb)
    {
        // An inactive object hides its whole subtree from the listing.
        if (!t.gameObject.activeInHierarchy) return;
        string path = prefix + t.name;
        string what = Describe(t.gameObject);
        sb.AppendLine(what.Length > 0 ? path + "  " + what : path);
        foreach (Transform child in t) Show(child, path + "/", sb);
    }

    /// <summary>
    /// This keeps up to two decimals: 1.256 prints "1.26" and 3 prints "3".
    /// </summary>
    static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>A colour other than white, as " color R,G,B,A" (0..1).</summary>
    static string Tint(Color c) => c == Color.white ? "" : " color " + Number(c.r) + "," + Number(c.g) + "," + Number(c.b) + "," + Number(c.a);

    static string Describe(GameObject go)
    {
        var parts = new System.Collections.Generic.List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                // Line breaks are escaped so that each object stays on one output line.
                case Text text when text.enabled: parts.Add("\"" + text.text?.Replace("\r", "").Replace("\n", "\\n") + "\"" + Tint(text.color)); break;
                case SpriteRenderer sprite when sprite.color != Color.white: parts.Add(Tint(sprite.color).TrimStart()); break;
                case InputField field: parts.Add("input \"" + field.text + "\""); break;
                case Image image when image.enabled && image.sprite != null:
                    parts.Add("sprite " + image.sprite.name + (image.fillAmount < 1f ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
                    break;
                // This case is reached only for an enabled Image with no sprite, since one with a
                // sprite matched the case above.
                case Image image when image.enabled && image.fillAmount < 1f: parts.Add("fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)); break;
                case Toggle toggle: parts.Add(toggle.isOn ? "[on]" : "[off]"); break;
                case Slider slider: parts.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture)); break;
                case WebViewObject web: parts.Add("web " + web.Url + (web.GetVisibility() ? "" : " (hidden)")); break;
                case AudioSource audio: parts.Add("audio volume " + Number(audio.volume) + (audio.OneShots.Count > 0 ? " played " + audio.OneShots[^1]?.name : "")); break;
                case PlayerManager player: parts.Add("gun " + player.mEquipGun?.mGunName + " hp " + Number(player.HP)); break;
                case Aim_Line aim: parts.Add("aim to " + Number(aim.mEndPos.x) + "," + Number(aim.mEndPos.y)); break;
            }
            // This check runs for every component, apart from the switch, so a Toggle, for
            // example, can be both "[off]" and "(not interactable)".
            if (c is Selectable s && !s.interactable) parts.Add("(not interactable)");
        }
        if (go.transform is RectTransform rt)
        {
            if (rt.anchoredPosition != Vector2.zero) parts.Add("at " + Number(rt.anchoredPosition.x) + "," + Number(rt.anchoredPosition.y));
            // A size of 100 by 100 is left out; any other size is printed.
            if (rt.sizeDelta != new Vector2(100, 100)) parts.Add("size " + Number(rt.sizeDelta.x) + "x" + Number(rt.sizeDelta.y));
            // Only the x scale is printed.
            if ((Vector2)rt.localScale != Vector2.one) parts.Add("scale " + Number(rt.localScale.x));
        }
        // Turned clockwise, in degrees, as the game's angles are.
        float turned = Mathf.Repeat(-go.transform.localEulerAngles.z, 360f);
        // A z angle of 90, which is counterclockwise, becomes Repeat(-90, 360) = 270. DeltaAngle
        // treats values near 360 as near 0, so those are skipped.
        if (Mathf.Abs(Mathf.DeltaAngle(0f, turned)) > 0.01f) parts.Add("turned " + Number(turned));
        return string.Join(" ", parts);
    }
}
