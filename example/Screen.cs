/*
 * Finds, lists and inspects objects for the console commands. Find resolves a name or a path
 * suffix, with an optional "#n", against every object taken depth-first from each root, active
 * ones first. Show prints an indented tree of the active branches that hold UI, each with what it
 * displays, after the cursor state. Inspect prints one object's transform and, through reflection,
 * the public state of each other component. Value formats every printed value, so numbers,
 * vectors, objects and collections look the same in both outputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the user sees: the screen's active panels and UI elements (show) and the inspector's view of an
/// object (inspect).
/// </summary>
public static class Screen
{
    /// <summary>
    /// The object of that name, or whose path ends with it ("InsideRoomPanel/Back"), active ones first, in the
    /// order show lists them; "Button#2" is the second of them.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Find<Transform> matches every object, since each has a Transform; when nothing matches,
        // the message is already printed, so callers only check for null.
        return Find<Transform>(name)?.gameObject;
    }

    public static T Find<T>(string name) where T : Component
    {
        // A trailing "#n" picks the n-th match counted from 1: "Button#2" gives path "Button" and
        // index 1, while a plain name gives index 0, the first match.
        Match numbered = Regex.Match(name, @"^(.+)#(\d+)$");
        string path = numbered.Success ? numbered.Groups[1].Value : name;
        int index = numbered.Success ? int.Parse(numbered.Groups[2].Value) - 1 : 0;
        // A match is the full path from a root or a suffix starting after a "/", so "Back" matches
        // "Panel/Back" but not "Panel/GoBack". OrderBy is stable, so active objects come first and
        // each group keeps the depth-first order. Objects lacking a T are dropped before indexing,
        // so "#2" counts only objects that have one.
        T match = Engine.AllObjects.Where(go => go.transform.parent == null).SelectMany(InOrder)
            .Where(go => Path(go) == path || Path(go).EndsWith("/" + path))
            .OrderBy(go => !go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null)
            .ElementAtOrDefault(index);
        if (match == null)
        {
            Console.WriteLine(typeof(T) == typeof(Transform) ? "no object " + name : "no " + typeof(T).Name + " " + name);
        }
        return match;
    }

    /// <summary>The object and all below it, each before its children, as show lists them.</summary>
    static IEnumerable<GameObject> InOrder(GameObject go)
    {
        // Pre-order recursion: the object, then each child's whole subtree in child order.
        return new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => InOrder(go.transform.GetChild(i).gameObject)));
    }

    static string Path(GameObject go)
    {
        // Names from the root down: child "Back" under root "Panel" gives "Panel/Back".
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    public static void Show()
    {
        Console.WriteLine("cursor: " + Cursor.lockState + (Cursor.visible ? ", visible" : ", hidden"));
        foreach (GameObject root in Engine.AllObjects.Where(go => go.transform.parent == null && go.activeSelf))
        {
            Show(root, 0);
        }
    }

    static bool HasUI(GameObject go)
    {
        return go.GetComponent<Text>() != null || go.GetComponent<Image>() != null || go.GetComponent<Selectable>() != null || go.GetComponent<TextMeshProUGUI>() != null;
    }

    static void Show(GameObject go, int depth)
    {
        // GetComponentsInChildren(false) leaves out inactive objects, so a branch whose UI is all
        // inactive, or that has none, is not printed at all.
        if (!go.activeSelf || !go.GetComponentsInChildren<Transform>(false).Any(t => HasUI(t.gameObject)))
        {
            return;
        }
        string state = State(go);
        // A null state hides only this line; the children are still visited one level deeper.
        if (state != null)
        {
            Console.WriteLine(new string(' ', depth * 2) + go.name + state);
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, depth + 1);
        }
    }

    /// <summary>What an element shows; null for an element that shows nothing (a disabled text or image).</summary>
    static string State(GameObject go)
    {
        List<string> parts = new List<string>();
        InputField field = go.GetComponent<InputField>();
        Button button = go.GetComponent<Button>();
        Slider slider = go.GetComponent<Slider>();
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
        if (field != null)
        {
            parts.Add("field \"" + field.text + "\"");
        }
        if (button != null)
        {
            parts.Add(button.IsInteractable() ? "button" : "button, not interactable");
        }
        if (slider != null)
        {
            parts.Add("slider " + Value(slider.value));
        }
        if (text != null && text.enabled)
        {
            parts.Add("\"" + text.text + "\"");
        }
        if (tmp != null && tmp.enabled)
        {
            parts.Add("\"" + tmp.text + "\"");
        }
        if (image != null && image.enabled)
        {
            parts.Add("image");
        }
        if (parts.Count == 0)
        {
            // With nothing to show, an object holding no UI prints just its name as a container,
            // while one whose only UI is a disabled text or image is left out.
            return HasUI(go) ? null : "";
        }
        return ": " + string.Join(", ", parts);
    }

    public static void Inspect(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return;
        }
        Transform t = go.transform;
        Console.WriteLine(go.name + " (" + (go.activeInHierarchy ? "active" : "inactive") + ", tag " + go.tag + ", layer " + go.layer + ")");
        Console.WriteLine("  position " + Value(t.position) + ", rotation " + Value(t.eulerAngles) + ", scale " + Value(t.localScale) + ", parent " + (t.parent == null ? "none" : t.parent.name));
        foreach (Component c in go.GetComponents<Component>())
        {
            // The transform is skipped here because the line above already prints it.
            if (c is Transform)
            {
                continue;
            }
            Type type = c.GetType();
            // Only public instance fields declared in the component's own assembly, minus
            // [NonSerialized] ones, so a project script lists its own fields and none inherited
            // from the engine's classes.
            IEnumerable<string> members = type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => f.DeclaringType.Assembly == type.Assembly && !f.IsDefined(typeof(NonSerializedAttribute)))
                .Select(f => f.Name + " = " + Value(f.GetValue(c)));
            // For components from GameObject's assembly, the readable, non-indexed public
            // properties declared on the type itself are added.
            if (type.Assembly == typeof(GameObject).Assembly)
            {
                members = members.Concat(type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                    .Select(p => p.Name + " = " + Value(p.GetValue(c))));
            }
            string enabled = c is Behaviour behaviour && !behaviour.enabled ? " (disabled)" : "";
            Console.WriteLine("  " + type.Name + enabled + ": " + string.Join("; ", members));
        }
    }

    static string Value(object v)
    {
        switch (v)
        {
            case null:
                return "None";
            case UnityEngine.Object o:
                // This uses Unity's overloaded equality, which is true for a destroyed object
                // still referenced, printed as "Missing".
                return o == null ? "Missing" : o.name;
            case float f:
                // At most two decimals, trailing zeros dropped: 3.14159f gives "3.14" and 2f gives
                // "2".
                return f.ToString("0.##", CultureInfo.InvariantCulture);
            case Vector3 p:
                return "(" + Value(p.x) + ", " + Value(p.y) + ", " + Value(p.z) + ")";
            // Must precede the IEnumerable case, since a string is enumerable too.
            case string s:
                return "\"" + s + "\"";
            // Before IEnumerable, so a dictionary shows only its count rather than its entries.
            case IDictionary d:
                return "{" + d.Count + " entries}";
            case IEnumerable e:
                List<string> items = e.Cast<object>().Select(Value).ToList();
                // Every item is formatted, but at most 12 are printed: a 20-item list shows the
                // first 12 followed by "...".
                return "[" + string.Join(", ", items.Take(12)) + (items.Count > 12 ? ", ..." : "") + "]";
            default:
                return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
