/*
 * When a Plane-tagged object enters, asks its PlaneController to accept this checkpoint's spawn
 * transform, and only if it does, plays a sound and recolours the sprite.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

	public GameObject spawnLocation;
    public Color triggeredColor;
    private SpriteRenderer renderer;

	// Use this for initialization
	void Start () {
        renderer = GetComponent<SpriteRenderer>();
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag.Equals ("Plane")
		    && col.gameObject.GetComponent<PlaneController> ().OnCheckpoint (spawnLocation.transform.position, spawnLocation.transform.rotation)) {
			GetComponent<AudioSource> ().Play ();
            renderer.color = triggeredColor;
		}
	}
}
