/*
 * Gates a button behind a cooldown that survives restarts. The wait length depends on the object's
 * name, and the last start time is kept in PlayerPrefs as DateTime ticks. While the button's
 * collider is off, Update shows the time left and turns the collider back on once the wait has
 * passed.
 */
using UnityEngine;

public class VideoTimer : MonoBehaviour {
	public float msToWait;
	private  UILabel videoTimer;
	private BoxCollider button_collider;
	public  ulong lastVideoViewed;

	private string player_pref_name;

	// Use this for initialization
	void Start () {

		if (gameObject.name.Equals ("SILVER")) {
			msToWait = 120 * 60000; // 2 heures
			player_pref_name = "SILVER";
		} else if (gameObject.name.Equals ("GOLD")) {
			msToWait = 240 * 60000; //  4 heures
			player_pref_name = "GOLD";
		} else if (gameObject.name.Equals ("GOLD PREMIUM")) {
			msToWait = 480 * 60000; // 8 heures
			player_pref_name = "GOLDPREMIUM";
		} else if (gameObject.name.Equals ("SPECIAL PACK")) {
			msToWait = 960 * 60000; // 16 heures
			player_pref_name = "SPECIALPACK";
		} else {
			msToWait = 720 * 60000; // 12 heures
			player_pref_name = "video";
		}
			
						   
 
		button_collider = GetComponent<BoxCollider> ();
		// The start time is stored as a ticks string; a missing key parses as 0, so the button is
		// ready at once.
		lastVideoViewed = ulong.Parse( PlayerPrefs.GetString (player_pref_name, "0"));
		// This must be looked up before isVideoReady runs, because that method writes to the
		// label.
		videoTimer = GetComponentInChildren<UILabel> ();
		if (!isVideoReady ()) {
			button_collider.enabled = false;
		}
	}

	// Update is called once per frame
	void Update () {
		if(!button_collider.enabled){
			if (isVideoReady()) {
				button_collider.enabled = true;
				if (!gameObject.name.Equals ("video")) {
					videoTimer.text = "Video?";
				} else {
					videoTimer.text = string.Empty;
				}
			} else {
				ulong length = (ulong)System.DateTime.Now.Ticks - lastVideoViewed;
				ulong ms = length / 10000;
				float time = (msToWait - ms) / 1000;

					string res = string.Empty;

					// Ticks divided by 10000 give milliseconds. Example: SILVER with 7,000,000 ms
					// elapsed leaves 200 s, shown as 0h 03m 20s.
					res += ((int)time / 3600).ToString() + "h " ;
					time-=((int)time / 3600) * 3600; 
					res += ((int)time / 60).ToString("00") + "m ";
					res += ((int)time % 60).ToString("00") + "s";

			

				videoTimer.text = res;
			}
		}
	}

	/// <summary>
	/// Restarts the cooldown from now and disables the collider, so Update resumes the countdown.
	/// </summary>
	public void Video_Started(){
		lastVideoViewed = (ulong)System.DateTime.Now.Ticks;
		PlayerPrefs.SetString (player_pref_name, lastVideoViewed.ToString());
		button_collider.enabled = false;
	}

	bool isVideoReady(){
		ulong length = (ulong)System.DateTime.Now.Ticks - lastVideoViewed;
		ulong ms = length / 10000;
		float time = (msToWait - ms) / 1000;
		if (time < 0) {
			if (!gameObject.name.Equals ("video")) {
				videoTimer.text = "Video?";
			} else {
				videoTimer.text = string.Empty;
			}
			return true;
		}

		return false;
	}
}
