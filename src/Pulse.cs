/*
 * Grows the object toward maxScale and shrinks it toward minScale at rate units per second,
 * turning around once a target is reached exactly, which MoveTowards ensures it eventually is.
 */
using System;
using UnityEngine;

public class Pulse : MonoBehaviour {
    public Vector3 maxScale;
    public Vector3 minScale;
    public float rate;
    private bool shrinking;

    void Update() {
        if (shrinking) {
            transform.localScale = Vector3.MoveTowards(transform.localScale, minScale, rate * Time.deltaTime);
            if (transform.localScale.Equals(minScale)) {
                shrinking = false;
            }
        }
        // Not an else: a frame that reaches minScale starts growing again in that same frame.
        if (!shrinking) {
            transform.localScale = Vector3.MoveTowards(transform.localScale, maxScale, rate * Time.deltaTime);
            if (transform.localScale.Equals(maxScale)) {
                shrinking = true;
            }
        }
    }
}
