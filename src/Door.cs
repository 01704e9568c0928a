/*
 * Door that slides between its placed position and a spot offset by its own height along its up
 * axis, driven by trigger enter and exit and restored on Reset.
 */
using UnityEngine;

public class Door : Triggerable {

    public bool closed;
    public bool CLOSE_WHEN_NOT_TRIGGERED;
    private bool initState;
	private bool moving;
    public float MOVE_SPEED;
	private Vector3 posInit;
	
	// Use this for initialization
	void Start () {
		posInit = transform.position;
        initState = closed;
		if (!closed) {
			// The offset is localScale.y units against transform.up, so a y scale of 2 moves it 2
			// units back along its own up axis.
			transform.position = posInit - transform.localScale.y * transform.up;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (moving) {
			if (closed) {
				transform.position = Vector3.MoveTowards (transform.position, posInit - transform.localScale.y * transform.up, MOVE_SPEED * Time.deltaTime);
			} else {
				transform.position = Vector3.MoveTowards (transform.position, posInit, MOVE_SPEED * Time.deltaTime);
			}
		}
	}

	public override void TriggerEnter() {
        closed = true;
        moving = true;
	}

	public override void TriggerExit() {
        closed = false;
        // With CLOSE_WHEN_NOT_TRIGGERED false, exit stops all motion and the door stays wherever
        // it has got to.
        moving = CLOSE_WHEN_NOT_TRIGGERED;
	}
    
    /// <summary>
    /// Snaps straight to the state it started the level in, with no sliding.
    /// </summary>
    public override void Reset()
    {
        Debug.Log("Reset");
        closed = initState;
        moving = false;
        if (!closed)
        {
            transform.position = posInit - transform.localScale.y * transform.up;
        }
        else
        {
            transform.position = posInit;
        }
    }
}
