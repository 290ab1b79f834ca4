/*
 * Lists past and current period ranges, starting from the stored start date and stepping by the
 * cycle length until a start passes the present.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogScript : MonoBehaviour
{
  public Text nt;
  public GameObject parent;
  public Scrollbar sb;
  public System.DateTime startdate;
  private int period;
  private int continuance;

  private void Start()
  {
    this.startdate = new System.DateTime(PlayerPrefs.GetInt("Y", System.DateTime.Now.Year), PlayerPrefs.GetInt("M", System.DateTime.Now.Month), PlayerPrefs.GetInt("D", System.DateTime.Now.Day));
    this.period = PlayerPrefs.GetInt("counter0", 4);
    this.continuance = PlayerPrefs.GetInt("counter1", 28);
    while (this.startdate < System.DateTime.Now)
    {
      // The end is inclusive: a period of 4 starting on day 1 gives days 1 to 4, and with a cycle
      // of 28 the next row starts on day 29.
      this.nt.text = this.returnSTRfromDatatime(this.startdate) + " - " + this.returnSTRfromDatatime(this.startdate.AddDays(this.period - 1));
      Object.Instantiate<Text>(this.nt).transform.SetParent(this.parent.transform, true);
      this.startdate = this.startdate.AddDays(this.continuance);
    }
    this.sb.value = 1f;
  }

  private string returnSTRfromDatatime(System.DateTime A)
  {
    return A.Day.ToString("D2") + "/" + A.Month.ToString("D2") + "/" + A.Year.ToString("D2");
  }

  private void Update()
  {
  }
}
