// Stand-in for the Unity engine, which cannot run here: a plain replacement with only the members
// that src/ uses, plus Engine, the host's own entry (scene builders, loads and frames). It draws
// nothing; a host reads the objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
  public class Object
  {
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    /// <summary>Copies the object with its children and components; fields that point inside it point at the copy.</summary>
    public static T Instantiate<T>(T original) where T : Object
    {
      var map = new Dictionary<Object, Object>();
      var copy = Copy(original as GameObject ?? ((Component) (Object) original).gameObject, map);
      copy.name += "(Clone)";
      foreach (var c in map.Values.OfType<Component>())
        for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
          foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (f.GetValue(c) is Object o && map.TryGetValue(o, out var m))
              f.SetValue(c, m);
      Engine.Wake(copy);
      return (T) map[original];
    }

    static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
    {
      var n = new GameObject(g.name) { activeSelf = g.activeSelf };
      map[g] = n;
      map[g.transform] = n.transform;
      n.transform.position = g.transform.position;
      foreach (var c in g.components.Skip(1))
      {
        var k = (Component) c.MemberwiseClone();
        if (k is MonoBehaviour s)
          s.awoken = s.started = false;
        n.components.Add(k);
        map[c] = k;
      }
      foreach (Transform child in g.transform)
        Copy(child.gameObject, map).transform.SetParent(n.transform, true);
      return n;
    }

    /// <summary>
    /// Destroys only a GameObject, and at once. A component passed here stays, whereas Unity
    /// removes it, and Unity waits until the end of the frame.
    /// </summary>
    public static void Destroy(Object o)
    {
      if (!(o is GameObject g) || !g)
        return;
      g.transform.SetParent(null, true);
      Engine.roots.Remove(g);
      Kill(g);
    }

    static void Kill(GameObject g)
    {
      g.destroyed = true;
      g.components.ForEach(c => c.destroyed = true);
      foreach (Transform child in g.transform)
        Kill(child.gameObject);
    }

    /// <summary>
    /// Casts to GameObject, so a component throws here, whereas Unity keeps that component's whole
    /// object.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject) target).persistent = true;
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal bool persistent;

    public GameObject(string name = "GameObject")
    {
      this.name = name;
      AddComponent<Transform>();
      Engine.roots.Add(this);
    }

    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public Transform transform => (Transform) components[0];
    public GameObject gameObject => this;
    /// <summary>
    /// Only sets the flag. Unity runs Awake at once when an object first becomes active; here Awake
    /// waits for the next frame.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
      var c = new T { gameObject = this };
      components.Add(c);
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Searches inactive objects too, unlike Unity, which by default searches only active ones.
    /// </summary>
    public T GetComponentInChildren<T>() =>
      components.OfType<T>().Concat(transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).Where(c => c != null)).FirstOrDefault();
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
  }

  public class Transform : Component, IEnumerable
  {
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 position;
    public Transform parent { get; private set; }

    /// <summary>
    /// worldPositionStays is ignored and position is left as it is, which matches Unity only when
    /// the flag is true.
    /// </summary>
    public void SetParent(Transform p, bool worldPositionStays)
    {
      if (parent) parent.children.Remove(this); else Engine.roots.Remove(gameObject);
      parent = p;
      if (p) p.children.Add(this); else Engine.roots.Add(gameObject);
    }

    public void SetAsFirstSibling()
    {
      parent.children.Remove(this);
      parent.children.Insert(0, this);
    }

    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
  }

  public class MonoBehaviour : Component
  {
    internal bool awoken, started;

    /// <summary>Runs the script's own message method, if it has one; an exception is printed, as the engine logs it.</summary>
    internal void Call(string message)
    {
      try { GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null); }
      catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
    }

    /// <summary>
    /// After the first step, the routine advances once a frame whatever it yields, whereas Unity
    /// waits on instructions such as WaitForSeconds. It also keeps running on a deactivated object,
    /// where Unity stops it.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
      if (routine.MoveNext())
        Engine.coroutines.Add((this, routine));
    }
  }

  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
  }

  public struct Color
  {
    public float r, g, b, a;
  }

  public struct Color32
  {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) => new Color { r = c.r / 255f, g = c.g / 255f, b = c.b / 255f, a = c.a / 255f };
  }

  public struct Bounds
  {
    public Vector3 size;
  }

  public class Sprite : Object
  {
    public Bounds bounds;
  }

  public class SpriteRenderer : Component
  {
    public Sprite sprite;
  }

  /// <summary>Values live in PlayerPrefs.txt in persistentDataPath, written at each change.</summary>
  public static class PlayerPrefs
  {
    static Dictionary<string, string> prefs;
    static string file;

    static Dictionary<string, string> Prefs()
    {
      var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
      if (path != file)
      {
        file = path;
        prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
      }
      return prefs;
    }

    static void Set(string key, object value)
    {
      Prefs()[key] = value.ToString();
      File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static int GetInt(string key, int defaultValue) => Prefs().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
    public static void SetInt(string key, int value) => Set(key, value);
    public static string GetString(string key, string defaultValue) => Prefs().TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetString(string key, string value) => Set(key, value);
  }

  public static class Application
  {
    public static string persistentDataPath = "data";
    public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
  }

  public enum KeyCode { Escape }

  public static class Input
  {
    public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
  }

  /// <summary>The host sets text and active, as the device's keyboard would.</summary>
  public class TouchScreenKeyboard
  {
    public static bool hideInput;
    public string text;
    public bool active;
    public static TouchScreenKeyboard Open(string text) => new TouchScreenKeyboard { text = text, active = true };
  }
}

