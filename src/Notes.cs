/*
 * Holds the notes list as a singleton, loading it from Notes.xml in the persistent data folder on
 * Awake and rewriting the whole file on each SaveNote.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Yamatan;

public class Notes : MonoBehaviour
{
  private static Notes _instance;
  public List<Notes.Note> notes = new List<Notes.Note>();

  public static Notes i
  {
    get
    {
      return Notes._instance;
    }
  }

  private void Awake()
  {
    Notes._instance = this;
    // If loading fails for any reason, such as there being no file yet, the list keeps its empty
    // initial value.
    try
    {
      this.notes = Yxml.LoadXml<List<Notes.Note>>(Application.persistentDataPath + "/Notes.xml");
    }
    catch (Exception)
    {
    }
  }

  public void SaveNote(Notes.Note a)
  {
    this.notes.Add(a);
    Yxml.SaveXml<List<Notes.Note>>(Application.persistentDataPath + "/Notes.xml", this.notes);
  }

  [Serializable]
  public class Note
  {
    public int day;
    public int month;
    public int year;
    public string note;

    public Note()
    {
    }

    public Note(int d, int m, int y, string t)
    {
      this.day = d;
      this.month = m;
      this.year = y;
      this.note = t;
    }

    public string returnnote()
    {
      return this.note;
    }

    public string returndate()
    {
      return this.day.ToString("D2") + "/" + this.month.ToString("D2") + "/" + this.year.ToString("D2");
    }

    public DateTime returnDateTime()
    {
      // Throws ArgumentOutOfRangeException when the stored fields do not form a valid date.
      return new DateTime(this.year, this.month, this.day);
    }
  }
}
