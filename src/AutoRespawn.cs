/*
 * Brings the plane back to its starting position and rotation eight seconds after it is found
 * dead.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof (PlaneController))]
public class AutoRespawn : MonoBehaviour {

	private Vector3 pos;
	private Quaternion rot;
	private PlaneController plane;
	private bool waiting;

	// Use this for initialization
	void Start() {
		plane = GetComponent<PlaneController>();
		pos = plane.gameObject.transform.position;
		rot = plane.gameObject.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if (!plane.GetAlive () && !waiting) {
			Invoke("Respawn", 8f);
			// The flag stops Update from scheduling another Respawn on every frame while the plane
			// stays dead.
			waiting = true;
		}
	}

	void Respawn() {
		waiting = false;
		plane.SetAlive (true);
		plane.Respawned ();
		plane.gameObject.transform.position = pos;
		plane.gameObject.transform.rotation = rot;
	}
}
