/*
 * Maps a label key to its text in the current language. A lazily made single instance holds the
 * language read from prefs, and getText picks one column of a fixed two-column table. A caller
 * whose prefs may have changed under the running instance must call initLocal again, as the host
 * does at each start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of the labels in English and Russian. A label's key is its object's name; the
/// language is the "Language" pref, "en" or "ru".
/// </summary>
public class Local
{
  /// <summary>
  /// Made on the first getInstance call and kept for the rest of the process.
  /// </summary>
  private static Local _instance;
  private string language;
  /// <summary>
  /// Each entry holds English at index 0 and Russian at index 1.
  /// </summary>
  private static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>
  {
    { "inperiod", new[] { "Period today", "Сегодня месячные" } },
    { "nextperiod", new[] { "Days to the next period:", "Дней до месячных:" } },
    { "setstart", new[] { "Cycle start", "Начало цикла" } },
    { "save", new[] { "Save", "Сохранить" } },
    { "close", new[] { "Close", "Закрыть" } },
    { "menu", new[] { "Menu", "Меню" } },
    { "calendar", new[] { "Calendar", "Календарь" } },
    { "notes", new[] { "Notes", "Заметки" } },
    { "log", new[] { "Log", "Журнал" } },
    { "preference", new[] { "Preferences", "Настройки" } },
    { "facebook", new[] { "Facebook", "Facebook" } },
    { "moregames", new[] { "More apps", "Другие приложения" } },
    { "weekdays", new[] { "Su Mo Tu We Th Fr Sa", "Вс Пн Вт Ср Чт Пт Сб" } },
    { "add", new[] { "Mark the day", "Отметить день" } },
    { "remove", new[] { "Unmark the day", "Снять отметку" } },
    { "opennote", new[] { "Note", "Заметка" } },
    { "legend", new[] { "Legend", "Легенда" } },
    { "hide", new[] { "Hide", "Скрыть" } },
    { "note", new[] { "Day with a note", "День с заметкой" } },
    { "period", new[] { "Period", "Месячные" } },
    { "ovulation", new[] { "Ovulation", "Овуляция" } },
    { "flagged", new[] { "Marked day", "Отмеченный день" } },
    { "today", new[] { "Today", "Сегодня" } },
    { "keyboard", new[] { "Type", "Ввод" } },
    { "periodlen", new[] { "Period length", "Длительность месячных" } },
    { "cyclelen", new[] { "Cycle length", "Длительность цикла" } },
    { "reminder", new[] { "Remind, days before", "Напомнить, за дней" } },
    { "english", new[] { "English", "English" } },
    { "russian", new[] { "Русский", "Русский" } },
    { "style", new[] { "Style", "Стиль" } }
  };

  public static Local getInstance()
  {
    if (Local._instance == null)
    {
      Local._instance = new Local();
      // The first call already reads the language, so initLocal is needed again only after the
      // pref changes.
      Local._instance.initLocal();
    }
    return Local._instance;
  }

  public void initLocal()
  {
    // With no saved pref, the language is "en".
    this.language = PlayerPrefs.GetString("Language", "en");
  }

  public string getcurrentlanguage()
  {
    return this.language;
  }

  /// <summary>
  /// A key with no text gives the key itself.
  /// </summary>
  public string getText(string key)
  {
    string[] text;
    // Only "ru" picks index 1; "en" or any unlisted value gives English. For example,
    // getText("hide") gives "Скрыть" under "ru" and "Hide" otherwise.
    return Local.texts.TryGetValue(key, out text) ? text[this.language == "ru" ? 1 : 0] : key;
  }
}
