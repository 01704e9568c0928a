using UnityEngine;

public class Rotate : MonoBehaviour {

    public float SPEED;
    private Rigidbody2D rigidbody;

	// Use this for initialization
	void Start () {
        rigidbody = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        // Set every physics step, so collisions cannot change the spin.
        rigidbody.angularVelocity = SPEED;
	}
}
