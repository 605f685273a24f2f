// The start program: options, the player loop and the typed commands of design.md "The start program".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Assembly GameAsm = typeof(GameManager).Assembly, StubAsm = typeof(GameObject).Assembly;

    /// <summary>Bad input: printed as one line, then the next command is read.</summary>
    class Bad : Exception
    {
        public Bad(string message) : base(message) { }
    }

    static void Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ballgame");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed")
            {
                UnityEngine.Random.InitState(int.Parse(args[++i], Inv));
            }
            else if (args[i] == "--data")
            {
                data = args[++i];
            }
        }
        Directory.CreateDirectory(data);
        EngineHost.SetDataPath(data);
        EngineHost.RegisterScene(0, Scenes.BuildGame);
        EngineHost.RegisterScene(1, Scenes.BuildEditor);
        Guard(() => EngineHost.LoadScene(0));
        Frames(3);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            int hash = line.IndexOf('#');
            List<string> t = Tokens(hash >= 0 ? line.Substring(0, hash) : line);
            if (t.Count == 0)
            {
                continue;
            }
            if (t[0] == "quit")
            {
                break;
            }
            Guard(() => Run(t));
        }
        PlayerPrefs.Save();
    }

    static void Run(List<string> t)
    {
        switch (t[0])
        {
            case "wait":
                Frames((int)Math.Round(Num(t, 1) * 60));
                break;
            case "click":
                Button b = FindUI<Button>(Arg(t, 1), x => x.interactable);
                Guard(() => b.onClick.Invoke());
                Frames(1);
                break;
            case "toggle":
                Toggle tg = FindUI<Toggle>(Arg(t, 1), null);
                string state = Arg(t, 2);
                if (state != "on" && state != "off")
                {
                    throw new Bad("toggle takes on or off, not " + state);
                }
                Guard(() => tg.isOn = state == "on");
                Frames(1);
                break;
            case "type":
                InputField field = FindUI<InputField>(Arg(t, 1), null);
                Guard(() => field.text = Rest(t, 2));
                Frames(1);
                break;
            case "drag":
                Drag(Num(t, 1), Num(t, 2));
                break;
            case "show":
                if (t.Count == 1)
                {
                    foreach (Transform r in Roots())
                    {
                        ShowTree(r, 0);
                    }
                }
                else
                {
                    ShowObject(Find(t[1], false));
                }
                break;
            case "add":
                Type type = FindType(Arg(t, 2));
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
                {
                    throw new Bad(type.Name + " is not a component");
                }
                GameObject go = Find(Arg(t, 1), true);
                if (type != typeof(GameObject))
                {
                    go.AddComponent(type);
                }
                break;
            case "set":
                SetMember(Arg(t, 1), Arg(t, 2), Rest(t, 3));
                break;
            case "call":
                CallMethod(Arg(t, 1), Arg(t, 2), t.Skip(3).ToArray());
                break;
            case "scene":
                SceneManager.LoadScene((int)Num(t, 1));
                Frames(1);
                break;
            default:
                throw new Bad("unknown command: " + t[0]);
        }
    }

    // ---------- the player loop ----------
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Guard(() => EngineHost.Frame(1f / 60f));
        }
    }

    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Bad e)
        {
            Console.WriteLine(e.Message);
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            MethodBase at = new StackTrace(e).GetFrames().Select(f => f.GetMethod())
                .FirstOrDefault(m => m?.DeclaringType?.Assembly == GameAsm) ?? e.TargetSite;
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message
                + (at != null ? " (in " + at.DeclaringType?.Name + "." + at.Name + ")" : ""));
        }
    }

    static void Drag(float dx, float dy)
    {
        var start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        var move = new Vector3(dx, dy, 0);
        EngineHost.SetMouse(start, true);
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.SetMouse(start + move * (i / 10f), true);
            Frames(1);
        }
        EngineHost.SetMouse(start + move, false);
        Frames(1);
    }

    // ---------- finding things ----------
    /// <summary>The loaded scene's root objects, inactive ones too, then those kept across scene loads.</summary>
    static List<Transform> Roots() =>
        SceneManager.GetActiveScene().GetRootGameObjects().Concat(EngineHost.DontDestroyOnLoadRoots()).Select(g => g.transform).ToList();

    /// <summary>Active objects, newest window first: each root, then its children from last to first, depth first.</summary>
    static IEnumerable<Transform> NewestFirst()
    {
        List<Transform> roots = Roots();
        if (UIManager.Instance && roots.Remove(UIManager.Instance.transform))
        {
            roots.Insert(0, UIManager.Instance.transform);
        }
        foreach (Transform r in roots.Where(r => r.gameObject.activeSelf))
        {
            yield return r;
            for (int i = r.childCount - 1; i >= 0; i--)
            {
                foreach (Transform x in Walk(r.GetChild(i)))
                {
                    yield return x;
                }
            }
        }
    }

    static IEnumerable<Transform> Walk(Transform t)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            yield break;
        }
        yield return t;
        for (int i = 0; i < t.childCount; i++)
        {
            foreach (Transform x in Walk(t.GetChild(i)))
            {
                yield return x;
            }
        }
    }

    static T FindUI<T>(string name, Func<T, bool> ok) where T : Component
    {
        T found = NewestFirst().Where(x => x.name == name).Select(x => x.GetComponent<T>())
            .FirstOrDefault(c => c != null && (!(c is Behaviour bh) || bh.enabled) && (ok == null || ok(c)));
        if (found == null)
        {
            throw new Bad("no active " + typeof(T).Name + (ok != null ? " (interactable)" : "") + " named " + name);
        }
        return found;
    }

    /// <summary>An object by slash-separated names from a root; with create, missing ones are made.</summary>
    static GameObject Find(string path, bool create)
    {
        string[] parts = path.Split('/');
        Transform cur = Roots().FirstOrDefault(r => r.name == parts[0]);
        for (int i = 0; i < parts.Length; i++)
        {
            if (i > 0)
            {
                Transform parent = cur;
                cur = Enumerable.Range(0, parent.childCount).Select(parent.GetChild).FirstOrDefault(c => c.name == parts[i]);
                if (cur == null && create)
                {
                    cur = new GameObject(parts[i]).transform;
                    cur.SetParent(parent, false);
                }
            }
            else if (cur == null && create)
            {
                cur = new GameObject(parts[0]).transform;
            }
            if (cur == null)
            {
                throw new Bad("no object " + string.Join("/", parts.Take(i + 1)));
            }
        }
        return cur.gameObject;
    }

    static Type FindType(string name)
    {
        Type type = new[] { GameAsm, StubAsm }.SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.Name == name || x.FullName == name);
        return type ?? throw new Bad("no type " + name);
    }

    /// <summary>PATH and COMPONENT.MEMBER to the object to work on. PATH "-" takes the type's static Instance (or none, for statics).</summary>
    static object Target(string path, string spec, out Type type, out string member)
    {
        int dot = spec.IndexOf('.');
        if (dot <= 0)
        {
            throw new Bad("expected COMPONENT.MEMBER, not " + spec);
        }
        type = FindType(spec.Substring(0, dot));
        member = spec.Substring(dot + 1);
        if (path == "-")
        {
            for (Type x = type; x != null; x = x.BaseType)
            {
                foreach (string n in new[] { "Instance", "instance" })
                {
                    PropertyInfo p = x.GetProperty(n, BindingFlags.Public | BindingFlags.Static);
                    FieldInfo f = x.GetField(n, BindingFlags.Public | BindingFlags.Static);
                    if (p != null || f != null)
                    {
                        return p != null ? p.GetValue(null) : f.GetValue(null);
                    }
                }
            }
            return null;
        }
        GameObject go = Find(path, false);
        if (type == typeof(GameObject))
        {
            return go;
        }
        if (!typeof(Component).IsAssignableFrom(type))
        {
            throw new Bad(type.Name + " is not a component; use - as the path");
        }
        Component c = go.GetComponent(type);
        return c ? c : throw new Bad("no " + type.Name + " on " + path);
    }

    // ---------- set and call ----------
    /// <summary>set PATH COMP.MEMBER VALUE; MEMBER may go deeper, e.g. msgHandles[0].message.</summary>
    static void SetMember(string path, string spec, string value)
    {
        object target = Target(path, spec, out Type type, out string member);
        SetPath(target, type, member.Split('.'), 0, value);
    }

    /// <summary>Sets segs[i..] under owner, growing arrays and lists and making missing objects; returns owner.</summary>
    static object SetPath(object owner, Type type, string[] segs, int i, string value)
    {
        Match m = Regex.Match(segs[i], @"^(\w+)(?:\[(\d+)\])?$");
        string name = m.Groups[1].Value;
        FieldInfo f = null;
        PropertyInfo p = null;
        for (Type x = type; m.Success && x != null && f == null && p == null; x = x.BaseType)
        {
            f = x.GetField(name, Any);
            p = f == null ? x.GetProperty(name, Any) : null;
        }
        if (f == null && p == null)
        {
            throw new Bad("no " + segs[i] + " on " + type.Name);
        }
        if (owner == null && !(f != null ? f.IsStatic : (p.GetMethod ?? p.SetMethod).IsStatic))
        {
            throw new Bad(type.Name + " has no Instance; give a path");
        }
        Type mtype = f != null ? f.FieldType : p.PropertyType;
        object cur = f != null ? f.GetValue(owner) : p.CanRead ? p.GetValue(owner) : null;
        bool last = i == segs.Length - 1;
        object v;
        if (!m.Groups[2].Success)
        {
            v = last ? Value(cur, mtype, value) : SetPath(cur ?? New(mtype), mtype, segs, i + 1, value);
        }
        else
        {
            int index = int.Parse(m.Groups[2].Value);
            Type elem = mtype.IsArray ? mtype.GetElementType() : mtype.IsGenericType ? mtype.GetGenericArguments()[0] : throw new Bad(name + " is not a list");
            var list = (IList)cur;
            if (mtype.IsArray && (list == null || list.Count <= index))
            {
                Array grown = Array.CreateInstance(elem, index + 1);
                list?.CopyTo(grown, 0);
                list = grown;
            }
            list ??= (IList)Activator.CreateInstance(mtype);
            while (list.Count <= index)
            {
                list.Add(elem.IsValueType ? Activator.CreateInstance(elem) : null);
            }
            list[index] = last ? Value(list[index], elem, value) : SetPath(list[index] ?? New(elem), elem, segs, i + 1, value);
            v = list;
        }
        if (f != null)
        {
            f.SetValue(owner, v);
        }
        else if (p.CanWrite)
        {
            p.SetValue(owner, v);
        }
        else if (!ReferenceEquals(v, cur))
        {
            throw new Bad(name + " can't be set");
        }
        return owner;
    }

    static object New(Type type) =>
        typeof(Object).IsAssignableFrom(type) ? throw new Bad("no " + type.Name + " there") : Activator.CreateInstance(type, true);

    /// <summary>A parsed value; for an event, "TARGETPATH COMPONENT.METHOD [ARG]" adds a persistent listener, as the inspector wires.</summary>
    static object Value(object cur, Type type, string text)
    {
        if (!typeof(UnityEventBase).IsAssignableFrom(type))
        {
            return Parse(text, type);
        }
        List<string> t = Tokens(text);
        if (t.Count < 2)
        {
            throw new Bad("an event takes TARGETPATH COMPONENT.METHOD [ARG]");
        }
        var ev = (UnityEventBase)(cur ?? Activator.CreateInstance(type));
        if (!(Target(t[0], t[1], out _, out string method) is Object target))
        {
            throw new Bad("an event target must be a component or object");
        }
        if (t.Count > 2)
        {
            ev.AddPersistentListener(target, method, ParseLoose(Rest(t, 2)));
        }
        else
        {
            ev.AddPersistentListener(target, method);
        }
        return ev;
    }

    static void CallMethod(string path, string spec, string[] args)
    {
        object target = Target(path, spec, out Type type, out string name);
        var methods = new List<MethodInfo>();
        for (Type x = type; x != null && x != typeof(object); x = x.BaseType)
        {
            methods.AddRange(x.GetMethods(Any).Where(m => m.Name == name && !m.IsGenericMethodDefinition && (target != null || m.IsStatic)));
        }
        if (methods.Count == 0 && args.Length == 0)
        {
            for (Type x = type; x != null; x = x.BaseType)
            {
                FieldInfo f = x.GetField(name, Any);
                PropertyInfo p = f == null ? x.GetProperty(name, Any) : null;
                if (f != null || p != null && p.CanRead)
                {
                    Console.WriteLine(Fmt(f != null ? f.GetValue(f.IsStatic ? null : target) : p.GetValue(p.GetMethod.IsStatic ? null : target)));
                    return;
                }
            }
        }
        foreach (MethodInfo m in methods.OrderBy(m => m.GetParameters().Length))
        {
            ParameterInfo[] ps = m.GetParameters();
            if (args.Length > ps.Length || args.Length < ps.Count(q => !q.IsOptional))
            {
                continue;
            }
            object[] values;
            try
            {
                values = ps.Select((q, i) => i < args.Length ? Parse(args[i], q.ParameterType) : q.DefaultValue).ToArray();
            }
            catch (Bad)
            {
                continue;
            }
            object result = null;
            Guard(() => result = m.Invoke(m.IsStatic ? null : target, values));
            if (m.ReturnType != typeof(void))
            {
                Console.WriteLine(Fmt(result));
            }
            return;
        }
        throw new Bad("no " + type.Name + "." + name + " taking " + args.Length + " argument(s)"
            + (target == null && methods.Count == 0 && path == "-" ? " (or no Instance; give a path)" : ""));
    }

    static object ParseLoose(string s)
    {
        if (int.TryParse(s, NumberStyles.Integer, Inv, out int i))
        {
            return i;
        }
        if (float.TryParse(s, NumberStyles.Float, Inv, out float f))
        {
            return f;
        }
        if (bool.TryParse(s, out bool b))
        {
            return b;
        }
        return s;
    }

    /// <summary>A typed value from text: numbers, bool, string, enum, "x,y[,z[,w]]" vectors and colours,
    /// an object path for GameObject/Component references, a name for a placeholder asset, ";" between array items.</summary>
    static object Parse(string s, Type type)
    {
        s = s.Trim();
        try
        {
            if (type == typeof(string))
            {
                return s.Length >= 2 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : s;
            }
            if (type == typeof(object))
            {
                return ParseLoose(s);
            }
            if (type == typeof(bool))
            {
                return s == "on" || s != "off" && bool.Parse(s);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, s, true);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(s, type, Inv);
            }
            if (Nullable.GetUnderlyingType(type) is Type under)
            {
                return s == "null" ? null : Parse(s, under);
            }
            float[] v = type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Quaternion)
                ? s.Split(',').Select(n => float.Parse(n, Inv)).ToArray() : null;
            if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (type == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
            if (type == typeof(Color)) return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1);
            if (type == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (s == "null") return null;
                if (type == typeof(GameObject)) return Find(s, false);
                if (typeof(Component).IsAssignableFrom(type))
                {
                    Component c = Find(s, false).GetComponent(type);
                    return c ? c : throw new Bad("no " + type.Name + " on " + s);
                }
                if (type == typeof(Sprite)) return new Sprite(s);
                if (type == typeof(Texture)) return new Texture(s);
                if (type == typeof(Material)) return new Material(s);
                if (type == typeof(SpriteAtlas)) return new SpriteAtlas(s.Split(';').Select(n => new Sprite(n)).ToArray());
            }
            if (type.IsArray)
            {
                string[] items = s.Length == 0 ? new string[0] : s.Split(';');
                Array arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    arr.SetValue(Parse(items[i], type.GetElementType()), i);
                }
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (string item in s.Length == 0 ? new string[0] : s.Split(';'))
                {
                    list.Add(Parse(item, type.GetGenericArguments()[0]));
                }
                return list;
            }
        }
        catch (Exception e) when (!(e is Bad))
        {
            throw new Bad("can't read '" + s + "' as " + type.Name);
        }
        throw new Bad("can't set a " + type.Name + " from text");
    }

    // ---------- show ----------
    static void ShowTree(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        Console.WriteLine(new string(' ', depth * 2) + t.name + Screenish(t.gameObject));
        for (int i = 0; i < t.childCount; i++)
        {
            ShowTree(t.GetChild(i), depth + 1);
        }
    }

    /// <summary>What a screen would show of the object: texts, inputs, toggles, buttons, index switchers, balls.</summary>
    static string Screenish(GameObject go)
    {
        var parts = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text x: parts.Add("\"" + x.text + "\""); break;
                case InputField x: parts.Add("input \"" + x.text + "\""); break;
                case Toggle x: parts.Add(x.isOn ? "[on]" : "[off]"); break;
                case Button x: parts.Add(x.interactable ? "[button]" : "[button, disabled]"); break;
                case UIFrameIndex x: parts.Add("UIFrameIndex=" + x.index); break;
                case UIColorIndex x: parts.Add("UIColorIndex=" + x.index); break;
                case UISwitchChild x: parts.Add("UISwitchChild=" + x.index); break;
                case UIAtlasFrame x: parts.Add("UIAtlasFrame=\"" + x.frameName + "\""); break;
                case UIAmountBar x: parts.Add("UIAmountBar=" + x.curCount + "/" + x.maxCount); break;
                case BhvTextureIndex x: parts.Add("BhvTextureIndex=" + x.index); break;
                case Ball x: parts.Add("ball " + x.BallID + " at " + Fmt(x.transform.position)); break;
            }
        }
        return parts.Count > 0 ? "  " + string.Join(" ", parts) : "";
    }

    static void ShowObject(GameObject go)
    {
        var t = go.transform;
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path = p.name + "/" + path;
        }
        Console.WriteLine(path + (go.activeSelf ? "" : " (inactive)") + " tag=" + go.tag + " layer=" + go.layer);
        Console.WriteLine("  position " + Fmt(t.position) + " local " + Fmt(t.localPosition) + " rotation " + Fmt(t.eulerAngles)
            + " scale " + Fmt(t.localScale));
        foreach (Component c in go.GetComponents<Component>())
        {
            Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            foreach (var (name, value) in Members(c))
            {
                Console.WriteLine("    " + name + " = " + value);
            }
        }
    }

    /// <summary>The script's public and [SerializeField] fields; for a stand-in, its public fields and settable properties.</summary>
    static IEnumerable<(string, string)> Members(Component c)
    {
        for (Type x = c.GetType(); x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Transform); x = x.BaseType)
        {
            foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField)) && x.Assembly != StubAsm) && !f.IsDefined(typeof(NonSerializedAttribute)))
                {
                    yield return (f.Name, Fmt(f.GetValue(c)));
                }
            }
            if (x.Assembly != StubAsm)
            {
                continue;
            }
            foreach (PropertyInfo p in x.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !p.Name.StartsWith("material"))
                {
                    string v;
                    try
                    {
                        v = Fmt(p.GetValue(c));
                    }
                    catch (Exception)
                    {
                        v = "?";
                    }
                    yield return (p.Name, v);
                }
            }
        }
    }

    static string Fmt(object v)
    {
        switch (v)
        {
            case null: return "null";
            case Material m when m: return m.name + " (Material, texture " + Fmt(m.mainTexture) + ", offset " + Fmt(m.mainTextureOffset) + ")";
            case Object o: return o ? o.name + " (" + o.GetType().Name + ")" : "null";
            case string s: return "\"" + s + "\"";
            case float f: return ((double)f).ToString("0.###", Inv);
            case double d: return d.ToString("0.###", Inv);
            case Vector2 a: return "(" + Fmt(a.x) + ", " + Fmt(a.y) + ")";
            case Vector3 a: return "(" + Fmt(a.x) + ", " + Fmt(a.y) + ", " + Fmt(a.z) + ")";
            case Vector4 a: return "(" + Fmt(a.x) + ", " + Fmt(a.y) + ", " + Fmt(a.z) + ", " + Fmt(a.w) + ")";
            case Color a: return "RGBA(" + Fmt(a.r) + ", " + Fmt(a.g) + ", " + Fmt(a.b) + ", " + Fmt(a.a) + ")";
            case Quaternion q: return Fmt(q.eulerAngles);
            case UnityEventBase _: return v.GetType().Name;
            case Delegate d: return "delegate " + d.Method.Name;
            case IEnumerable e:
                var items = e.Cast<object>().ToList();
                return "[" + string.Join(", ", items.Take(10).Select(Fmt)) + (items.Count > 10 ? ", ... (" + items.Count + ")" : "") + "]";
            default:
                Type t = v.GetType();
                return t.Assembly == GameAsm && !t.IsEnum
                    ? "{" + string.Join(", ", t.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + ": " + Fmt(f.GetValue(v)))) + "}"
                    : Convert.ToString(v, Inv);
        }
    }

    // ---------- tokens ----------
    /// <summary>Words split on spaces; "double quotes" keep spaces in a word.</summary>
    static List<string> Tokens(string line)
    {
        var result = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i]))
            {
                i++;
                continue;
            }
            int start = i;
            if (line[i] == '"')
            {
                int end = line.IndexOf('"', i + 1);
                end = end < 0 ? line.Length : end;
                result.Add(line.Substring(i + 1, end - i - 1));
                i = end + 1;
                continue;
            }
            while (i < line.Length && !char.IsWhiteSpace(line[i]))
            {
                i++;
            }
            result.Add(line.Substring(start, i - start));
        }
        return result;
    }

    static string Arg(List<string> t, int i) => i < t.Count ? t[i] : throw new Bad(t[0] + ": missing argument " + i);

    static string Rest(List<string> t, int from) => from < t.Count ? string.Join(" ", t.Skip(from)) : throw new Bad(t[0] + ": missing value");

    static float Num(List<string> t, int i) =>
        float.TryParse(Arg(t, i), NumberStyles.Float, Inv, out float f) ? f : throw new Bad(t[0] + ": not a number: " + t[i]);
}
