/*
 * Parses and runs one typed command line at a time against the built scene. Run splits the line
 * into a verb and at most two more fields, and checks the field count through Need. It then acts
 * either through Host or directly on a component that Find locates. Find, Show and ScreenPoint all
 * read the scene through ActiveObjects, which walks each root depth first and skips inactive
 * subtrees. PathOf gives the slash-separated names used both for matching and for printing, and
 * Show uses InUI and Clipped to decide which objects count as on-screen buttons and entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Player
{
    // The typed commands (README.md, "Start"): each but wait and show runs one frame after it.
    public static class Commands
    {
        private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        // Runs one command line; false when the program should end. A bad command throws ArgumentException.
        public static bool Run(string line)
        {
            // At most three fields: the third keeps the rest of the line with its inner spaces, so
            // "type Name hello world" gives w[2] = "hello world".
            string[] w = line.Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # do nothing and advance no
            // frame.
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                return true;
            }
            // Verbs match in any case; names and arguments keep theirs.
            switch (w[0].ToLowerInvariant())
            {
                case "wait":
                    // Steps N frames, or 1 when no count is given; a count that is not an integer
                    // throws FormatException from int.Parse.
                    Host.Step(w.Length > 1 ? int.Parse(w[1]) : 1);
                    return !Host.QuitRequested;
                case "show":
                    Console.Write(Show());
                    return true;
                case "quit":
                    // Returns without stepping, so the caller's loop ends.
                    return false;
                case "click":
                    Click(Need(w, 2, "NAME"));
                    break;
                case "hold":
                    Host.TouchDown(ScreenPoint(Find(Need(w, 2, "NAME"), null)));
                    break;
                case "touch":
                    Need(w, 3, "X Y");
                    // Splits again without a limit, because the limited split leaves "20 5" in
                    // w[2] for "touch 10 20 5", which float.Parse rejects.
                    string[] xy = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    Host.TouchDown(new Vector2(Num(xy[1]), Num(xy[2])));
                    break;
                case "release":
                    Host.Release();
                    break;
                case "tap":
                    Host.Tap();
                    break;
                case "key":
                    KeyCode key;
                    // Key names match KeyCode members ignoring case, so "key escape" finds
                    // KeyCode.Escape.
                    if (!Enum.TryParse(Need(w, 2, "KEY"), true, out key))
                    {
                        throw new ArgumentException("no key named " + w[1]);
                    }
                    Host.KeyPress(key);
                    break;
                case "tilt":
                    Host.Tilt(Num(Need(w, 2, "X")));
                    break;
                case "slide":
                    // Need checks for both fields but returns only the name; the value is read
                    // from w[2].
                    Find(Need(w, 3, "NAME V"), typeof(UISlider)).GetComponent<UISlider>().Drag(Num(w[2]));
                    break;
                case "check":
                    Find(Need(w, 2, "NAME"), typeof(UICheckbox)).GetComponent<UICheckbox>().Toggle();
                    break;
                case "type":
                    // Sets the input's text directly; w[2] holds everything after the name, and
                    // with no text the field is set to an empty string.
                    Find(Need(w, 2, "NAME TEXT"), typeof(UIInput)).GetComponent<UIInput>().text = w.Length > 2 ? w[2] : "";
                    break;
                case "seed":
                    // A value that is not an integer throws FormatException from int.Parse.
                    UnityEngine.Random.seed = int.Parse(Need(w, 2, "N"));
                    break;
                default:
                    throw new ArgumentException("unknown command: " + w[0]);
            }
            Host.Step(1);
            return !Host.QuitRequested;
        }

        /// <summary>
        /// Throws a usage message when the line has fewer than count fields, counting the verb:
        /// "slide Vol" has 2 of 3 and gives "usage: slide NAME V". Returns the first argument, not
        /// the last.
        /// </summary>
        private static string Need(string[] w, int count, string usage)
        {
            if (w.Length < count)
            {
                throw new ArgumentException("usage: " + w[0] + " " + usage);
            }
            return w[1];
        }

        /// <summary>
        /// With the invariant culture the decimal point is always '.', whatever the machine's
        /// locale, so "0.5" parses the same everywhere; bad text throws FormatException.
        /// </summary>
        private static float Num(string s)
        {
            return float.Parse(s, inv);
        }

        // A tap on a UI object: NGUI sends OnClick to it, if its collider takes touches.
        private static void Click(string name)
        {
            // Looking up by Collider makes Find prefer an enabled collider among same-named
            // objects, so a disabled one is reported only when no enabled match exists.
            GameObject go = Find(name, typeof(Collider));
            if (!go.collider.enabled)
            {
                throw new ArgumentException(name + " does not take clicks now");
            }
            UICamera.Click(go);
        }

        // The active object whose path ends with name (one having a component of type, if given).
        public static GameObject Find(string name, Type type)
        {
            GameObject found = null;
            foreach (GameObject go in ActiveObjects())
            {
                string path = PathOf(go.transform);
                // Matches the whole path or a whole last segment: "play" matches
                // ".../SelectCarDlg/play" but not ".../replay", and "Title/coinNum" picks one of
                // several labels named coinNum.
                if ((path == name || path.EndsWith("/" + name)) && (type == null || go.GetComponent(type) != null))
                {
                    // The first match in walk order is kept, except that for a Collider lookup a
                    // later enabled collider replaces a disabled one.
                    if (found == null || (type == typeof(Collider) && !found.collider.enabled && go.collider.enabled))
                    {
                        found = go;
                    }
                }
            }
            if (found == null)
            {
                throw new ArgumentException("no active " + (type == null ? "object" : type == typeof(Collider) ? "button" : type.Name) + " named " + name);
            }
            return found;
        }

        // Where the object's centre is on the screen, seen by the camera above it (else the main camera).
        public static Vector2 ScreenPoint(GameObject go)
        {
            Camera cam = null;
            // Nearest camera on the object or an ancestor, so a UI element is projected by its own
            // UI camera rather than the main one.
            for (Transform t = go.transform; t != null && cam == null; t = t.parent)
            {
                cam = t.GetComponent<Camera>();
            }
            if (cam == null)
            {
                cam = Camera.main;
            }
            if (cam == null)
            {
                throw new ArgumentException("no camera sees " + go.name);
            }
            // The collider's world bounds centre is used when there is one, so the touch lands
            // mid-button even if the pivot is elsewhere; the depth from WorldToScreenPoint is
            // dropped.
            Vector3 centre = go.collider != null ? go.collider.bounds.center : go.transform.position;
            Vector3 p = cam.WorldToScreenPoint(centre);
            return new Vector2(p.x, p.y);
        }

        // The screen: each active UI object with its label text, slider value, checkbox or input; buttons.
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in ActiveObjects())
            {
                List<string> what = new List<string>();
                UILabel label = go.GetComponent<UILabel>();
                if (label != null)
                {
                    // Newlines are written as \n so each object stays on one output line; a null
                    // text prints as empty quotes.
                    what.Add("\"" + (label.text ?? "").Replace("\n", "\\n") + "\"");
                }
                UISlider slider = go.GetComponent<UISlider>();
                if (slider != null)
                {
                    // Up to two decimals, invariant: 0.5 prints 0.5, one third prints 0.33, and 1
                    // prints 1.
                    what.Add("slider " + slider.sliderValue.ToString("0.##", inv));
                }
                UICheckbox box = go.GetComponent<UICheckbox>();
                if (box != null)
                {
                    what.Add(box.isChecked ? "[x]" : "[ ]");
                }
                UIInput input = go.GetComponent<UIInput>();
                if (input != null)
                {
                    what.Add("input \"" + input.text + "\"");
                }
                // Sliders, checkboxes and inputs carry colliders too, so only a bare enabled
                // collider under a UICamera is listed as a button.
                if (slider == null && box == null && input == null && go.collider != null && go.collider.enabled && InUI(go.transform))
                {
                    what.Add("[button]");
                }
                // Objects with nothing to report, or whose origin lies outside a panel's clip
                // range, are left out.
                if (what.Count > 0 && !Clipped(go.transform))
                {
                    sb.Append(PathOf(go.transform)).Append("  ").Append(string.Join(" ", what)).Append('\n');
                }
            }
            return sb.Length > 0 ? sb.ToString() : "(no label, slider, checkbox, input or button on the screen)\n";
        }

        /// <summary>
        /// True when t itself or any ancestor has a UICamera.
        /// </summary>
        private static bool InUI(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t.GetComponent<UICamera>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        // Outside the clip range (centre and size) of a UIPanel above it: not on the screen.
        private static bool Clipped(Transform t)
        {
            Vector3 p = Vector3.zero;
            // p is the object's origin carried up one parent at a time (scale, rotate, then
            // offset), so at each step it is in the space of up.parent, where that parent's clip
            // range applies.
            for (Transform up = t; up.parent != null; up = up.parent)
            {
                p = up.localRotation * Vector3.Scale(p, up.localScale) + up.localPosition;
                UIPanel panel = up.parent.GetComponent<UIPanel>();
                if (panel != null)
                {
                    Vector4 c = panel.clipRange;
                    // clipRange holds the centre in x and y, the width in z and the height in w,
                    // and a size of zero leaves that axis unclipped. With (0, 0, 400, 300), p.x =
                    // 250 lies 250 from the centre, more than 200, so the object is clipped; only
                    // the origin is tested, not its extent.
                    if ((c.z > 0f && Mathf.Abs(p.x - c.x) > c.z / 2f) || (c.w > 0f && Mathf.Abs(p.y - c.y) > c.w / 2f))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Names from the root down, joined by '/'; Find's matching and Show's output both rely on
        /// this form.
        /// </summary>
        public static string PathOf(Transform t)
        {
            string path = t.name;
            for (t = t.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        // Active objects of the scene, depth first from each root, roots in the order made.
        private static List<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in (Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
            {
                if (t.parent == null)
                {
                    Walk(t, list);
                }
            }
            return list;
        }

        private static void Walk(Transform t, List<GameObject> list)
        {
            // An inactive object hides its whole subtree, even children whose own activeSelf is
            // true.
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            list.Add(t.gameObject);
            foreach (Transform child in t)
            {
                Walk(child, list);
            }
        }
    }
}
