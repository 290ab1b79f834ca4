// The host's part, which the engine and the scenes would play: builds each scene's objects and
// sets the scripts' fields as the editor would, loads init, runs the frames, takes one command a
// line from standard input and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// Each scene builder runs inside Engine.Frame when its load comes due. It opens with Begin, adds
/// controls through Label, Btn and Tgl, which fill the shared labels, buttons and wires lists, and
/// closes with Finish, which hands those lists to LocalizationUI and skins.
/// </summary>
public static class Host
{
  /// <summary>
  /// Lets Set read a script's private control fields as well as its public ones.
  /// </summary>
  const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
  /// <summary>
  /// Holds every clickable control with the script and public method it calls. Do looks a command
  /// up here by "TypeName.method", and Set calls the first entry for a control it changed. Begin
  /// clears the list, so only the newest scene's controls stay.
  /// </summary>
  static readonly List<(GameObject control, MonoBehaviour script, string method)> wires = new List<(GameObject, MonoBehaviour, string)>();
  /// <summary>
  /// Filled while one scene is built and read by that scene's Finish; Begin replaces both lists.
  /// </summary>
  static List<GameObject> labels, buttons;

  public static void Main(string[] args)
  {
    // With no argument, the data lives in a folder named data under the working directory.
    Start(args.Length > 0 ? args[0] : "data");
    Console.Write(Screen());
    // Stops at the end of standard input; the screen is printed once after start and again after
    // every command.
    for (string line; (line = Console.ReadLine()) != null;)
    {
      Do(line);
      Console.Write(Screen());
    }
  }

  /// <summary>Starts the program on a data folder, as a new start of the app.</summary>
  public static void Start(string folder)
  {
    // The path is set before anything reads PlayerPrefs, which reload their file whenever this
    // path changes.
    Directory.CreateDirectory(Application.persistentDataPath = folder);
    // Clears objects and pending work left by an earlier start in the same process, as the tests
    // make several starts in one run.
    Engine.Reset();
    Engine.Scenes["init"] = Init;
    Engine.Scenes["menu"] = Menu;
    Engine.Scenes["calendar"] = Calendar;
    Engine.Scenes["note"] = Note;
    Engine.Scenes["log"] = Log;
    Engine.Scenes["preference"] = Preference;
    // The Local instance outlives a start, so its language is read again from the new folder's
    // prefs.
    Local.getInstance().initLocal();
    // This only makes the load due; Frames then runs it and keeps framing while a scene asks for
    // another, which is how the tests see the menu right after start.
    SceneManager.LoadScene("init");
    Frames();
  }

  /// <summary>
  /// "Script.Method [arg]" clicks a shown control wired to that handler; "Script.field.member value"
  /// sets a control as its user would; "key Escape" presses a key for one frame.
  /// </summary>
  public static void Do(string line)
  {
    // Splits into at most two parts: the command, and the rest of the line as one argument that
    // may hold spaces.
    var words = line.Trim().Split(' ', 2);
    var path = words[0].Split('.');
    var arg = words.Length > 1 ? words[1] : null;
    // A key press lasts only the next frame, because Frame clears keys. Day blocks are copies that
    // calendar makes at run time and have no wire, so "calendar.ItemClick 10" clicks the shown
    // block whose day is 10, and an unknown day does nothing.
    if (path[0] == "key")
      Engine.Press(Enum.Parse<KeyCode>(arg));
    else if (path.Length == 3)
      Set(path, arg);
    else if (words[0] == "calendar.ItemClick")
      Engine.Live<itemcontrol>().Find(b => b.day.ToString() == arg)?.OnClick();
    else
    {
      // The first match wins. Menu's three minus buttons share one name, and the argument tells
      // the handler which row, as in "MainMenuScript.minus 1". Hidden or destroyed controls never
      // match.
      var wire = wires.Find(w => w.control && w.control.activeInHierarchy && w.script && w.script.GetType().Name + "." + w.method == words[0]);
      // With no match, Find gives the default tuple, whose control is null.
      if (wire.control == null)
        Console.WriteLine("No control on the screen for " + words[0]);
      else
        Call(wire.script, wire.method, arg);
    }
    // Runs even after an unknown command, so a due load or coroutine step still happens.
    Frames();
  }

