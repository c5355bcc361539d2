/*
 * Button handlers that play a sound through the _GameEngine AudioController, then either quit the
 * application or load the scene at build index 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ScenesController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	public void quitGame() {		
		GameObject.Find ("_GameEngine").GetComponent<AudioController> ().playQuit ();
		Application.Quit ();
	}

	public void newGame() {	
		GameObject.Find ("_GameEngine").GetComponent<AudioController> ().playNew ();
		SceneManager.LoadScene(2);
    }
}
