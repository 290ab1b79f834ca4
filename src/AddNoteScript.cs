/*
 * Lists the saved notes and adds new ones dated by the NY, NM and ND preferences, today by
 * default. Typed text collects in temp, from the input field or from a touch keyboard polled each
 * frame, and SaveButton stores it through Notes and puts its row first.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddNoteScript : MonoBehaviour
{
  public Text NoteField;
  public Text nt;
  public Text date;
  public GameObject parent;
  public Scrollbar sb;
  public Text temp;
  private System.DateTime notedate;
  public Text CurrentDate;
  private TouchScreenKeyboard keyboard;

  private void Start()
  {
    this.notedate = new System.DateTime(PlayerPrefs.GetInt("NY", System.DateTime.Now.Year), PlayerPrefs.GetInt("NM", System.DateTime.Now.Month), PlayerPrefs.GetInt("ND", System.DateTime.Now.Day));
    this.CurrentDate.text = this.notedate.Day.ToString("D2") + "/" + this.notedate.Month.ToString("D2") + "/" + this.notedate.Year.ToString("D2");
    TouchScreenKeyboard.hideInput = true;
    // Walking from the last note back and appending each row leaves the newest note first.
    for (int index = Notes.i.notes.Count - 1; index >= 0; --index)
      this.CreateItem(index);
    this.sb.value = 1f;
  }

  public void SaveButton()
  {
    if (this.temp.text == string.Empty)
      return;
    Notes.i.SaveNote(new Notes.Note(this.notedate.Day, this.notedate.Month, this.notedate.Year, this.temp.text));
    this.CreateItem(Notes.i.notes.Count - 1).transform.SetAsFirstSibling();
    this.sb.value = 1f;
  }

  private Text CreateItem(int index)
  {
    // Puts the note into the nt template and its date into the date text, then clones nt under
    // parent, keeping its world position, and returns the clone.
    this.nt.text = Notes.i.notes[index].note;
    this.date.text = Notes.i.notes[index].returndate();
    Text text = Object.Instantiate<Text>(this.nt);
    text.transform.SetParent(this.parent.transform, true);
    return text;
  }

  private void Update()
  {
  }

  public void Valuechange()
  {
    Debug.Log("value");
    // An empty field is refilled from temp, so clearing it keeps the last text; otherwise the
    // field's text becomes the new temp.
    if (this.NoteField.text == string.Empty)
      this.NoteField.text = this.temp.text;
    else
      this.temp.text = this.NoteField.text;
  }

  public void endchange()
  {
    this.NoteField.text = this.temp.text;
    Debug.Log("endchange");
  }

  public void summonKeyboard()
  {
    this.keyboard = TouchScreenKeyboard.Open(string.Empty);
    if (this.keyboard == null)
      return;
    this.StartCoroutine(this.readKeyboard());
  }

  private System.Collections.IEnumerator readKeyboard()
  {
    while (this.keyboard.active)
    {
      // Skipping empty keyboard text keeps temp's last value; yield return null waits one frame
      // per check.
      if (this.keyboard.text != string.Empty)
        this.temp.text = this.keyboard.text;
      yield return null;
    }
  }
}
