/*
 * Makes an object pulse in size: starting from 0.4, it grows while zoomUp is true and shrinks
 * while it is false, and coroutines flip the flag after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZoomScript : MonoBehaviour {

	private IEnumerator zoom;
	private bool zoomUp;
	private float start_size = 0.4f;

	// Zoom -
	IEnumerator Smaller(float waitTime)
	{
		// Each coroutine applies one step of 0.5 × deltaTime per axis, and Update starts a new one
		// every frame, so the scale changes about 0.5 per second.
		transform.localScale -= new Vector3 (0.5f, 0.5f, 0.5f) * Time.deltaTime;
		while(!zoomUp)
		{
			yield return new WaitForSeconds (waitTime);
			zoomUp = true;

		}
	}

	IEnumerator Bigger(float waitTime)
	{
		transform.localScale += new Vector3 (0.5f, 0.5f, 0.5f) * Time.deltaTime;
		while(zoomUp)
		{
			yield return new WaitForSeconds (waitTime);
			zoomUp = false;
			
		}
	}

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3 (start_size, start_size, start_size);
		zoomUp = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (zoomUp) {
			zoom =Bigger (0.3f);
			StartCoroutine (zoom);
		} else {
			zoom = Smaller (0.3f);
			StartCoroutine (zoom);
		}
	}
}
