/*
 * Builds a month grid of day blocks on a background sprite and marks each day from a cycle worked
 * out from a stored start date, period length and cycle length. Start loads the marked days and
 * settings. loadcalendar then destroys the old blocks and creates one block per day into masobj in
 * day order, which ItemClick, AddDayX and DeleteDayX index by day minus one. Marking or unmarking
 * a day saves Days.xml, and lastperiod derives a new start date from the latest run of consecutive
 * marked days. nextday then rebuilds the grid and selects the next day. The chosen date reaches
 * the note scene through the NY, NM and ND preferences.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Yamatan;


public class calendar : MonoBehaviour {
	/// <summary>
	/// Sprites by role as used below: 0 note, 1 period day, 2 ovulation, 3 marked day, 4 today and
	/// selection.
	/// </summary>
	public GameObject[] typeofday;
	public Button[] buttonItemSelect;
	public Button buttonOpenNote;
	public Text headofcalendar;
	public Text mounth;
	public GameObject setka,block;
	public Vector2 blocksize;
	private Vector2 start;
	/// <summary>
	/// Day blocks of the shown month in day order, so element a-1 is day a.
	/// </summary>
	private Queue<GameObject> masobj;
	public GameObject parrent;
	/// <summary>
	/// period is the period length in days, continuance the cycle length, n the number of grid
	/// columns.
	/// </summary>
	private int period,continuance,n=7;
	private bool ovulbool;
	private DateTime globaltime;
	public DateTime startdate;
	/// <summary>
	/// Only the keys are used; sorting keeps the dates chronological for lastperiod.
	/// </summary>
	private SortedList<DateTime,int> DayX=new SortedList<DateTime,int>();
	/// <summary>
	/// One-based day of the shown month that is selected, 0 when none.
	/// </summary>
	private int selecteddate;
	public Text temptext;

	void Start () {
		try{
			// A missing or unreadable file leaves DayX empty because the exception is swallowed.
			List<DateTime>load= Yxml.LoadXml<List<DateTime>> (Application.persistentDataPath+"/Days.xml");
			for(int i=0;i<load.Count;i++){
				DayX.Add(load[i],0);
			}
		}catch(Exception){}

		masobj=new Queue<GameObject>();
		Vector2 t=setka.GetComponent<SpriteRenderer>().sprite.bounds.size;
		// The grid is 7 columns by 6 rows; start is the centre of the top-left cell, shifted by
		// the grid's vertical position.
		blocksize.x=t.x/n;
		blocksize.y=t.y/6;
		start=new Vector2(blocksize.x/2-t.x/2,-blocksize.y/2+t.y/2+setka.transform.position.y);

		// Defaults are ovulation shown, a 4-day period, a 28-day cycle and a cycle start of today.
		ovulbool=Convert.ToBoolean(PlayerPrefs.GetInt ("ovul", 1));
		period=PlayerPrefs.GetInt ("counter0", 4);
		continuance=PlayerPrefs.GetInt ("counter1", 28);
		startdate =new DateTime (
			PlayerPrefs.GetInt ("Y", DateTime.Today.Year),
			PlayerPrefs.GetInt ("M", DateTime.Today.Month),
			PlayerPrefs.GetInt ("D", DateTime.Today.Day));

		globaltime = DateTime.Today;
		loadcalendar(globaltime);
			
	}
	private void loadcalendar(DateTime shown ){
		selecteddate=0;
		buttonItemSelect[0].gameObject.SetActive(false);
		buttonItemSelect[1].gameObject.SetActive(false);
		// Each rebuild resets the note date to today, and it stays so until a day is clicked.
		PlayerPrefs.SetInt ("NY", DateTime.Today.Year);
		PlayerPrefs.SetInt ("NM", DateTime.Today.Month);
		PlayerPrefs.SetInt ("ND", DateTime.Today.Day);
		// Zero-based cycle day of ovulation: a 28-day cycle gives 14-1+0=13, and a 29-day cycle
		// gives 14-1+1=14.
		int ovulday = continuance/2-1+(continuance % 2);
		if (Local.getInstance ().getcurrentlanguage () == "ru") {
			mounth.text = shown.ToString ("MMMM" , CultureInfo.GetCultureInfo ("ru-ru"))+" "+shown.Year.ToString();
		}
		else {
			mounth.text = shown.ToString ("MMMM", CultureInfo.GetCultureInfo ("en-us"))+" "+shown.Year.ToString();
		}
		DateTime day = new DateTime(shown.Year,shown.Month,1);
		// Positive offsets wrap into 0..continuance-1, while dates before startdate stay negative
		// and count up to 0, so nothing is marked before the start. With a start of 10 March and a
		// 28-day cycle, 1 April is cycle day 22.
		int cycleday = (day-startdate).Days;
		if (cycleday > 0) cycleday %= continuance;
		// Sunday gives -1, so (Day+wd)%7 puts Sundays in column 0. A month starting on Wednesday
		// puts day 1 in column 3 and Sunday the 5th in column 0 of row 1.
		int wd = ((int)day.DayOfWeek-1);

		while (masobj.Count > 0) {
			Destroy (masobj.Dequeue ());
		}

		while (day.Month == shown.Month) {
			// Set on the prefab before cloning so the clone carries its day number.
			block.GetComponent<itemcontrol> ().day = day.Day;
			GameObject brock = Instantiate (block);

			brock.transform.position=new Vector3(start.x + ((day.Day+wd)%n)*blocksize.x,
			                                     start.y - ((day.Day+wd)/n)*blocksize.y , 0 );
			brock.transform.SetParent(parrent.transform, true);

			// Column 0, Sunday, is drawn red.
			if (((day.Day+wd)%n) == 0) 	brock.GetComponent<itemcontrol>().SetColor(new Color32(255, 0, 0,255));

			if (cycleday >= 0 && cycleday < period) {
				brock.GetComponent<itemcontrol>().Settype(typeofday[1]);
			}
			if (cycleday == ovulday & ovulbool) {
				brock.GetComponent<itemcontrol>().Settype(typeofday[2]);
			} //овуляция

			if(day==DateTime.Today){
				brock.GetComponent<itemcontrol>().Settype(typeofday[4]);

			}
			if (DayX.ContainsKey(day)) {
				brock.GetComponent<itemcontrol>().Enable(typeofday[3],1);
			}
			// Stops at the first note whose date matches this day.
			for(int i=0;i<Notes.i.notes.Count+1;i++){
				try{
					if(Notes.i.notes[i].returnDateTime()==day){
						brock.GetComponent<itemcontrol>().Settype(typeofday[0]);
						i=Notes.i.notes.Count;
					}
				}catch(Exception){}

			}
			masobj.Enqueue (brock);
			day = day.AddDays (1);
			// The cycle day goes back to 0 after continuance days; negative values just step
			// toward 0.
			if (++cycleday == continuance) {
				cycleday = 0;
			}

		}

	}
	public void buttonnext(){
		// AddMonths clamps the day to the new month's length; the grid uses only year and month.
		globaltime = globaltime.AddMonths (1);
		loadcalendar (globaltime);
			}
	public void buttonback(){
		globaltime = globaltime.AddMonths (-1);
			loadcalendar (globaltime);
	
			}

	/// <summary>
	/// a is the one-based day clicked; the previous selection is cleared first.
	/// </summary>
	public void ItemClick(int a){
		itemcontrol useblock = masobj.ToArray () [a-1].GetComponent<itemcontrol> ();
		if (selecteddate > 0) {
		    masobj.ToArray ()[selecteddate-1].GetComponent<itemcontrol> ().Disale(0);
		}

		// The mark and unmark buttons appear only for today or earlier, and enableobj[1] decides
		// which one shows.
		if (DateTime.Today >= new DateTime (globaltime.Year, globaltime.Month, a))  {
		buttonItemSelect[0].gameObject.SetActive(!useblock.enableobj[1]);
		buttonItemSelect[1].gameObject.SetActive(useblock.enableobj[1]);
		}else{
		buttonItemSelect[0].gameObject.SetActive(false);
		buttonItemSelect[1].gameObject.SetActive(false);
		}
		

		useblock.Enable (typeofday [4],0);

		selecteddate = a;
		PlayerPrefs.SetInt ("NY", globaltime.Year);
		PlayerPrefs.SetInt ("NM", globaltime.Month);
		PlayerPrefs.SetInt ("ND", selecteddate);
	}


	public void AddDayX(){
		masobj.ToArray ()[selecteddate-1].GetComponent<itemcontrol> ().Enable (typeofday [3],1);
		// SortedList.Add throws if the date is already a key.
		DayX.Add (new DateTime(globaltime.Year,globaltime.Month,selecteddate),0);
		Yxml.SaveXml<List<DateTime>>(Application.persistentDataPath + "/Days.xml", new List<DateTime>(DayX.Keys));
		lastperiod();
	}
	public void DeleteDayX(){
		masobj.ToArray ()[selecteddate-1].GetComponent<itemcontrol> ().Disale (1);
		DayX.Remove (new DateTime(globaltime.Year,globaltime.Month,selecteddate));
		Yxml.SaveXml<List<DateTime>>(Application.persistentDataPath + "/Days.xml", new List<DateTime>(DayX.Keys));
		lastperiod();
	}
	private void nextday(){
		// Moving past the last day goes to the next month and selects day 1.
		if (selecteddate == DateTime.DaysInMonth (globaltime.Year, globaltime.Month)) {
			globaltime = globaltime.AddMonths (1);
			loadcalendar (globaltime);
			ItemClick (1);
		} else {
			// loadcalendar resets selecteddate to 0, so it is saved and restored to let ItemClick
			// clear the old block and select the following day.
			int i=selecteddate;
			loadcalendar (globaltime);
			selecteddate = i;
			ItemClick (selecteddate+1);
			
		}
	}

	/// <summary>
	/// Walks the sorted dates, keeping B as the first and A as the last date of the current run of
	/// consecutive days, so at the end they bound the latest run.
	/// </summary>
	private void lastperiod(){
		if (DayX.Count>0) {
			IEnumerator<KeyValuePair<DateTime, int>> cur=DayX.GetEnumerator() ;       
			DateTime A=cur.Current.Key;
			DateTime B= cur.Current.Key;
			cur.MoveNext ();
			for (int i=0; i<DayX.Count; i++) {
				if(cur.Current.Key.AddDays(-1)==A){
					A=cur.Current.Key;
				}else{
					B=cur.Current.Key;
					A=cur.Current.Key;
				}
				cur.MoveNext();
			}
			// A run shorter than the period starts at B; a longer one is cut to its last period
			// days. With a period of 4, marks on 10-12 give a start of 10, and marks on 10-15 give
			// 15-4+1=12.
			if((A-B).Days<period){
				PlayerPrefs.SetInt ("D", B.Day); 
				PlayerPrefs.SetInt ("M", B.Month); 
				PlayerPrefs.SetInt ("Y", B.Year);
			} else {
				A=A.AddDays(-period+1);
				PlayerPrefs.SetInt ("D", A.Day); 
				PlayerPrefs.SetInt ("M", A.Month); 
				PlayerPrefs.SetInt ("Y", A.Year);
			}
			startdate =new DateTime (
				PlayerPrefs.GetInt ("Y", DateTime.Today.Year),
				PlayerPrefs.GetInt ("M", DateTime.Today.Month),
				PlayerPrefs.GetInt ("D", DateTime.Today.Day));
			temptext.text=startdate.Day.ToString()+ "/" + startdate.Month.ToString() + "/" + startdate.Year.ToString();
			BgScript.i.UpdateNotification();
		}
		// Runs even when no days are marked.
		nextday ();
	}
	public void NoteOpen(){
		PlayerPrefs.SetInt ("NY", globaltime.Year);
		PlayerPrefs.SetInt ("NM", globaltime.Month);
		PlayerPrefs.SetInt ("ND", selecteddate);
		// The note scene reads the selected date from NY, NM and ND.
		Application.LoadLevel("note");
	}


}