  static void Frames()
  {
    // Always runs one frame, then more while a load is pending, so a chain of loads settles before
    // the screen is printed.
    do Engine.Frame(); while (Engine.Pending);
  }

  static void Set(string[] path, string value)
  {
    // Takes the first live script whose type name matches; path[1] names its field holding the
    // control, and path[2] names a public field on that control.
    var script = Engine.Live<MonoBehaviour>().Find(s => s.GetType().Name == path[0]);
    var control = script.GetType().GetField(path[1], Fields).GetValue(script);
    var field = control.GetType().GetField(path[2]);
    // Convert.ChangeType turns the text into the field's type, so "false" sets Toggle.isOn and
    // "first" sets Text.text.
    field.SetValue(control, Convert.ChangeType(value, field.FieldType));
    // A changed UI control fires its handler as it would for its user. A control that is not a
    // component, such as a keyboard, matches no wire. For NoteField, the first of its two wires,
    // Valuechange, is the one called.
    var wire = wires.Find(w => control is Component c && w.control == c.gameObject);
    if (wire.control != null)
      Call(wire.script, wire.method, null);
  }

  static void Call(MonoBehaviour script, string method, string arg)
  {
    // An argument that parses as an int is passed as an int, and any other as a string: "plus 0"
    // passes 0, "lngTg ru" passes "ru". GetMethod without flags finds only public methods. An
    // exception from the handler prints as "Type: message", and the run goes on.
    try { script.GetType().GetMethod(method).Invoke(script, arg == null ? null : new object[] { int.TryParse(arg, out var n) ? n : arg }); }
    catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
  }

  /// <summary>The active objects as an indented tree, with texts, toggles, sprites and places.</summary>
  public static string Screen()
  {
    var screen = new StringBuilder("---- screen\n");
    Engine.Roots.ForEach(g => Print(g, "", screen));
    return screen.ToString();
  }

  static void Print(GameObject g, string indent, StringBuilder screen)
  {
    // An inactive object hides its whole subtree, as activeInHierarchy would.
    if (!g.activeSelf)
      return;
    screen.Append(indent + g.name);
    var text = g.GetComponent<Text>();
    // The color is printed only when its alpha is above zero, so a text whose color was never set
    // shows none.
    if (text)
      screen.Append(" \"" + text.text + "\"" + (text.color.a > 0 ? $" color {text.color.r},{text.color.g},{text.color.b}" : ""));
    var toggle = g.GetComponent<Toggle>();
    if (toggle)
      screen.Append(toggle.isOn ? " [x]" : " [ ]");
    // An Image's sprite is taken before a SpriteRenderer's.
    var sprite = g.GetComponent<Image>()?.sprite ?? g.GetComponent<SpriteRenderer>()?.sprite;
    if (sprite)
      screen.Append(" [" + sprite.name + "]");
    var p = g.transform.position;
    var q = g.transform.parent ? g.transform.parent.position : default;
    // Prints a position only where x or y differs from the parent's, or from the origin for a
    // root: a block at -3,0 under a parent at 0,0 prints " at -3,0". z is never compared.
    if (p.x != q.x || p.y != q.y)
      screen.Append($" at {p.x},{p.y}");
    screen.AppendLine();
    foreach (Transform child in g.transform)
      Print(child.gameObject, indent + "  ", screen);
  }

  static GameObject Go(string name, GameObject parent = null, bool active = true)
  {
    var g = new GameObject(name);
    g.SetActive(active);
    if (parent)
      g.transform.SetParent(parent.transform, true);
    return g;
  }

  static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new() => Go(name, parent, active).AddComponent<T>();

  /// <summary>A text that LocalizationUI fills; its name is the key.</summary>
  static Text Label(GameObject parent, string key, bool active = true)
  {
    var text = Add<Text>(key, parent, active);
    // The object's name doubles as the key LocalizationUI looks up.
    labels.Add(text.gameObject);
    return text;
  }

  /// <summary>A button with a label (a fixed symbol, or localised when none is given) and an image that skins sets.</summary>
  static Button Btn(GameObject parent, string key, MonoBehaviour script, string method, string symbol = null)
  {
    // A fixed symbol such as "-" stays out of labels, so localisation leaves it as it is.
    var text = symbol == null ? Label(parent, key) : Add<Text>(key, parent);
    text.text = symbol ?? "";
    // The wire, Image and Button all sit on the text's own object, so one object serves lookup,
    // skinning and printing.
    wires.Add((text.gameObject, script, method));
    buttons.Add(text.gameObject.AddComponent<Image>().gameObject);
    return text.gameObject.AddComponent<Button>();
  }

