// The host's command loop: boots the game, then reads typed commands (keyboard or a piped file) that
// run frames, forward input and UI events to the scripts, set inspector values and print object state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main(string[] args)
    {
        // The word after --save is handed to Game.Boot; if the flag is missing or is the last
        // argument, Boot gets null.
        int i = Array.IndexOf(args, "--save");
        Game.Boot(i >= 0 && i + 1 < args.Length ? args[i + 1] : null);
        Console.WriteLine("Air defence host: scene '" + SceneManager.GetActiveScene().name + "', save folder " + Application.persistentDataPath + " (type help)");
        // The prompt is written only for an interactive console, so output from a piped command
        // file carries no prompt marks.
        bool prompt = !Console.IsInputRedirected;
        while (!Commands.Quitting)
        {
            if (prompt) Console.Write("> ");
            string line = Console.ReadLine();
            // ReadLine gives null at the end of input, which ends the loop without the quit
            // command, so Engine.Quit is not called on that path.
            if (line == null) break;
            string output = Commands.Run(line);
            // Blank lines and # lines return an empty string and so print nothing.
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}

public static class Commands
{
    /// <summary>
    /// Set only by the quit command; Main checks it before reading each line.
    /// </summary>
    public static bool Quitting { get; private set; }
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    const string Help = @"commands (names may contain spaces or be in double quotes):
  tick N | click NAME | call TYPE METHOD [ARGS...]  (a public method of the first active TYPE component)
  down NAME [X Y] | up NAME                         (pointer 0 on a UI object; a second down drags)
  touch ID began|moved|stationary|ended|canceled X Y [DX DY] | touch ID none
  key KEYCODE down|up | mouse BUTTON down|up [X Y] | axis NAME VALUE   (held until changed)
  set NAME TYPE MEMBER VALUE   (TYPE GameObject = the object; VALUE: number, bool, text, enum name, x,y[,z])
  show NAME | find TYPE | objects | load N | quit | help";

    /// <summary>
    /// Turns one input line into its printed reply. Every exception, from parsing or from a script,
    /// is caught and becomes an "error: " line, so the loop keeps going.
    /// </summary>
    public static string Run(string line)
    {
        List<string> a = Split(line ?? "");
        if (a.Count == 0 || a[0].StartsWith("#")) return "";
        try { return Dispatch(a[0].ToLowerInvariant(), a); }
        catch (Exception x)
        {
            // Methods invoked by reflection in Call wrap a script's exception in
            // TargetInvocationException; the inner exception is reported instead.
            Exception e = x is TargetInvocationException && x.InnerException != null ? x.InnerException : x; // thrown by a script
            // This class throws ArgumentException and InvalidOperationException for its own usage
            // messages, so those are shown without a type name; other exceptions show it, e.g.
            // "error: NullReferenceException: ...".
            return "error: " + (e is ArgumentException || e is InvalidOperationException ? "" : e.GetType().Name + ": ") + e.Message;
        }
    }

    /// <summary>
    /// Need checks the word count before a command reads fixed positions, and Rest joins the name
    /// words between the fixed ones. For axis, Rest(a, 1, 1) keeps the last word as the value, so
    /// "axis Mouse X 0.5" sets axis "Mouse X" to 0.5.
    /// </summary>
    static string Dispatch(string cmd, List<string> a) => cmd switch
    {
        "help" => Help,
        "tick" => Tick(a.Count > 1 ? Int(a[1]) : 1),
        "click" => Click(Rest(a, 1, 0)),
        "call" => Call(Need(a, 3, "call TYPE METHOD [ARGS...]")),
        "down" => Down(Need(a, 2, "down NAME [X Y]")),
        "up" => Up(Active(Rest(a, 1, 0))),
        "touch" => Touch(Need(a, 3, "touch ID PHASE X Y [DX DY]")),
        "key" => Key((KeyCode)Parse(Need(a, 3, "key KEYCODE down|up")[1], typeof(KeyCode)), a[2]),
        "mouse" => Mouse(Need(a, 3, "mouse BUTTON down|up [X Y]")),
        "axis" => Axis(Rest(Need(a, 3, "axis NAME VALUE"), 1, 1), Num(a[a.Count - 1])),
        "set" => Set(Need(a, 5, "set NAME TYPE MEMBER VALUE")),
        "show" => Show(Rest(a, 1, 0)),
        "find" => Need(a, 2, "find TYPE")[1] + ": " + Names(Engine.Components<Component>().Where(c => Is(c, a[1])).Select(c => c.gameObject).Distinct()),
        "objects" => "objects: " + Names(Engine.LiveObjects().Where(g => g.transform.parent == null)),
        "load" => Load(Int(Need(a, 2, "load N")[1])),
        "quit" => Quit(),
        _ => throw new ArgumentException("unknown command '" + a[0] + "' (type help)")
    };

    // ---- commands ----
    static string Tick(int n) { if (n < 0) throw new ArgumentException("tick needs a count of 0 or more"); Engine.Frames(n); return "ticked " + n + " frames, time " + Fmt(Time.time); }
    /// <summary>
    /// One engine frame runs after the load, and the scene name is read after that frame.
    /// </summary>
    static string Load(int n) { Engine.LoadScene(n); Engine.Frame(); return "loaded scene " + n + " '" + SceneManager.GetActiveScene().name + "'"; }
    /// <summary>
    /// Engine.Quit runs first; Main then stops at its next check of Quitting.
    /// </summary>
    static string Quit() { Engine.Quit(); Quitting = true; return "quit"; }

    /// <summary>
    /// Prefers a live object of that name that has a Button, so an earlier same-named object
    /// without one doesn't hide it. Otherwise Active supplies the first live match or the error.
    /// Disabled or non-interactable buttons are reported, not clicked.
    /// </summary>
    static string Click(string name)
    {
        GameObject go = Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.GetComponent<Button>() != null) ?? Active(name);
        Button b = go.GetComponent<Button>() ?? throw new InvalidOperationException(name + " has no Button");
        if (!b.enabled) return "button " + name + " is disabled";
        if (!b.interactable) return "button " + name + " is not interactable";
        // The onClick listeners are invoked directly; no pointer events are sent.
        b.onClick.Invoke();
        return "clicked " + name;
    }

    /// <summary>
    /// Uses the first live component whose type or a base type has the short name TYPE. It then
    /// tries, in GetMethods order, each public instance method of that name whose parameter count
    /// matches the argument count. A candidate whose arguments fail to parse is skipped, and only
    /// the last parse message is kept for the final error. With overloads taking int and string,
    /// "3" goes to whichever comes first, because both parse.
    /// </summary>
    static string Call(List<string> a)
    {
        Component c = Engine.Components<Component>().FirstOrDefault(x => Is(x, a[1])) ?? throw new InvalidOperationException("no active component " + a[1]);
        string[] args = a.Skip(3).ToArray();
        string why = "";
        foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == a[2] && !m.IsGenericMethodDefinition && m.GetParameters().Length == args.Length))
        {
            object[] values;
            try { values = m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray(); }
            catch (ArgumentException e) { why = ": " + e.Message; continue; }
            object r = m.Invoke(c, values);
            string what = c.GetType().Name + "." + m.Name + "(" + string.Join(", ", values.Select(v => Fmt(v))) + ") on " + c.name;
            // Void methods print "called ..."; all others also print the return value through Fmt.
            return m.ReturnType == typeof(void) ? "called " + what : what + " returned " + Fmt(r);
        }
        throw new InvalidOperationException(c.GetType().Name + " has no public method " + a[2] + " taking " + args.Length + " argument(s)" + why);
    }

    static string Down(List<string> a)
    {
        // The last two words count as X Y only when there are at least four words and both parse
        // as floats. So "down Button 2" names the object "Button 2", while "down Fire Button 10
        // 20" puts the pointer at (10, 20) on "Fire Button".
        bool at = a.Count >= 4 && float.TryParse(a[a.Count - 1], NumberStyles.Float, Inv, out _) && float.TryParse(a[a.Count - 2], NumberStyles.Float, Inv, out _);
        GameObject go = Active(Rest(a, 1, at ? 2 : 0));
        // Without coordinates, the object's world x and y are used as the pointer position.
        Vector2 p = at ? new Vector2(Num(a[a.Count - 2]), Num(a[a.Count - 1])) : new Vector2(go.transform.position.x, go.transform.position.y);
        EventSystem.PointerDown(go, p, 0);
        return "pointer 0 down on " + go.name + " at " + Fmt(p);
    }
    static string Up(GameObject go) { EventSystem.PointerUp(go, 0); return "pointer 0 up on " + go.name; }

    /// <summary>
    /// "none" is checked before the phase is parsed, so lifting needs only three words. Any phase
    /// needs five words, and a delta is read only when there are seven or more; otherwise it is
    /// zero.
    /// </summary>
    static string Touch(List<string> a)
    {
        int id = Int(a[1]);
        if (a[2].ToLowerInvariant() == "none") { Input.ReleaseTouch(id); return "touch " + id + " lifted"; }
        TouchPhase phase = (TouchPhase)Parse(Need(a, 5, "touch ID PHASE X Y [DX DY]")[2], typeof(TouchPhase));
        Vector2 p = new Vector2(Num(a[3]), Num(a[4])), d = a.Count >= 7 ? new Vector2(Num(a[5]), Num(a[6])) : Vector2.zero;
        Input.SetTouch(id, phase, p, d);
        return "touch " + id + " " + phase + " at " + Fmt(p) + " delta " + Fmt(d);
    }

    static string Key(KeyCode key, string state) { Input.SetKey(key, IsDown(state)); return "key " + key + " " + state.ToLowerInvariant(); }
    static string Mouse(List<string> a)
    {
        // Int throws first on a non-number; the pattern then admits only 0, 1 and 2.
        int button = Int(a[1]) is int b && b >= 0 && b <= 2 ? b : throw new ArgumentException("mouse button must be 0, 1 or 2");
        // Without X Y, the current Input.mousePosition is passed again as the position.
        Vector3 p = a.Count >= 5 ? new Vector3(Num(a[3]), Num(a[4]), 0f) : Input.mousePosition;
        Input.SetMouseButton(button, IsDown(a[2]), p);
        return "mouse " + button + " " + a[2].ToLowerInvariant() + " at " + Fmt((Vector2)p);
    }

    static string Axis(string name, float value) { Input.SetAxis(name, value); return "axis " + name + " = " + Fmt(value); }
    /// <summary>
    /// The last three words are TYPE, MEMBER and VALUE, and all words between "set" and them form
    /// the name. For example, "set Touch Turret Pcontrols sensitivity 2" targets "Touch Turret".
    /// FindAny also finds inactive objects, unlike Active.
    /// </summary>
    static string Set(List<string> a)
    {
        string name = Rest(a, 1, 3), type = a[a.Count - 3], member = a[a.Count - 2];
        GameObject go = Engine.FindAny(name) ?? throw new InvalidOperationException("no object named " + name);
        object target = type == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(x => Is(x, type)) ?? throw new InvalidOperationException(name + " has no " + type);
        // The member's type is resolved first so VALUE can be parsed to it. The reply reads the
        // member back afterwards, so it shows what the member holds after the write.
        Type memberType = Member(target, member, out Func<object> read);
        B.Set(target, member, Parse(a[a.Count - 1], memberType));
        return "set " + name + " " + type + "." + member + " = " + Fmt(read());
    }

    /// <summary>
    /// Prints the object's path from its root, its state and its children, then one section per
    /// component. Transforms show local values, and other engine components show their public
    /// members. Scripts show all their own and inherited fields, private ones included.
    /// </summary>
    static string Show(string name)
    {
        GameObject go = Engine.FindAny(name) ?? throw new InvalidOperationException("no object named " + name);
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        var sb = new StringBuilder(path + "  activeSelf " + Fmt(go.activeSelf) + ", activeInHierarchy " + Fmt(go.activeInHierarchy) + ", tag " + go.tag + ", layer " + go.layer
            + "\n  position " + Fmt(go.transform.position) + ", eulerAngles " + Fmt(go.transform.eulerAngles)
            + "\n  children [" + List(Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).name)) + "]");
        // Holds the script types whose static fields are already listed, so a base class shared by
        // two components on this object prints its statics once.
        var statics = new HashSet<Type>();
        foreach (Component c in go.GetComponents<Component>())
        {
            Type type = c.GetType();
            // enabled is looked up by reflection, property first and then field, so a component
            // type without it shows no enabled flag.
            object enabled = type.GetProperty("enabled")?.GetValue(c) ?? type.GetField("enabled")?.GetValue(c);
            sb.Append("\n  [" + type.Name + "]" + (enabled == null ? "" : " enabled " + Fmt(enabled)));
            if (c is Transform tr)
            {
                sb.Append("\n    local position " + Fmt(tr.localPosition) + ", eulerAngles " + Fmt(tr.localEulerAngles) + ", scale " + Fmt(tr.localScale));
                continue;
            }
            if (!IsScript(type))
            {
                // enabled is skipped here because the header line already shows it.
                foreach (var (member, value) in Public(c, typeof(Component)))
                    if (member != "enabled" && !(c is Renderer && member == "material")) // reading Renderer.material would make an instance
                        sb.Append("\n    " + member + ": " + value);
                continue;
            }
            for (Type t = type; IsScript(t); t = t.BaseType) // scripts: every instance field, then the static fields once per type
            {
                // DeclaredOnly, together with the walk up the base types, lists each field once at
                // the class that declares it, private fields included.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    sb.Append("\n    " + Clean(f.Name) + ": " + Fmt(f.GetValue(c)));
                if (statics.Add(t))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
                        sb.Append("\n    static " + t.Name + "." + Clean(f.Name) + ": " + Fmt(f.GetValue(null)));
            }
        }
        return sb.ToString();
    }

    // ---- formatting ----
    static bool IsScript(Type t) => t != null && t.Assembly.GetName().Name == "Game";
    /// <summary>
    /// For example, "&lt;Health&gt;k__BackingField" becomes "Health".
    /// </summary>
    static string Clean(string field) => field.StartsWith("<") ? field.Substring(1, field.IndexOf('>') - 1) : field; // auto-property backing field

    // Public fields and readable properties of a stand-in object, declared below `stop` and the engine base classes; throwing ones skipped.
    static IEnumerable<(string, string)> Public(object o, Type stop, int depth = 0)
    {
        // The walk also ends at the first type from another assembly, so members of game or system
        // base classes are never listed.
        for (Type t = o.GetType(); t != null && t.Assembly == typeof(Object).Assembly && t != stop && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                yield return (f.Name, Fmt(f.GetValue(o), depth));
            // Indexers are skipped because they can't be read without arguments.
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                string value = null;
                try { value = Fmt(p.GetValue(o), depth); } catch (Exception) { }
                if (value != null) yield return (p.Name, value);
            }
        }
    }

    /// <summary>
    /// Case order matters: RenderTexture comes before Object, string before IEnumerable so text
    /// isn't listed as characters, and IDictionary before IEnumerable. Depth grows by one for each
    /// nested collection or object. At depth 2 or more, a type not handled by the cases prints only
    /// its name.
    /// </summary>
    static string Fmt(object v, int depth = 0)
    {
        switch (v)
        {
            case null: return "null";
            case RenderTexture rt: return rt == null ? "destroyed" : rt.name + (rt.drawnWith is null ? "" : " drawn with " + Fmt(rt.drawnWith)) + (rt.drawnFrom is null ? "" : " from (" + Fmt(rt.drawnFrom) + ")");
            // A reference that still exists but compares equal to null prints "destroyed"; an
            // object with an empty name prints its type in angle brackets, e.g. "<Rigidbody>".
            case Object o: return o == null ? "destroyed" : o.name == "" ? "<" + o.GetType().Name + ">" : o.name;
            case string s: return "\"" + s + "\"";
            case bool b: return b ? "true" : "false";
            // Up to three decimals in invariant culture: 1.23456 prints "1.235" and 2 prints "2".
            case float f: return f.ToString("0.###", Inv);
            case double d: return d.ToString("0.###", Inv);
            case Vector3 p: return Tuple(p.x, p.y, p.z);
            case Vector2 p: return Tuple(p.x, p.y);
            case Quaternion q: return Tuple(q.x, q.y, q.z, q.w);
            case Color c: return "RGBA" + Tuple(c.r, c.g, c.b, c.a);
            case Enum e: return e.ToString();
            case Delegate del: return "[" + string.Join(", ", del.GetInvocationList().Select(x => x.Method.DeclaringType?.Name + "." + x.Method.Name)) + "]";
            case IDictionary dict: return "{" + List(dict.Keys.Cast<object>().Select(k => Fmt(k, depth + 1) + ": " + Fmt(dict[k], depth + 1))) + "}";
            case IEnumerable list: return "[" + List(list.Cast<object>().Select(x => Fmt(x, depth + 1))) + "]";
        }
        Type t = v.GetType();
        // Other primitives, such as int, land here because the switch has no case for them.
        if (t.IsPrimitive || t == typeof(decimal)) return Convert.ToString(v, Inv);
        if (depth >= 2) return t.Name;
        if (IsScript(t)) // a serializable class of the game: its fields
            return "{" + string.Join(", ", t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => Clean(f.Name) + ": " + Fmt(f.GetValue(v), depth + 1))) + "}";
        if (t.Assembly == typeof(Object).Assembly) // a stand-in struct or class (lens settings, particle modules...)
            return "{" + string.Join(", ", Public(v, null, depth + 1).Select(m => m.Item1 + ": " + m.Item2)) + "}";
        return v.ToString();
    }

    static string Tuple(params float[] v) => "(" + string.Join(", ", v.Select(x => Fmt(x))) + ")";
    /// <summary>
    /// Shows at most ten items and then the total; twelve items give the first ten followed by ",
    /// ... (12)".
    /// </summary>
    static string List(IEnumerable<string> items) { var all = items.ToList(); return string.Join(", ", all.Take(10)) + (all.Count > 10 ? ", ... (" + all.Count + ")" : ""); }
    /// <summary>
    /// Objects with the same name are grouped with a count, so three objects named Box give "Box
    /// x3".
    /// </summary>
    static string Names(IEnumerable<GameObject> objects) =>
        objects.Any() ? string.Join(", ", objects.GroupBy(g => g.name).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""))) : "none";

    // ---- parsing ----
    static List<string> Split(string line) =>
        Regex.Matches(line, "\"([^\"]*)\"|[^\\s\"]+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();

    /// <summary>
    /// Converts one word to the requested type: strings unchanged, enums by case-insensitive name,
    /// bool by bool.TryParse, vectors from comma-separated numbers, LayerMask from a whole number,
    /// and other primitives except char through Convert. Every failure becomes an
    /// ArgumentException, which Call relies on to move to the next overload.
    /// </summary>
    static object Parse(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum)
            return Enum.GetNames(t).FirstOrDefault(x => x.Equals(s, StringComparison.OrdinalIgnoreCase)) is string name ? Enum.Parse(t, name)
                : throw new ArgumentException("'" + s + "' is not a " + t.Name + " (" + string.Join("|", Enum.GetNames(t)) + ")");
        if (t == typeof(bool)) return bool.TryParse(s, out bool b) ? b : throw new ArgumentException("'" + s + "' is not true or false");
        // "1,2" gives a Vector2, or a Vector3 with z 0; "1,2,3" works only for a Vector3. Any
        // other count throws, and so does a piece that isn't a number.
        float[] v = t == typeof(Vector3) || t == typeof(Vector2) ? s.Split(',').Select(Num).ToArray() : null;
        if (v != null && (v.Length == 2 || v.Length == 3 && t == typeof(Vector3)))
            return t == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
        if (v != null) throw new ArgumentException("'" + s + "' is not a " + t.Name + " (x,y" + (t == typeof(Vector3) ? "[,z])" : ")"));
        if (t == typeof(LayerMask)) return (LayerMask)Int(s);
        if (!t.IsPrimitive || t == typeof(char)) throw new ArgumentException("cannot type a " + t.Name + " value");
        // Invariant culture, so "1.5" works for float, but for int it throws and gets the
        // whole-number message.
        try { return Convert.ChangeType(s, t, Inv); }
        catch (Exception) { throw new ArgumentException("'" + s + "' is not " + (t == typeof(int) ? "a whole number" : t == typeof(float) ? "a number" : "a " + t.Name)); }
    }

    static float Num(string s) => float.TryParse(s, NumberStyles.Float, Inv, out float f) ? f : throw new ArgumentException("'" + s + "' is not a number");
    static int Int(string s) => int.TryParse(s, NumberStyles.Integer, Inv, out int i) ? i : throw new ArgumentException("'" + s + "' is not a whole number");
    /// <summary>
    /// Case-insensitive; any word other than down or up throws.
    /// </summary>
    static bool IsDown(string s) => s.ToLowerInvariant() == "down" || (s.ToLowerInvariant() == "up" ? false : throw new ArgumentException("say down or up, not '" + s + "'"));
    /// <summary>
    /// Returns the same list, so a caller can index into it in the same expression.
    /// </summary>
    static List<string> Need(List<string> a, int count, string usage) => a.Count >= count ? a : throw new ArgumentException("usage: " + usage);

    // The words from index `from` up to the last `keep` words, joined: object names may contain spaces.
    static string Rest(List<string> a, int from, int keep) =>
        a.Count - keep > from ? string.Join(" ", a.Skip(from).Take(a.Count - keep - from)) : throw new ArgumentException("missing object name");

    /// <summary>
    /// Only live objects are matched; when there is no match, FindAny decides whether the error
    /// says the object is inactive or missing.
    /// </summary>
    static GameObject Active(string name) => Engine.LiveObjects().FirstOrDefault(g => g.name == name)
        ?? throw new InvalidOperationException(Engine.FindAny(name) != null ? name + " is not active" : "no object named " + name);
    /// <summary>
    /// Compares short names of the class and each base class, so "find Behaviour" matches every
    /// component derived from it; namespaces are ignored.
    /// </summary>
    static bool Is(Component c, string typeName) { for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true; return false; }

    // The type of a field or writable property (any access), and how to read it back.
    static Type Member(object target, string member, out Func<object> read)
    {
        // DeclaredOnly on each level of the base-type walk lets private members of base classes be
        // found.
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, all);
            // At each level a field wins over a property of the same name. A property without a
            // setter throws before any value is parsed.
            PropertyInfo p = f == null ? t.GetProperty(member, all) : null;
            // read captures f and target, so Set can read the value back after writing it.
            if (f != null) { read = () => f.GetValue(target); return f.FieldType; }
            if (p != null) { read = () => p.GetValue(target); return p.CanWrite ? p.PropertyType : throw new InvalidOperationException(member + " is read-only"); }
        }
        throw new InvalidOperationException(target.GetType().Name + " has no field or property " + member);
    }
}
