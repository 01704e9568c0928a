/*
 * Plays a sound and starts the child Blink when a Plane-tagged object enters and its OnEnd
 * accepts.
 */
using UnityEngine;

public class GoalController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag.Equals("Plane") 
		    && col.gameObject.GetComponent<PlaneController>().OnEnd()) {
			GetComponent<AudioSource>().Play();
			GetComponentInChildren<Blink>().triggered = true;
		}
	}
}
