/*
 * Drives the menu and in-game UI by switching Unity Canvas components, found by name, on and off,
 * and connects buttons to the save state, the audio and Google Play Games services. Most handlers
 * follow one pattern: hide one set of canvases, refresh the counters through UIController, then
 * enable the target canvas. Input blocking is shared: wait_xsecs and invoque_showmessage turn off
 * the GraphicRaycaster on every object tagged "canvas", and the Loading and showing_message
 * coroutines turn them back on after a delay. The pause, retry and pending-message fields carry
 * state between these button calls and the delayed coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

//add Google Play Game Services namespaces
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

public class MenusController : MonoBehaviour
{

    /// <summary>
    /// True while the pause canvas is shown; enter_pause and leave_pause check it so repeated
    /// presses do not stack, and mainMenu clears it.
    /// </summary>
    private bool gamepaused;
    /// <summary>
    /// Set by retry and continue_level; once it is true, every later run of Loading reloads the
    /// active scene when its wait ends.
    /// </summary>
    private bool retry_bool;
    /// <summary>
    /// Holds the text passed to show_message until the delayed invoque_showmessage reads it; a
    /// second call within the 2.2 second delay replaces the text, so both pending displays show the
    /// newer one.
    /// </summary>
    private string messg;

	/// <summary>
	/// SetParent keeps the child's world transform, which is why callers reset localScale and
	/// anchoredPosition right after parenting.
	/// </summary>
	void Parent(GameObject parentOb, GameObject childOb) {
		childOb.transform.SetParent (parentOb.transform);
	}

	/// <summary>
	/// Adds one grid cell per line of the characters file, using the locked or unlocked prefab by
	/// save state. The cells of an earlier call are destroyed first, so each visit shows one set.
	/// </summary>
	public void populate_charactermenu() {
		foreach (Transform old_element in GameObject.Find ("characters").transform) {
			Destroy (old_element.gameObject);
		}
		// Cells are laid out four per row: x takes -125, -35, 55 and 145, and when it reaches 235
		// (x_copy + 360) the modulo test below gives zero, so x returns to -125 and y drops by 130
		// from 1625.
		int x = -125;
		int x_copy = x;

		int y = 1625;

		TextAsset fileData = (TextAsset)Resources.Load ("Personnages/characters", typeof(TextAsset));
		// Each line is one character: the first space-separated field is its name, used for the
		// save lookup, the sprite path under Images and the cell name; the locked branch also
		// reads the second field as the price shown beside the coin icon.
		List<string> lines = new List<string> (fileData.text.Split ('\n'));
		string line;
		for (int i = 0; i < lines.Count; i++) {
			line = lines [i];
			List<string> datas = new List<string> (line.Split (' '));
			if (!SaveController.current_state.isCharacterUnlocked (datas [0])) {
				GameObject new_element = Instantiate (Resources.Load ("UI_Prefabs/locked")) as GameObject;
				Parent (GameObject.Find ("characters"), new_element);
				new_element.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
				new_element.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (x, y, 0);
				new_element.name = datas [0];
				new_element.transform.Find ("coins_amount").GetComponent<Text> ().text = "x " + datas [1];

				Parent (GameObject.Find ("characters"), new_element);
				new_element.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
				new_element.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (x, y, 0);
				new_element.GetComponent<Image> ().sprite = Resources.Load ("Images/" + datas [0], typeof(Sprite)) as Sprite;

				// Locked cells keep the character's sprite but are drawn at 20 percent opacity.
				Color c = new_element.GetComponent<Image> ().color;
				c.a = 0.2f;
				new_element.GetComponent<Image> ().color = c;
			} else {
				GameObject new_element = Instantiate (Resources.Load ("UI_Prefabs/unlocked")) as GameObject;
				Parent (GameObject.Find ("characters"), new_element);
				new_element.GetComponent<RectTransform> ().localScale = new Vector3 (1f, 1f, 1f);
				new_element.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (x, y, 0);
				new_element.GetComponent<Image> ().sprite = Resources.Load ("Images/" + datas [0], typeof(Sprite)) as Sprite;

				new_element.name = datas [0];
			}
			x += 90;
			// Example: after the fourth cell x is 145 + 90 = 235, and 235 % 235 is 0, so the fifth
			// cell starts the next row at x -125, y 1495.
			if (x % (x_copy + 360) == 0) {
				y -= 130;
				x = x_copy;
			}
		}
	}

    /// <summary>
    /// The grid is rebuilt on every opening, so characters unlocked since the last visit switch
    /// from the locked prefab to the unlocked one.
    /// </summary>
    public void select_player_on() {
        //hide main menu bars
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = false;
		populate_charactermenu ();
		// Coin and gem counters are refreshed so the selection screen shows the current balance.
		UIController.updateCoins ();
        UIController.updateGems();
      
        //show settings ui
        GameObject.Find("Canvas_Select").GetComponent<Canvas>().enabled = true;
    }

    public void select_player_off()
    {
        GameObject.Find("Canvas_Select").GetComponent<Canvas>().enabled = false;
      
        //hide bars main menu   
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = true;
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// The slider works as a two-state switch: 1 signs in if the user is not yet signed in, 0 signs
    /// out if signed in, and any other value does nothing; any exception from these calls is caught
    /// and ignored.
    /// </summary>
    public void google_account_settings() {
        try
        {
            if (GameObject.Find("Slider").GetComponent<Slider>().value == 1)
            {
                if (!Social.localUser.authenticated)
                {
                    connectToGoogleServices();
                }
            }
            else if (GameObject.Find("Slider").GetComponent<Slider>().value == 0)
            {
                if (Social.localUser.authenticated)
                {
                    PlayGamesPlatform.Instance.SignOut();
                }
            }
        }
        catch (Exception) {
        }
    }

    public void connectToGoogleServices()
    {
        if (!Social.localUser.authenticated)
        {
            // Sign-in is asynchronous; only on success is the save data loaded and Loading
            // started, which after three seconds hides Canvas_Wait and re-enables canvas input, or
            // reloads the scene if retry_bool is set.
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    StartCoroutine(Loading(3));
                    SaveController.Load();
                }
            });
        }
    }

    /// <summary>
    /// The mute flag is stored as the string "true" or "false", which settings_on compares against
    /// when it restores the toggle, and the save is written at once.
    /// </summary>
    public void mute_settings() {
        if (GameObject.Find("Toggle").GetComponent<Toggle>().isOn)
        {
            GameObject.Find("_GameEngine").GetComponent<AudioSource>().mute = true;
            SaveController.current_state.mute = "true";
        }
        else
        {
            GameObject.Find("_GameEngine").GetComponent<AudioSource>().mute = false;
            SaveController.current_state.mute = "false";
        }
        SaveController.Save();
    }

    /// <summary>
    /// Resets progress to level 1 and sets retry_bool but starts no coroutine itself; the scene
    /// reload happens when Loading next finishes.
    /// </summary>
    public void retry() {
        GameObject.Find("Canvas_GameOver").GetComponent<Canvas>().enabled = false;
        SaveController.current_state.level = 1;
        UIController.updateLevel();
        UIController.updateCoins();
        UIController.updateGems();
        SaveController.Save();
		retry_bool = true;
    }

    public void continue_level() {
        // Continuing costs 3 gems: with 5 gems the player continues with 2, while with 2 gems the
        // game-over canvas stays and the quit sound plays.
        if (SaveController.current_state.gems >= 3)
        {
            GameObject.Find("Canvas_GameOver").GetComponent<Canvas>().enabled = false;
            UIController.updateLevel();
            SaveController.current_state.gems -= 3;
            UIController.updateCoins();
            UIController.updateGems();
            SaveController.Save();
			retry_bool = true;
            // Loading runs with retry_bool already true, so after three seconds it reloads the
            // active scene.
            StartCoroutine(Loading(3));
        }
        else {
            GameObject.Find("_GameEngine").GetComponent<AudioController>().playQuit();
        }
    }

    public void next_level() {
        // Advancing a level is handed to the LevelController on the _GameEngine object.
        GameObject.Find("_GameEngine").GetComponent<LevelController>().pass_level();
    }

    //########################## Google Play Game Services ##########################
    public void saveui_on()
    {
        if (Social.localUser.authenticated)
        {
            // show minimal UI
            bool allowCreateNew = false;
            bool allowDelete = true;

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // The second argument limits the picker to one listed saved game; creating a new save
            // from the picker is turned off and deleting is allowed.
            savedGameClient.ShowSelectSavedGameUI("Select saved game",
                1,
                allowCreateNew,
                allowDelete,
                OnSavedGameSelected);
        }
    }

    public void questsui_on()
    {
        if (Social.localUser.authenticated)
        {
			string storyid = "EVENT_ID_PLACEHOLDER";
			// Each opening of the quests screen adds one to this event's count before the UI
			// appears.
			PlayGamesPlatform.Instance.Events.IncrementEvent (storyid, 1);
            // The UI callback routes the player's choice: an accept request goes to AcceptQuest
            // and a claim request to ClaimMilestone, and other results are ignored.
            PlayGamesPlatform.Instance.Quests.ShowAllQuestsUI((result, quest, milestone) =>
            {
                if (result == GooglePlayGames.BasicApi.Quests.QuestUiResult.UserRequestsQuestAccepting)
                {
                    AcceptQuest(quest);
                }

                if (result == GooglePlayGames.BasicApi.Quests.QuestUiResult.UserRequestsMilestoneClaiming)
                {
                    ClaimMilestone(milestone);
                }
            });
        }
    }

    private void AcceptQuest(IQuest toAccept)
    {
        PlayGamesPlatform.Instance.Quests.Accept(toAccept, (status, quest) =>
        {
            if (status == GooglePlayGames.BasicApi.Quests.QuestAcceptStatus.Success)
            {
            }
        });
    }

    private void ClaimMilestone(IQuestMilestone toClaim)
    {
        PlayGamesPlatform.Instance.Quests.ClaimMilestone(toClaim, (status, quest, milestone) =>
        {
            if (status == GooglePlayGames.BasicApi.Quests.QuestClaimMilestoneStatus.Success)
            {
                //map the claimdata string with the var names
                string milestoneData = System.Text.Encoding.UTF8.GetString(milestone.CompletionRewardData);
				List<string> Matches = new List<string>() ;
				List<string> MatchesKeys = new List<string>() ;
                // The reward data is read as UTF-8 text holding "key":value pairs; for
                // {"bonusGems":5} the pattern yields key bonusGems and value 5, with or without
                // quotes around the value.
                string pattern = "\\\"(?<key>[^\\\"]+)\\\"\\:\\\"?(?<value>[^\\\",}]+)\\\"?\\,?";
                foreach (Match m in Regex.Matches(milestoneData, pattern))
                {
                    if (m.Success)
                    {
                        Matches.Add(m.Groups["value"].Value);
                        MatchesKeys.Add(m.Groups["key"].Value);
                    }
                }

                //show and save updates
                if (MatchesKeys [0] == "bonusGems")
                {
                    // Only the first parsed pair is checked by the test above, so the data must
                    // hold at least one pair, with bonusGems first, for its value to be added
                    // here.
                    SaveController.current_state.gems += int.Parse(Matches[0]);
                    if (Social.localUser.authenticated)
                    {
                        // The gem thresholds are tested against the balance with this reward added,
                        // so the claim that crosses 100 or 300 reports the achievement.
                        if (SaveController.current_state.gems >= 300)
                        {
                            Social.ReportProgress("ACHIEVEMENT_ID_300_GEMS", 100.0, (bool success) =>
                            {
                            });
                        }
                        else if (SaveController.current_state.gems >= 100)
                        {
                            // Because of the else, a claim that leaves the balance at 300 or more
                            // reports only the 300-gem achievement, not both.
                            Social.ReportProgress("ACHIEVEMENT_ID_100_GEMS", 100.0, (bool success) =>
                            {                                  
                            });
                        }
                    }
                }

                // The gem display is refreshed and the save written whether or not the key was
                // bonusGems.
                UIController.updateGems();
                SaveController.Save();
                // The message reuses the first parsed value and appears about 2.2 seconds later
                // through show_message.
                GameObject.Find("_GameEngine").GetComponent<MenusController>().show_message("Congrats you've just got " + int.Parse(Matches[0]) + " Gem!");
            }
        });
    }

    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
        }
    }
    //###############################################################################

    public void settings_on()
    {
        //hide main menu bars
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = false;

        //toggle sound
        if (SaveController.current_state.mute == "false")
        {
            // Restores the toggle from the saved string; any value other than "false" or "true"
            // leaves it as it was.
            GameObject.Find("Toggle").GetComponent<Toggle>().isOn = false;
        }
        else if (SaveController.current_state.mute == "true")
        {
            GameObject.Find("Toggle").GetComponent<Toggle>().isOn = true;
        }

        //show settings ui
        GameObject.Find("Canvas_Settings").GetComponent<Canvas>().enabled = true;
        
    }

    /// <summary>
    /// The tutorial is a chain: tuto1_on, tuto2_on and tuto3_on each hide the previous tutorial
    /// canvas and show the next, and close_tuto hides the last one and brings the main menu back.
    /// </summary>
    public void tuto1_on()
    {
        //hide main menu bars
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = false;

        //show tuto1 ui
        GameObject.Find("Canvas_Tuto").GetComponent<Canvas>().enabled = true;

        Animator anim = GameObject.Find("Part1").GetComponent<Animator>();
        anim.SetTime(0);
        anim.Play("tuto1");
        Animator anim2 = GameObject.Find("Part2").GetComponent<Animator>();
        anim2.SetTime(0);
        anim2.Play("tuto27");
    }

    public void tuto2_on()
    {
        //hide main menu bars
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = false;

        //close tuto1 ui
        GameObject.Find("Canvas_Tuto").GetComponent<Canvas>().enabled = false;

        //show tuto2 ui
        GameObject.Find("Canvas_Tuto2").GetComponent<Canvas>().enabled = true;

        Animator anim = GameObject.Find("Part3").GetComponent<Animator>();
        anim.SetTime(0);
        anim.Play("tuto3");
    }

    public void tuto3_on()
    {
        //hide main menu bars
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = false;

        //close tuto2 ui
        GameObject.Find("Canvas_Tuto2").GetComponent<Canvas>().enabled = false;

        //show tuto3 ui
        GameObject.Find("Canvas_Tuto3").GetComponent<Canvas>().enabled = true;

        Animator anim = GameObject.Find("Part4").GetComponent<Animator>();
        anim.SetTime(0);
        anim.Play("tuto4");
        Animator anim2 = GameObject.Find("Part5").GetComponent<Animator>();
        anim2.SetTime(0);
        anim2.Play("tuto4");
    }

    public void close_tuto()
    {
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = true;
        GameObject.Find("Canvas_Tuto3").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = true;
    }



    /// <summary>
    /// Closes both the settings canvas and the character select canvas, so one back button works
    /// from either panel.
    /// </summary>
    public void back_main_menu()
    {
        //close 
        GameObject.Find("Canvas_Settings").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Select").GetComponent<Canvas>().enabled = false;

        //show main menu bars
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = true;
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = true;
    }

    public void show_credits()
    {
        GameObject.Find("Canvas_Credits").GetComponent<Canvas>().enabled = true;
    }

    public void hide_credits()
    {
        GameObject.Find("Canvas_Credits").GetComponent<Canvas>().enabled = false;
    }

    public void settings_off()
    {

        //show main menu bars
        GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = true;

        //close settings ui
        GameObject.Find("Canvas_Settings").GetComponent<Canvas>().enabled = false;
        GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = true; 
    }

    /// <summary>
    /// Achievement and leaderboard screens open only for a signed-in user; otherwise the button
    /// does nothing.
    /// </summary>
    public void achievement_on()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public void leaderboard_on()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void leave_pause()
    {
        // The beep plays on every press, even when the game is not paused and nothing else
        // changes.
        GameObject.Find("_GameEngine").GetComponent<AudioController>().playBip();
        //close pause ui
        if (gamepaused)
        {
            GameObject.Find("Canvas_Pause").GetComponent<Canvas>().enabled = false;
            gamepaused = false;
            Time.timeScale = 1f;
        }
    }

    public void enter_pause()
    {
        GameObject.Find("_GameEngine").GetComponent<AudioController>().playBip();
        if (!gamepaused)
        {
            GameObject.Find("Canvas_Pause").GetComponent<Canvas>().enabled = true;
            UIController.updateLevel();
            UIController.updateCoins();
            UIController.updateGems();
            UIController.updateWorld();
            gamepaused = true;
            // A timeScale of 0 also stalls WaitForSeconds, so the Loading and showing_message
            // coroutines do not finish while the game is paused.
            Time.timeScale = 0f;
        }
    }

    public void mainMenu()
    {
        gamepaused = false;
        // timeScale persists across scene loads, so it is set back to 1 before returning to the
        // scene at build index 1.
        Time.timeScale = 1f;
        GameObject.Find("_GameEngine").GetComponent<AudioController>().playBip();
        // wait_xsecs(2) is called on the _GameEngine object's MenusController and blocks canvas
        // input behind Canvas_Wait; the scene load follows at once without waiting for it.
        GameObject.Find("_GameEngine").GetComponent<MenusController>().wait_xsecs(2);
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Closing half of a message display: after x seconds it hides Canvas_Message and restores
    /// input on the canvas-tagged objects that invoque_showmessage disabled.
    /// </summary>
    IEnumerator showing_message(float x)
    {
        yield return new WaitForSeconds(x);
        GameObject.Find("Canvas_Message").GetComponent<Canvas>().enabled = false;
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("canvas")) {
			obj.GetComponent<GraphicRaycaster> ().enabled = true;
		}
    }

    public void invoque_showmessage() {
		// Input on every canvas-tagged object is turned off while the message shows, so buttons
		// beneath it cannot be pressed.
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("canvas")) {
			obj.GetComponent<GraphicRaycaster> ().enabled = false;
		}
        GameObject.Find("message_text").GetComponent<Text>().text = messg;
        GameObject.Find("Canvas_Message").GetComponent<Canvas>().enabled = true;
        StartCoroutine(showing_message(1.5f));
    }

    /// <summary>
    /// Messages appear 2.2 seconds after this call and stay for 1.5 seconds, about 3.7 seconds from
    /// call to close.
    /// </summary>
    public void show_message(string msg) {
        messg = msg;
        Invoke("invoque_showmessage", 2.2f);
    }

    /// <summary>
    /// Closing half of a loading wait: after x scaled seconds it reloads the active scene if
    /// retry_bool is set, then hides Canvas_Wait and re-enables the raycasters that wait_xsecs
    /// turned off.
    /// </summary>
    IEnumerator Loading(float x)
    {
        yield return new WaitForSeconds(x);

		if (retry_bool) {
			SceneManager.LoadScene (SceneManager.GetActiveScene().name);
		}

        GameObject.Find("Canvas_Wait").GetComponent<Canvas>().enabled = false;
        Debug.Log("Loading desaffiché");
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("canvas"))
        {
            obj.GetComponent<GraphicRaycaster>().enabled = true;
        }

        if (GameObject.Find("Canvas_GameOver") != null && GameObject.Find("Canvas_GameOver").GetComponent<Canvas>().enabled) {
			GameObject.Find ("Canvas_Wait").GetComponent<Canvas> ().enabled = false;
			foreach (GameObject obj in GameObject.FindGameObjectsWithTag ("canvas")) {
				obj.GetComponent<GraphicRaycaster> ().enabled = true;
			}
		}

    }

    /// <summary>
    /// Opens the loading blocker: input goes off and Canvas_Wait comes on, and Loading(x) undoes
    /// both after x seconds.
    /// </summary>
    public void wait_xsecs(float x)
    {

        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("canvas"))
        {
            obj.GetComponent<GraphicRaycaster>().enabled = false;
        }

        GameObject.Find("Canvas_Wait").GetComponent<Canvas>().enabled = true;
        Debug.Log("Start Loading");
        StartCoroutine(Loading(x));
    }

    void Start()
    {

        gamepaused = false;
        messg = string.Empty;
        // The world number from the save is written into world_value when the scene starts.
        GameObject.Find("world_value").GetComponent<Text>().text = string.Empty + SaveController.current_state.world;
    }
}
