/*
 * Counts a level timer down once per second and shows the remaining seconds in Time_Text, coloured
 * by what last changed them. When a tick reaches zero, the level is either cleared or, if targets
 * remain, failed with a game-over canvas and an optional ad offer. disable_time freezes the
 * countdown after a failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour {
	public int seconds_remain = 0;
	public Text time_GUI;
	public bool disable_time = false;


	// Use this for initialization
	void Start () {
		disable_time = false;
	}

	public void start_time(int time_s)
	{

		seconds_remain = time_s;
		// The first tick runs immediately, so start_time(30) shows 29s at once; InvokeRepeating
		// keeps any earlier schedule, so each call adds another tick.
		InvokeRepeating ("second_past", 0.0f, 1.0f);
		
	}

	public void penalite()
	{
		
		// Penalties and gains skip the zero check, so a count driven to zero here is handled at
		// the next tick.
		seconds_remain--;
		time_GUI = GameObject.Find ("Time_Text").GetComponent<Text> ();
		time_GUI.color = Color.red;
		time_GUI = GameObject.Find ("Time_Text").GetComponent<Text> ();
		time_GUI.text = seconds_remain+"s";
	}

	public void gain()
	{
		seconds_remain++;
		time_GUI = GameObject.Find ("Time_Text").GetComponent<Text> ();
		time_GUI.color = Color.green;
		time_GUI = GameObject.Find ("Time_Text").GetComponent<Text> ();
		time_GUI.text = seconds_remain+"s";
	}

	void second_past()
	{
		if (!disable_time) {
			seconds_remain--;
			time_GUI = GameObject.Find ("Time_Text").GetComponent<Text> ();
			time_GUI.color = Color.white;
			time_GUI = GameObject.Find ("Time_Text").GetComponent<Text> ();
			time_GUI.text = seconds_remain + "s";
			if (seconds_remain <= 0) {
				// Si les cibles n'ont pas ete detruites
				if (!GameObject.Find ("_GameEngine").GetComponent<LevelController> ().isLevelCleared ()) {
					// On met a jour les ressources et le bonus
					UIController.updateCoins ();
					UIController.updateGems ();
					UIController.updateLevel ();
					int fail = LevelController.fail_count;

					// La pub vient tous les 1 4
					if (fail >= 3) {
						// fail_count rises only in the other branch, so starting from 0 the first
						// three timeouts hide the offer and raise it to 3; from then on this code
						// shows it.
						GameObject.Find ("pub_button").GetComponent<Image> ().enabled = true;
						GameObject.Find ("pub_text").GetComponent<Text> ().text = "Get 1 Free";
						GameObject.Find ("pub_diamond").GetComponent<Image> ().enabled = true;
					} else if (fail < 3) {
						GameObject.Find ("pub_button").GetComponent<Image> ().enabled = false;
						GameObject.Find ("pub_text").GetComponent<Text> ().text = "";
						GameObject.Find ("pub_diamond").GetComponent<Image> ().enabled = false;
						LevelController.fail_count += 1;
					}
					
					if (Social.localUser.authenticated) {
						string eventID_end_chrono = FrugiRessources.event_time_ends;
						GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent (
							eventID_end_chrono,
							1
						);
					}

					// On joue le bruit de lose et on montre le menu
					GameObject.Find ("_GameEngine").GetComponent<AudioController> ().playFailure ();
  					GameObject.Find("Canvas_GameOver").GetComponent<Canvas>().enabled = true;
   
					// On stop le Raider
					GameObject Raider = GameObject.Find("Raider");
					Raider.SetActive(false);

					// On met un temps extra long
					Text txt = GameObject.Find ("Time_Text").GetComponent<Text> ();
					txt.text = "∞";
					// disable_time stops later ticks from decrementing or re-entering this branch,
					// though the repeating invoke keeps running.
					GameObject.Find ("_GameEngine").GetComponent<TimeController> ().seconds_remain = 1000;
					GameObject.Find ("_GameEngine").GetComponent<TimeController> ().disable_time = true;
				} else {
					GameObject.Find ("_GameEngine").GetComponent<LevelController> ().LevelClear ();
				}
			}
		}
	}
}
