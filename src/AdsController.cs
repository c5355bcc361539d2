/*
 * Initializes Unity Ads when the component wakes and offers a rewarded video. When a player
 * watches the video to the end, it grants one gem and reports a Google Play gem achievement if the
 * player is signed in. It then resets the level's fail counter, hides whichever reward button the
 * scene has, refreshes the coin and gem display and saves. A skipped or failed ad is only logged.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Advertisements;//Use for show some Ads

using GooglePlayGames;//Use for achievements
using GooglePlayGames.BasicApi;//Use for achievements


public class AdsController : MonoBehaviour
{
    void Awake()
    {
        Advertisement.Initialize(Advertisement.gameId);
    }

    public void ShowRewardedAd()
    {
        // Nothing is shown and no event is counted unless the "rewardedVideo" placement is ready;
        // otherwise the method only prints.
        if (Advertisement.IsReady("rewardedVideo"))
        {

            // The watch event is counted before the ad is shown, so it counts even if the player
            // later skips the video.
            if (Social.localUser.authenticated)
			{
				//Event/compt
				string eventId = FrugiRessources.event_watch_a_video;
				PlayGamesPlatform.Instance.Events.IncrementEvent(eventId, 1);
			}

            // HandleShowResult receives the outcome once the ad closes, not during this call.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
		else
		{
			print ("not ready");
		
		}
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                SaveController.current_state.gems += 1;


                //Achievement/compt
                if (Social.localUser.authenticated)
                {
					// At most one achievement is reported per reward: at 300 gems or more only the
					// 300 one, from 100 to 299 the 100 one. For example, going from 99 to 100 gems
					// reports the 100-gem achievement.
					if(SaveController.current_state.gems >= 300)
					{
						Social.ReportProgress(FrugiRessources.achievement_300_gems_obtained, 100.0f, (bool success) =>
							{
								//do nothing...Maybe use it for something
							});
					
					}
					else if(SaveController.current_state.gems >= 100)
					{
                		Social.ReportProgress(FrugiRessources.achievement_100_gems_obtained, 100.0f, (bool success) =>
                     		{
                        		//do nothing...Maybe use it for something
                     		});
					}
                }


                // EnemyController raises fail_count on each death and shows the free-gem button
                // from the fourth death on, so resetting it hides the offer until three more
                // deaths.
                LevelController.fail_count = 0;
                //update button from free to payment.
                if (GameObject.Find("pub_button") != null)
                {
                    GameObject.Find("pub_button").GetComponent<Image>().enabled = false;
                    GameObject.Find("pub_text").GetComponent<Text>().text = string.Empty;
                    GameObject.Find("pub_diamond").GetComponent<Image>().enabled = false;
                }
                else
                {
                    GameObject.Find("pub_button_main").GetComponent<Image>().enabled = false;
                    GameObject.Find("pub_button_image").GetComponent<Image>().enabled = false;
                }

                //update coins/GEMS bar
                UIController.updateCoins();
                UIController.updateGems();
                //save game state
                SaveController.Save();
                // Expects an object named _GameEngine carrying a MenusController.
                GameObject.Find("_GameEngine").GetComponent<MenusController>().show_message("Congrats you've just got 1 Gem!");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }



}
