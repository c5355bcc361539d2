/*
 * Refreshes on-screen counters from SaveController.current_state: each method writes one field
 * (coins, gems, world or level) into the Text of every object with the matching tag. Only active
 * tagged objects are found, so hidden labels keep old text until the next refresh.
 */
using UnityEngine;
using UnityEngine.UI;


public static class UIController {
	public static void updateCoins()
	{
		GameObject [] pieces;
		pieces = GameObject.FindGameObjectsWithTag("coin_text");
		foreach (GameObject piece in pieces) {
			piece.GetComponent<Text>().text = string.Empty + SaveController.current_state.coins;
		}
	}

	public static void updateGems()
	{
		GameObject [] pieces;
		pieces = GameObject.FindGameObjectsWithTag("gem_text");
		foreach (GameObject piece in pieces) {
			piece.GetComponent<Text>().text = string.Empty + SaveController.current_state.gems;
		}
	}

	public static void updateWorld()
	{
		GameObject [] pieces;
		pieces = GameObject.FindGameObjectsWithTag("world_text");
		foreach (GameObject piece in pieces) {
			piece.GetComponent<Text>().text = string.Empty + SaveController.current_state.world;
		}
	}

	public static void updateLevel ()
	{
		GameObject [] pieces;
		pieces = GameObject.FindGameObjectsWithTag("level_text");
		foreach (GameObject piece in pieces) {
			piece.GetComponent<Text>().text = string.Empty + SaveController.current_state.level;
		}
	}
}
