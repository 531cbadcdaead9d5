/*
 * Shows the logo for ShowLogoTime seconds after Start, then removes itself and enables the
 * SceneLoader on the same object.
 */
using UnityEngine;

public class SplashSequence : MonoBehaviour {

	public float ShowLogoTime;
	public string ThisIsText;
	float started;

	// Use this for initialization
	void Start () {
		started = Time.time;
	}
	
	// Update is called once per frame
	void Update () {

		if (Time.time - started > ShowLogoTime) {
			
			// Unity destroys the component after this frame's update, so the next line still runs.
			Destroy(this);
			GetComponent<SceneLoader>().enabled = true;
		}
	}
}