  /// <summary>
  /// The toggle shares the button's object and wire, so setting isOn through Set calls the same
  /// handler.
  /// </summary>
  static Toggle Tgl(GameObject parent, string key, MonoBehaviour script, string method) =>
    Btn(parent, key, script, method).gameObject.AddComponent<Toggle>();

  static GameObject Begin(string name)
  {
    // Must run before a scene's first control; otherwise its controls would join the previous
    // scene's lists.
    labels = new List<GameObject>();
    buttons = new List<GameObject>();
    wires.Clear();
    return Go(name);
  }

  /// <summary>The back button, the background, LocalizationUI over the scene's labels, and skins over the background and buttons.</summary>
  static void Finish(GameObject root, bool back = true)
  {
    // Added before the lists are handed on, so the back button is localised and skinned like the
    // rest. It needs BgScript.i, which comes from the Bg object built in init.
    if (back)
      Btn(root, "menu", BgScript.i, "menuButton");
    var background = Add<SpriteRenderer>("background", root);
    Go("localization", root).AddComponent<LocalizationUI>().goArray = labels.ToArray();
    var style = Go("skins", root).AddComponent<skins>();
    // Gives skins no texts to recolour.
    style.mastext = new Text[0];
    // Five sprites per role, one for each style number; the tests show that style 3 gives
    // background3 and button3.
    style.BGObjects = new[] { new skins.Sprite_ { obj = background.gameObject, sprite = Sprites("background"), render = skins.ESwapType.SPRITE } };
    style.MultiObject = new[] { new skins.Sprite_2 { obj = buttons.ToArray(), sprite = Sprites("button"), render = skins.ESwapType.IMAGE } };
  }

  /// <summary>Blank placeholders, one a style.</summary>
  static Sprite[] Sprites(string name) => Enumerable.Range(0, 5).Select(i => new Sprite { name = name + i }).ToArray();

  static void Init()
  {
    // Bg is built only in init. Only DontDestroyOnLoad keeps a root across loads, and nothing here
    // calls it, so keeping Bg is left to its scripts.
    var bg = Go("Bg");
    bg.AddComponent<BgScript>();
    bg.AddComponent<Notes>();
    Go("Init").AddComponent<init>();
  }

  static void Menu()
  {
    var root = Begin("Menu");
    var menu = root.AddComponent<MainMenuScript>();
    // Both logos start hidden and carry a sprite named after themselves, so the screen shows which
    // one the script turned on.
    menu.LogoText = new[] { Go("logo_ru", root, false), Go("logo_en", root, false) };
    foreach (var logo in menu.LogoText)
      logo.AddComponent<Image>().sprite = new Sprite { name = logo.name };
    // Both start hidden; the tests expect exactly one of them to be shown.
    menu.periodtext = new[] { Label(root, "inperiod", false), Label(root, "nextperiod", false) };
    Btn(root, "setstart", menu, "openDayPiker");
    var picker = menu.startDayPiker = Go("DayPicker", root, false);
    menu.DMY = new Text[3];
    // Builds three rows of minus, value and plus, whose texts are named D, M and Y; the row index
    // reaches the shared handlers as the argument.
    for (int i = 0; i < 3; i++)
    {
      Btn(picker, "minus", menu, "minus", "-");
      menu.DMY[i] = Add<Text>("DMY"[i].ToString(), picker);
      Btn(picker, "plus", menu, "plus", "+");
    }
    Btn(picker, "save", menu, "saveButton");
    Btn(picker, "close", menu, "closeDayPiker");
    Btn(root, "calendar", BgScript.i, "calendarButton");
    Btn(root, "notes", BgScript.i, "noteButton");
    Btn(root, "log", BgScript.i, "logButton");
    Btn(root, "preference", BgScript.i, "prefButton");
    Btn(root, "facebook", menu, "facebook");
    Btn(root, "moregames", menu, "MoreGames");
    Finish(root, false);
  }

