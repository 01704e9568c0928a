/*
 * Wind zone: a plane entering gets this zone's force, speed cap and spin; leaving resets it to
 * zero force, no cap and no spin.
 */
using UnityEngine;

public class Wind : MonoBehaviour {

	public Vector2 force;
    public float MAX_SPEED;
    public float ROTATION_SPEED;

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag.Equals("Plane")) {
            col.gameObject.GetComponent<PlaneController>().ApplyWind(force, MAX_SPEED, ROTATION_SPEED);
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.gameObject.tag.Equals("Plane")) {
            col.gameObject.GetComponent<PlaneController>().ApplyWind(Vector2.zero, float.PositiveInfinity, 0f);
        }
    }
}
