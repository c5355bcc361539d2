using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShakeScript : MonoBehaviour {

	private IEnumerator rotate;
	private bool toTheLeft;

	//Rotates to the left
	IEnumerator rotateGauche(float waitTime){
		// One step per coroutine, scaled by frame time: 200 degrees per second.
		transform.Rotate(Vector3.forward * Time.deltaTime * 200f);
		while (toTheLeft) {
			yield return new WaitForSeconds (waitTime);
			toTheLeft = false;
		}
	}

	//Rotates to the right
	IEnumerator rotateDroite(float waitTime){
		transform.Rotate(Vector3.back * Time.deltaTime * 200f);
		while (!toTheLeft) {
			yield return new WaitForSeconds (waitTime);
			toTheLeft = true;
		}
	}

	// Use this for initialization
	void Start () {
		toTheLeft = false;
	}
	
	// Update is called once per frame
	void Update () {
		// A new coroutine starts every frame and rotates once. The direction flag flips 0.75 s
		// after a coroutine started.
		if (toTheLeft) {
			rotate = rotateGauche (0.75f);
			StartCoroutine (rotate);
		} else {
			rotate = rotateDroite (0.75f);
			StartCoroutine (rotate);
		}




	}
}