  static void Calendar()
  {
    var root = Begin("Calendar");
    var cal = root.AddComponent<calendar>();
    Btn(root, "back", cal, "buttonback", "<");
    cal.mounth = Add<Text>("mounth", root);
    Btn(root, "next", cal, "buttonnext", ">");
    Label(root, "weekdays");
    var grid = Add<SpriteRenderer>("setka", root);
    // The grid sprite is 7 by 6; the tests expect day blocks at x from -3 on Sunday to 3 on
    // Saturday.
    grid.sprite = new Sprite { name = "grid", bounds = new Bounds { size = new Vector3(7, 6, 0) } };
    cal.setka = grid.gameObject;
    cal.parrent = Go("days", root);
    // An inactive root, so the templates under it are never printed, found by Live or updated; the
    // tests find only their copies live.
    var prefabs = Go("prefabs", null, false);
    cal.block = Go("block", prefabs);
    var item = cal.block.AddComponent<itemcontrol>();
    item.text = cal.block.AddComponent<Text>();
    // Instantiate remaps only fields that point inside the copied object, so a copy's text points
    // at its own Text while scrpt still points at this calendar.
    item.scrpt = cal;
    // The same names serve as the mark templates and as the legend's labels.
    var marks = new[] { "note", "period", "ovulation", "flagged", "today" };
    cal.typeofday = marks.Select(n => Go(n, prefabs)).ToArray();
    // The tests expect add to stay hidden until a day is clicked.
    cal.buttonItemSelect = new[] { Btn(root, "add", cal, "AddDayX"), Btn(root, "remove", cal, "DeleteDayX") };
    cal.buttonOpenNote = Btn(root, "opennote", cal, "NoteOpen");
    cal.temptext = Add<Text>("temptext", root);
    var legend = root.AddComponent<legendScript>();
    Btn(root, "legend", legend, "Show");
    legend.Legend = Go("Legend", root, false);
    foreach (var n in marks)
      Label(legend.Legend, n);
    Btn(legend.Legend, "hide", legend, "Hide");
    Finish(root);
  }

  static void Note()
  {
    var root = Begin("Note");
    var note = root.AddComponent<AddNoteScript>();
    Label(root, "notes");
    note.CurrentDate = Add<Text>("CurrentDate", root);
    note.NoteField = Add<Text>("NoteField", root);
    // Setting NoteField.text through Set calls Valuechange, the first wire found;
    // "AddNoteScript.endchange" reaches the second wire by name.
    wires.Add((note.NoteField.gameObject, note, "Valuechange"));
    wires.Add((note.NoteField.gameObject, note, "endchange"));
    note.temp = Add<Text>("temp", root);
    Btn(root, "keyboard", note, "summonKeyboard");
    Btn(root, "save", note, "SaveButton");
    note.parent = Go("list", root);
    note.sb = Add<Scrollbar>("scrollbar", root);
    // The row template sits under its own inactive root, and its date child is kept as note.date.
    note.nt = Add<Text>("row", Go("prefabs", null, false));
    note.date = Add<Text>("date", note.nt.gameObject);
    Finish(root);
  }

  static void Log()
  {
    var root = Begin("Log");
    var log = root.AddComponent<LogScript>();
    Label(root, "log");
    log.parent = Go("list", root);
    log.sb = Add<Scrollbar>("scrollbar", root);
    log.nt = Add<Text>("row", Go("prefabs", null, false));
    Finish(root);
  }

  static void Preference()
  {
    var root = Begin("Preference");
    var pref = root.AddComponent<PreferenceScript>();
    var keys = new[] { "periodlen", "cyclelen", "reminder" };
    pref.counterstext = new Text[3];
    for (int i = 0; i < 3; i++)
    {
      Label(root, keys[i]);
      Btn(root, "minus", pref, "minus", "-");
      pref.counterstext[i] = Add<Text>("counter" + i, root);
      Btn(root, "plus", pref, "plus", "+");
    }
    pref.ovultogle = Tgl(root, "ovulation", pref, "OvulPrefChange");
    // Both toggles call lngTg. "PreferenceScript.lngTg ru" reaches the first one, English, and the
    // argument names the language.
    pref.langTouggle = new[] { Tgl(root, "english", pref, "lngTg"), Tgl(root, "russian", pref, "lngTg") };
    Label(root, "style");
    // Each style button shows its number and sends that number as the argument.
    for (int i = 0; i < 5; i++)
      Btn(root, "style" + i, pref, "styleButton", i.ToString());
    Finish(root);
  }
}