namespace UnityEngine.UI
{
  public class Text : Component
  {
    public string text = "";
    public Color color;
  }

  public class Button : Component { }

  public class Toggle : Component
  {
    public bool isOn;
  }

  public class Scrollbar : Component
  {
    public float value;
  }

  public class Image : Component
  {
    public Sprite sprite;
  }
}

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    /// <summary>The load happens at the next frame.</summary>
    public static void LoadScene(string sceneName) => Engine.pending = sceneName;
  }
}

namespace UnityStandIn
{
  using UnityEngine;

  /// <summary>The host's entry: scene builders by name, and the frames.</summary>
  public static class Engine
  {
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
    internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    internal static string pending;

    public static bool Pending => pending != null;
    public static List<GameObject> Roots => roots.ToList();
    public static void Press(KeyCode key) => keys.Add(key);

    /// <summary>Destroys every object and drops what is pending, as a new start of the program.</summary>
    public static void Reset()
    {
      Roots.ForEach(Object.Destroy);
      pending = null;
      coroutines.Clear();
      keys.Clear();
    }

    static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(t => Tree(t.gameObject)));

    /// <summary>The components of type T on active objects.</summary>
    public static List<T> Live<T>() => Roots.SelectMany(Tree).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

    static void Awake(MonoBehaviour s)
    {
      if (s.awoken)
        return;
      s.awoken = true;
      s.Call("Awake");
    }

    internal static void Wake(GameObject g) =>
      Tree(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList().ForEach(Awake);

    /// <summary>A pending load, Start for scripts not yet started, Update, one step of each coroutine.</summary>
    public static void Frame()
    {
      if (pending != null)
      {
        var scene = pending;
        pending = null;
        Roots.Where(g => !g.persistent).ToList().ForEach(Object.Destroy);
        Scenes[scene]();
        Roots.ForEach(Wake);
        Live<MonoBehaviour>().ForEach(s => s.Call("OnLevelWasLoaded"));
      }
      var scripts = Live<MonoBehaviour>();
      foreach (var s in scripts)
        if (s && !s.started)
        {
          s.started = true;
          Awake(s);
          s.Call("Start");
        }
      foreach (var s in scripts)
        if (s && s.gameObject.activeInHierarchy)
          s.Call("Update");
      foreach (var c in coroutines.ToList())
        if (!c.owner || !c.routine.MoveNext())
          coroutines.Remove(c);
      keys.Clear();
    }
  }
}
