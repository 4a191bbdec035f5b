using UnityEngine;

/// <summary>
/// Clock whose hour changes only while it is out of view. Its open hour, 12, opens the way on.
/// </summary>
public class Clock : MonoBehaviour {
	public static Clock CurrentClock;

	public bool OpenHour;
	/// <summary>
	/// False keeps the hour within 1 to 11, so it never opens; true lets any hour come.
	/// </summary>
	public bool fullRandHourRange;
	/// <summary>
	/// Changes left in the full range; the last one lands on the open hour. 0 stops the clock.
	/// </summary>
	public int changes = 3;
	public int hour = 9;

	Transform hourHand;

	void Awake () {
		CurrentClock = this;
		hourHand = transform.Find("HourHand");
		GetComponent<VisibilityDetector>().VisibilityChanged += Clock_VisibilityChanged;
		ShowHour();
	}

	void ShowHour () {
		hourHand.localEulerAngles = new Vector3(0, 0, hour * 30);
	}

	void Clock_VisibilityChanged (bool visible, GameObject gobj) {
		if(visible || changes == 0) return;
		if(fullRandHourRange) {
			changes--;
			hour = changes == 0 ? 12 : Random.Range(1, 13);
		} else {
			hour = Random.Range(1, 12);
		}
		ShowHour();
		if(hour == 12) {
			OpenHour = true;
			changes = 0;
			Scene2.ProperTime();
		}
	}
}
