/*
 * Handles a tap on a character tile, using the tapped UI object's name as the character key. An
 * unlocked character is simply selected. A locked one is bought if the price shown on it fits the
 * coin balance, then unlocked, selected and reported to Play Games. Both outcomes save through
 * SaveController and switch back to the new-game canvases.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectPlayer : MonoBehaviour {

	/// <summary>
	/// Selected the player (and update the data saved)
	/// </summary>
	public void player_selected()
	{
		// On recupere le prix du perso
		string prix_string = "";
		int prix = 0;
		// The price is read only for locked characters, so unlocked ones keep prix at 0. The first
		// two characters are dropped before parsing, e.g. "$ 150" gives 150; shorter or
		// non-numeric text makes Substring or int.Parse throw.
		if (!SaveController.current_state.isCharacterUnlocked (EventSystem.current.currentSelectedGameObject.name)) {
			prix_string = GameObject.Find (EventSystem.current.currentSelectedGameObject.name).transform.Find ("coins_amount").GetComponent<Text> ().text;
		
			// On retire le $
			prix = int.Parse (prix_string.Substring (2, prix_string.Length - 2));
		}

		if (SaveController.current_state.isCharacterUnlocked (EventSystem.current.currentSelectedGameObject.name)) {
			GameObject SelectImage = GameObject.Find ("select");
			SelectImage.GetComponent<Image> ().enabled = true;
			SelectImage.transform.position = GameObject.Find (EventSystem.current.currentSelectedGameObject.name).transform.position;
			SaveController.current_state.skin = EventSystem.current.currentSelectedGameObject.name;

			SaveController.Save();
			GameObject.Find("Canvas_Select").GetComponent<Canvas>().enabled = false;
			GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = true;
			GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = true;
			Debug.Log("Selectionné");
		}
		else if ((prix <= SaveController.current_state.coins) && !SaveController.current_state.isCharacterUnlocked (EventSystem.current.currentSelectedGameObject.name)) {
			// Reached when prix is at most coins, so an exact balance buys: 150 coins against a
			// price of 150 leaves 0.
			Debug.Log("Acheté");
			if (Social.localUser.authenticated) {
				string eventID = FrugiRessources.event_buy_a_new_character;
				GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent (
					eventID,
					1
				);
				if(EventSystem.current.currentSelectedGameObject.name == "dragon") {
					Social.ReportProgress(FrugiRessources.achievement_ryu, 100.0f, (bool success) => {
					});
				} else if(EventSystem.current.currentSelectedGameObject.name == "cat") {
					Social.ReportProgress(FrugiRessources.achievement_mandragot, 100.0f, (bool success) => {
					});
				} else if(EventSystem.current.currentSelectedGameObject.name == "pumpkin") {
					Social.ReportProgress(FrugiRessources.achievement_jackolantern, 100.0f, (bool success) => {
					});
				}
			}

			// Doit etre achete
			SaveController.current_state.coins = SaveController.current_state.coins - prix;
			// On informe que le perso est debloquer
			GameObject.Find(EventSystem.current.currentSelectedGameObject.name).GetComponent<Image>().sprite =  Resources.Load("Images/"+EventSystem.current.currentSelectedGameObject.name, typeof(Sprite)) as Sprite;
			GameObject.Find (EventSystem.current.currentSelectedGameObject.name).transform.Find ("coins_amount").GetComponent<Text> ().text = "";
			GameObject.Find (EventSystem.current.currentSelectedGameObject.name).transform.Find ("interrogation").GetComponent<Text> ().text = "";
			
			// On selectionne le nouveau perso
			GameObject SelectImage = GameObject.Find ("select");
			SelectImage.GetComponent<Image> ().enabled = true;
			SelectImage.transform.position = GameObject.Find (EventSystem.current.currentSelectedGameObject.name).transform.position;
			SaveController.current_state.skin = EventSystem.current.currentSelectedGameObject.name;

			// On announce au game engine que ce perso a ete choisit
			SaveController.current_state.addCharacter(EventSystem.current.currentSelectedGameObject.name);

			// addCharacter has already run, so the new character counts here; 30 is tested first,
			// so one purchase reports at most one of the two milestones.
			if (Social.localUser.authenticated) {
				if (SaveController.current_state.characters_unlocked.Count >= 30) {
					Social.ReportProgress (FrugiRessources.achievement_30_characters_purchased, 100.0f, (bool success) => {
					});
				}
				else if (SaveController.current_state.characters_unlocked.Count >= 10) {
					Social.ReportProgress (FrugiRessources.achievement_10_characters_purchased, 100.0f, (bool success) => {
					});
				}
			}
			// Saving after the deduction and unlock persists both and, when signed in, sends the
			// new character count and coin balance to the leaderboards.
			SaveController.Save();
			UIController.updateCoins();
			GameObject.Find("Canvas_Select").GetComponent<Canvas>().enabled = false;
			GameObject.Find("Canvas_Bars").GetComponent<Canvas>().enabled = true;
			GameObject.Find("Canvas_Newgame").GetComponent<Canvas>().enabled = true;
		} else {
			// With too few coins the tap is only logged, and the selection canvas stays open.
			Debug.Log("pas assez de thune");
		}
	}
}
