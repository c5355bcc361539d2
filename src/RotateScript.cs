using UnityEngine;

public class RotateScript : UnityEngine.MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Spins clockwise at 200 degrees per second, independent of frame rate.
		transform.Rotate(-Vector3.forward * Time.deltaTime * 200);
	}
}
