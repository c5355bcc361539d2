/*
 * Enables the LevelController and GameEngine components on _GameEngine when the scene starts, so
 * both begin running only from this point.
 */
using UnityEngine;


public class GameEngineInitialisation : MonoBehaviour {

    // Use this for initialization
    void Start () {

        GameObject.Find("_GameEngine").GetComponent<LevelController>().enabled = true;
        GameObject.Find("_GameEngine").GetComponent<GameEngine>().enabled = true;


    }

	
}
