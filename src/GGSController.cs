using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SceneManagement;

/*
 * Assign achievements and save to this API
 */
public class GGSController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {

        ////////////////////////Google Play game Service/////////////////////
        //Google Play Game Service is data connection
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        // InitializeInstance has to come before Activate for the saved-games configuration to
        // apply.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        connectToGoogleServices();

    }

    public void newGame()
    {
        SceneManager.LoadScene(1);
    }

    public void connectToGoogleServices ()
	{
		if (!Social.localUser.authenticated) {
			// The scene loads whether sign-in succeeds or fails; a user who is already signed in
			// gets no scene load from here.
			Social.localUser.Authenticate ((bool success) => {
				// newGame runs once the 4-second wait is over.
				StartCoroutine (Loading ());
			});
		}
	}
	
    IEnumerator Loading()
	{
	        yield return new WaitForSeconds(4f);
	        newGame ();
	}



}
