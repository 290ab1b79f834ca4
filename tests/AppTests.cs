/*
 * Drives the whole app as a user would. Each test writes prefs or data files into a folder of its
 * own, starts the host there, sends command lines through Host.Do and checks Engine.Live,
 * Host.Screen, PlayerPrefs, the XML files and the captured console. Host, Engine, PlayerPrefs and
 * Application.persistentDataPath are static and shared, so the tests run one at a time. Prefs a
 * test needs must be written after the constructor has pointed the path at its folder and before
 * Start, because the scripts read them while starting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Yamatan;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job through the host's scenes and the stand-in's frames, each test on a fresh data folder.</summary>
public class AppTests
{
  /// <summary>
  /// Replaces standard output, so the ad and link lines printed while the app runs can be searched.
  /// </summary>
  readonly StringWriter output = new StringWriter();
  /// <summary>
  /// xUnit builds a new instance for each test, so every test gets an empty folder of its own.
  /// </summary>
  readonly string dir = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
  static readonly DateTime today = DateTime.Today;

  /// <summary>
  /// Setting the path first makes PlayerPrefs open this folder's file, so prefs set before Start
  /// belong to this test.
  /// </summary>
  public AppTests()
  {
    Console.SetOut(output);
    Directory.CreateDirectory(Application.persistentDataPath = dir);
  }

  /// <summary>
  /// Stores the cycle start as the D, M and Y prefs before the scripts read them.
  /// </summary>
  static void Start(DateTime? cycleStart = null)
  {
    if (cycleStart is DateTime d)
    {
      PlayerPrefs.SetInt("D", d.Day);
      PlayerPrefs.SetInt("M", d.Month);
      PlayerPrefs.SetInt("Y", d.Year);
    }
    Host.Start(Application.persistentDataPath);
  }

  static void Do(params string[] commands) => Array.ForEach(commands, Host.Do);
  /// <summary>
  /// A scene root prints as its bare name, with no text, sprite or offset, so "\nMenu\n" matches
  /// only while that scene is shown.
  /// </summary>
  static bool On(string scene) => Host.Screen().Contains("\n" + scene + "\n");
  /// <summary>The text of a shown object, null when it is not shown.</summary>
  static string Shown(string name) => Engine.Live<Text>().Find(t => t.gameObject.name == name)?.text;
  /// <summary>
  /// Gives null when no block for that day is shown.
  /// </summary>
  static itemcontrol Day(int day) => Engine.Live<itemcontrol>().Find(b => b.day == day);
  /// <summary>
  /// Lists the names of the marks copied onto the block, with the "(Clone)" suffix that Instantiate
  /// adds removed.
  /// </summary>
  static string Marks(int day) => string.Join(",", Day(day).transform.Cast<Transform>().Select(t => t.gameObject.name.Replace("(Clone)", "")));
  /// <summary>
  /// Gives the texts of the shown list's rows, top row first.
  /// </summary>
  static List<string> Rows() => Engine.Live<Transform>().Find(t => t.gameObject.name == "list").Cast<Transform>().Select(t => t.GetComponent<Text>().text).ToList();
  /// <summary>
  /// Gives day, month and year without padding, as temptext shows them.
  /// </summary>
  static string Date(DateTime d) => d.Day + "/" + d.Month + "/" + d.Year;
  static string Month(DateTime d) => d.ToString("MMMM yyyy", CultureInfo.GetCultureInfo("en-us"));
  /// <summary>
  /// The quoted slashes stay slashes whatever the culture's date separator is.
  /// </summary>
  static string Row(DateTime d) => d.ToString("dd'/'MM'/'yyyy");

  [Fact]
  public void StartOpensTheMenuInTheSavedLanguageAndStyleAndKeepsBgScriptAndNotes()
  {
    PlayerPrefs.SetString("Language", "ru");
    // Style 3 picks the fourth sprite of each set, background3 and button3.
    PlayerPrefs.SetInt("Style", 3);
    Start();
    Assert.True(On("Menu"));
    Assert.Equal("Календарь", Shown("calendar"));
    Assert.Contains("logo_ru [logo_ru]", Host.Screen());
    Assert.Contains("background [background3]", Host.Screen());
    Assert.Contains("calendar \"Календарь\" [button3]", Host.Screen());
    var bg = BgScript.i;
    var notes = Notes.i;
    Do("BgScript.calendarButton");
    Assert.True(On("Calendar") && bg && notes);
    // The instances made in init outlive the load of the calendar.
    Assert.Same(bg, BgScript.i);
    Assert.Same(notes, Notes.i);
  }

  /// <summary>
  /// With the default 28-day cycle, a start 10 days ago leaves 28 - 10 = 18 days to go, and a start
  /// 30 days ago falls on day 2 of the second cycle, inside the period.
  /// </summary>
  [Theory]
  [InlineData(10, "nextperiod", "Days to the next period: 18")]
  [InlineData(30, "inperiod", "Period today")]
  public void MenuSaysInPeriodOrTheDaysToTheNext(int daysAgo, string label, string text)
  {
    Start(today.AddDays(-daysAgo));
    Assert.Equal(text, Shown(label));
    // Checks that exactly one of the two period labels is shown.
    Assert.Single(Engine.Live<Text>(), t => t.gameObject.name.EndsWith("period"));
  }

  [Fact]
  public void DayPickerStepsNeverPastTodayAndSavesTheStart()
  {
    Start();
    // Saving before the picker is opened leaves the app on the menu.
    Do("MainMenuScript.saveButton");
    Assert.True(On("Menu"));
    // Day plus cannot pass today, year minus then plus cancel, and the two remaining minus steps
    // leave one month and one day back.
    Do("MainMenuScript.openDayPiker", "MainMenuScript.plus 0", "MainMenuScript.minus 1", "MainMenuScript.minus 2", "MainMenuScript.plus 2", "MainMenuScript.minus 0");
    var chosen = today.AddMonths(-1).AddDays(-1);
    // The picker shows the day, month and year as two digits each.
    Assert.Equal(chosen.Day.ToString("D2") + chosen.Month.ToString("D2") + chosen.Year.ToString().Substring(2), Shown("D") + Shown("M") + Shown("Y"));
    Do("MainMenuScript.saveButton");
    Assert.True(On("Preference"));
    Assert.Equal(chosen, new DateTime(PlayerPrefs.GetInt("Y", 0), PlayerPrefs.GetInt("M", 0), PlayerPrefs.GetInt("D", 0)));
  }

  [Fact]
  public void CalendarShowsTheMonthInWeekdayColumnsWithItsMarks()
  {
    var first = new DateTime(today.Year, today.Month, 1);
    Start(first);
    Do("BgScript.calendarButton");
    Assert.Equal(Month(first), Shown("mounth"));
    // The calendar shows one block for each day of the month.
    Assert.Equal(DateTime.DaysInMonth(first.Year, first.Month), Engine.Live<itemcontrol>().Count);
    foreach (var block in Engine.Live<itemcontrol>())
    {
      var weekday = (int) first.AddDays(block.day - 1).DayOfWeek;
      // Sunday sits in column -3 and Saturday in column 3, and only Sunday numbers are red.
      Assert.Equal(-3 + weekday, block.transform.position.x);
      Assert.Equal(weekday == 0 ? 1 : 0, block.text.color.r);
    }
    // With the start on the 1st, the tests expect the period mark on day 4 but not on day 5.
    Assert.StartsWith("period", Marks(4));
    Assert.DoesNotContain("period", Marks(5));
    Assert.StartsWith("ovulation", Marks(14));
    Assert.Contains("today", Marks(today.Day));
    Do("calendar.buttonnext");
    Assert.Equal(Month(first.AddMonths(1)), Shown("mounth"));
  }

  [Fact]
  public void FlaggingSavesDaysXmlAndRecomputesTheCycleStart()
  {
    Start();
    Do("BgScript.calendarButton", "calendar.buttonback");
    var month = today.AddMonths(-1);
    // Nothing is selected yet, so add is hidden.
    Assert.Null(Shown("add"));
    // From day 10, three adds flag days 10, 11 and 12 in turn, while temptext keeps the clicked
    // day.
    Do("calendar.ItemClick 10", "calendar.AddDayX", "calendar.AddDayX", "calendar.AddDayX");
    Assert.Equal(Date(new DateTime(month.Year, month.Month, 10)), Shown("temptext"));
    Assert.Equal(new[] { 10, 11, 12 }, Yxml.LoadXml<List<DateTime>>(dir + "/Days.xml").Select(d => d.Day));
    Assert.Contains("flagged", Marks(11));
    Assert.Contains("today", Marks(13));
    Do("calendar.ItemClick 11");
    // A flagged day offers no add.
    Assert.Null(Shown("add"));
    Do("calendar.DeleteDayX");
    Assert.Equal(Date(new DateTime(month.Year, month.Month, 12)), Shown("temptext"));
    // Removing day 11 splits the run, and the start pref moves to 12.
    Assert.Equal(12, PlayerPrefs.GetInt("D", 0));
    Assert.Equal(new[] { 10, 12 }, Yxml.LoadXml<List<DateTime>>(dir + "/Days.xml").Select(d => d.Day));
  }

  [Fact]
  public void FlagRulesLongRunMonthEndAndFutureDays()
  {
    // With ovulation turned off in the prefs, no block gets an ovulation mark.
    PlayerPrefs.SetInt("ovul", 0);
    Start();
    Do("BgScript.calendarButton", "calendar.buttonback", "calendar.ItemClick 10");
    for (int i = 0; i < 6; i++)
      Do("calendar.AddDayX");
    var month = today.AddMonths(-1);
    Assert.Equal(Date(new DateTime(month.Year, month.Month, 12)), Shown("temptext"));
    Do("calendar.ItemClick " + DateTime.DaysInMonth(month.Year, month.Month), "calendar.AddDayX");
    // Flagging the month's last day moves the calendar on to the current month.
    Assert.Equal(Month(today), Shown("mounth"));
    Assert.Contains("today", Marks(1));
    Assert.DoesNotContain(Engine.Live<itemcontrol>(), b => Marks(b.day).Contains("ovulation"));
    Do("calendar.buttonnext", "calendar.ItemClick 1");
    // A future day offers neither add nor remove.
    Assert.Null(Shown("add") ?? Shown("remove"));
  }

  [Fact]
  public void NotesAreTypedSavedNewestFirstAndReadBackAtTheNextStart()
  {
    Start();
    Do("BgScript.calendarButton", "calendar.ItemClick 5", "calendar.NoteOpen");
    var date = Row(new DateTime(today.Year, today.Month, 5));
    Assert.Equal(date, Shown("CurrentDate"));
    // The text "first" is set while the keyboard is open and then the keyboard is closed; text set
    // after closing must not reach the note, and the first save, with an empty field, adds no row.
    Do("AddNoteScript.SaveButton", "AddNoteScript.summonKeyboard", "AddNoteScript.keyboard.text first", "AddNoteScript.keyboard.active false");
    Do("AddNoteScript.keyboard.text ignored", "AddNoteScript.SaveButton", "AddNoteScript.NoteField.text second", "AddNoteScript.SaveButton");
    Assert.Equal(new[] { "second", "first" }, Rows());
    Do("AddNoteScript.NoteField.text third", "AddNoteScript.endchange");
    // "third" stays in the field but is never saved.
    Assert.Equal("third", Shown("NoteField"));
    Host.Start(dir);
    // A restart on the same folder reads back only the two saved notes.
    Assert.Equal(2, Notes.i.notes.Count);
    Do("BgScript.noteButton");
    Assert.Equal(new[] { "second", "first" }, Rows());
    Assert.Equal(date, Engine.Live<Text>().Find(t => t.gameObject.name == "date").text);
    // Escape returns to the menu before the calendar is opened.
    Do("key Escape", "BgScript.calendarButton");
    Assert.Contains("note", Marks(5));
  }

  [Fact]
  public void LogListsOnePeriodPerCycleUntilToday()
  {
    var start = today.AddDays(-60);
    Start(start);
    Do("BgScript.logButton");
    // Going back 60 days with 28-day cycles gives starts 0, 28 and 56 days later, since 84 lies
    // past today; each row runs four days, from start to start + 3.
    Assert.Equal(new[] { 0, 28, 56 }.Select(n => Row(start.AddDays(n)) + " - " + Row(start.AddDays(n + 3))), Rows());
  }

  [Fact]
  public void PreferencesSaveCountersOvulationLanguageAndStyle()
  {
    Start();
    Do("BgScript.prefButton", "PreferenceScript.plus 0", "PreferenceScript.minus 2", "PreferenceScript.minus 2", "PreferenceScript.minus 2", "PreferenceScript.minus 2");
    // counter0 goes from 4 to 5, and counter2 goes down from 3 and stops at 0 after four presses.
    Assert.Equal("5 28 0", Shown("counter0") + " " + Shown("counter1") + " " + Shown("counter2"));
    Assert.Equal(5, PlayerPrefs.GetInt("counter0", 4));
    Assert.Equal(0, PlayerPrefs.GetInt("counter2", 3));
    for (int i = 0; i < 28; i++)
      Do("PreferenceScript.minus 1");
    // 28 presses from 28 stop at 1.
    Assert.Equal(1, PlayerPrefs.GetInt("counter1", 28));
    Do("PreferenceScript.ovultogle.isOn false");
    Assert.Equal(0, PlayerPrefs.GetInt("ovul", 1));
    // Afterwards the preferences show in Russian with style 1.
    Do("PreferenceScript.lngTg ru", "PreferenceScript.styleButton 1");
    Assert.True(On("Preference"));
    Assert.Equal("Длительность цикла", Shown("cyclelen"));
    Assert.Contains("russian \"Русский\" [x] [button1]", Host.Screen());
    Assert.Contains("background [background1]", Host.Screen());
    Do("BgScript.menuButton");
    Assert.NotNull(Shown("inperiod"));
  }

  [Fact]
  public void NavigationLoadsEachSceneAndEveryFifthShowsAnAdInTurn()
  {
    Start();
    var steps = new[] { ("BgScript.calendarButton", "Calendar"), ("BgScript.menuButton", "Menu"), ("BgScript.noteButton", "Note"), ("key Escape", "Menu"), ("BgScript.prefButton", "Preference"),
      ("BgScript.menuButton", "Menu"), ("BgScript.logButton", "Log"), ("key Escape", "Menu"), ("BgScript.calendarButton", "Calendar"), ("key Escape", "Menu") };
    var ads = new List<string>();
    for (int i = 0; i < steps.Length; i++)
    {
      Do(steps[i].Item1);
      Assert.True(On(steps[i].Item2), steps[i].Item1);
      ads = output.ToString().Split('\n').Where(l => l.Contains("would show an interstitial")).ToList();
      // Uses integer division: one ad after the fifth step and two after the tenth.
      Assert.Equal((i + 1) / 5, ads.Count);
    }
    Assert.Equal(new[] { "AdMob", "Chartboost" }, ads.Select(l => l.Split(':')[0]));
    Assert.Equal(1, PlayerPrefs.GetInt("banner", 0));
  }

  [Fact]
  public void LegendShowsAndHidesAndTheMenuOpensFacebookAndMoreGames()
  {
    Start();
    // Facebook and more apps only print lines, which the test then reads.
    Do("MainMenuScript.facebook", "MainMenuScript.MoreGames", "BgScript.calendarButton", "legendScript.Show");
    Assert.Equal("Ovulation", Shown("ovulation"));
    Do("legendScript.Hide");
    // Hiding the legend takes its labels off the screen.
    Assert.Null(Shown("ovulation"));
    Assert.Contains("OpenURL https://www.facebook.com/sample.studio", output.ToString());
    Assert.Contains("Chartboost: would show more apps", output.ToString());
  }

  [Fact]
  public void UnreadableDataFilesLeaveEmptyLists()
  {
    // Both data files hold unreadable XML, yet the start runs and leaves both lists empty.
    File.WriteAllText(dir + "/Notes.xml", "<broken");
    File.WriteAllText(dir + "/Days.xml", "<broken");
    Start();
    Do("BgScript.calendarButton", "calendar.buttonback");
    Assert.Empty(Notes.i.notes);
    Assert.All(Engine.Live<itemcontrol>(), b => Assert.DoesNotContain("flagged", Marks(b.day)));
  }
}
