/*
 * Keeps the shared game state (a DataController in current_state) in a binary file under the
 * persistent data path and, when signed in, in a Play Games cloud save named FrugiSave. When
 * signed in, Save reports leaderboard scores and then writes both copies. Load prefers the cloud
 * copy and falls back to the local file. Cloud work is a chain of callbacks (open, read, then
 * write or deserialize) that share the opened save through currentGame.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;


public static class SaveController {
	// static current game state
	public static DataController current_state = null;
	// currently opened cloud saved game
	private static ISavedGameMetadata currentGame = null;

	// ----------------------------
	// Local + Cloud Saving methods
	// ----------------------------
	public static void Save()
	{
		// SaveCloud only starts asynchronous requests, so errors raised later inside its callbacks
		// are not caught here; this catch covers score reporting, starting the cloud open and the
		// local write.
		try {
			// Les achievements et les leadersboards
			if (Social.localUser.authenticated) {
				reportScores();
			}
			
			// Save in Cloud
			if (Social.localUser.authenticated) {
				// SaveLocal does not wait for the cloud chain, and the cloud bytes are serialized
				// only when its read callback runs, so they reflect current_state at that moment.
				SaveCloud();
				SaveLocal();
			} else {
				SaveLocal();
			}
			
			GameObject.Find ("_GameEngine").GetComponent<MenusController> ().wait_xsecs (2.0f);
		} catch {
			GameObject.Find ("_GameEngine").GetComponent<MenusController> ().wait_xsecs (2.0f);
			GameObject.Find ("_GameEngine").GetComponent<MenusController> ().show_message ("Saving error!");
		} 
	}

	// -------------
	// Loaders Logic
	// -------------
	public static void Load()
	{
		
		// When signed in, the result arrives later through LoadCloud's callbacks, which fall back
		// to LoadLocal themselves.
		try {
			if (Social.localUser.authenticated) {
				// Load in Cloud
				LoadCloud ();	
			} else {
				// Load locally
				LoadLocal ();
			}
			
			GameObject.Find ("_GameEngine").GetComponent<MenusController> ().wait_xsecs (2.0f);
		} catch {
			GameObject.Find ("_GameEngine").GetComponent<MenusController> ().wait_xsecs (2.0f);
			GameObject.Find ("_GameEngine").GetComponent<MenusController> ().show_message ("Loading error!");
			GameObject.Find ("_GameEngine").GetComponent<InitData> ().initFunction ();
		}
	}

	// --------------------------------
	// Cloud & Persistant Saving Methods
	// --------------------------------
	public static void SaveLocal() {
		// Both branches write the same file; the else branch first creates the folder. File.Create
		// truncates, so each call replaces the whole save.
		if (Directory.Exists (Application.persistentDataPath + "/sauvegardes")) {
			BinaryFormatter bf = new BinaryFormatter ();
			using (FileStream file = File.Create (Application.persistentDataPath + "/sauvegardes/savedGames.gd")) {
				bf.Serialize (file, SaveController.current_state);
			}
		} else {
			Directory.CreateDirectory (Application.persistentDataPath + "/sauvegardes");
			BinaryFormatter bf = new BinaryFormatter ();
			using (FileStream file = File.Create (Application.persistentDataPath + "/sauvegardes/savedGames.gd")) {
				bf.Serialize (file, SaveController.current_state);
			}
		}
	}
	
	public static void LoadLocal() {
		// current_state is assigned only after Deserialize returns, so a missing or unreadable
		// file leaves it unchanged and the error is swallowed.
		try {
			if (File.Exists (Application.persistentDataPath + "/sauvegardes/savedGames.gd")) {
				BinaryFormatter bf = new BinaryFormatter ();
				using (FileStream file = File.Open (Application.persistentDataPath + "/sauvegardes/savedGames.gd", FileMode.Open)) {
					SaveController.current_state = (DataController)bf.Deserialize (file);
				}
			} 
		} catch {
		}
		GameObject.Find ("_GameEngine").GetComponent<InitData> ().initFunction ();
	}

	public static void ReadSavedGame(string filename, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution (filename, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, callback);
	}
	
	
	/// <summary>
	/// Adds one minute to the recorded play time per commit (42.5 minutes becomes 43.5) and stamps
	/// the description with the local time.
	/// </summary>
	public static void WriteSavedGame(ISavedGameMetadata game, byte[] savedData, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		builder = builder.WithUpdatedPlayedTime(TimeSpan.FromMinutes(game.TotalTimePlayed.TotalMinutes + 1))
			.WithUpdatedDescription("Saved at: " + System.DateTime.Now);
		SavedGameMetadataUpdate updatedMetadata = builder.Build ();
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.CommitUpdate (game, updatedMetadata, savedData, callback);
	}
	
	/// <summary>
	/// The bytes read are ignored; any non-success status ends the chain silently and the write
	/// result is discarded.
	/// </summary>
	public static void SaveCloud() {
		System.Action<SavedGameRequestStatus, ISavedGameMetadata> writeCallback = (SavedGameRequestStatus status, ISavedGameMetadata game) => {
		};
		
		System.Action<SavedGameRequestStatus, byte[]> readBinaryCallback = (SavedGameRequestStatus status, byte[] data) => {
			if (status == SavedGameRequestStatus.Success) {
				WriteSavedGame(currentGame, SaveController.GetSaveString(), writeCallback);
			} 
		};
		
		System.Action<SavedGameRequestStatus, ISavedGameMetadata> readCallback = (SavedGameRequestStatus status, ISavedGameMetadata game) => {
			if (status == SavedGameRequestStatus.Success) {
				currentGame = game;
				PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, readBinaryCallback);
			}    
		};
		
		ReadSavedGame ("FrugiSave", readCallback);
	}
	
	/// <summary>
	/// Every failure (open, read or deserialize) falls back to LoadLocal, which also reinitialises.
	/// </summary>
	public static void LoadCloud() {
		if (Social.localUser.authenticated) {
			System.Action<SavedGameRequestStatus, byte[]> readBinaryCallback = (SavedGameRequestStatus status, byte[] data) => {
				if (status == SavedGameRequestStatus.Success) {
					try {
						SaveController.LoadFromString (data);
						GameObject.Find ("_GameEngine").GetComponent<InitData> ().initFunction ();
					} catch (Exception e) {
						// An empty or unreadable cloud save leaves the local file in force.
						LoadLocal ();
						Debug.LogError("Failed to read binary data: " + e);
					}
				} else {
					LoadLocal ();
				}
			};
			
			System.Action<SavedGameRequestStatus, ISavedGameMetadata> readCallback = (SavedGameRequestStatus status, ISavedGameMetadata game) => {
				if (status == SavedGameRequestStatus.Success) {
					currentGame = game;
					PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, readBinaryCallback);
				} else {
					LoadLocal ();
				}
			};
			
			ReadSavedGame ("FrugiSave", readCallback);
		}
	}

	public static byte[] GetSaveString() {
		BinaryFormatter bf = new BinaryFormatter ();
		using (MemoryStream ms = new MemoryStream ()) {
			bf.Serialize (ms, SaveController.current_state);
			ms.Flush ();
			return ms.ToArray();
		}
	}

	/// <summary>
	/// current_state changes only if deserialization and the cast both succeed; otherwise the
	/// exception reaches the caller.
	/// </summary>
	public static void LoadFromString(byte[] data) {
		using (MemoryStream m = new MemoryStream (data)) {
			BinaryFormatter bf = new BinaryFormatter ();
			SaveController.current_state = (DataController)bf.Deserialize (m);
		}
	}

	// -------------------------------
	// Report Scores to Leaderboards
	// -------------------------------
	public static void reportScores() {

			// Leaderboards
			if (Social.localUser.authenticated) {
				// Scores are the unlocked-character count and the coin balance; the success flag
				// is ignored, so a failed report is not retried.
				Social.ReportScore (SaveController.current_state.characters_unlocked.Count, FrugiRessources.leaderboard_characters_collection, (bool success) => {
				});
			}
		if (Social.localUser.authenticated) {
			Social.ReportScore(SaveController.current_state.coins, FrugiRessources.leaderboard_richest_players, (bool success) => {
			});
			}
	}

}
