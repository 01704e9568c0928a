/*
 * Once triggered is set, flips the sprite's visibility every BLINK_TIME seconds. Subtracting
 * BLINK_TIME, rather than zeroing the timer, carries a long frame's overshoot into the next
 * interval.
 */
using UnityEngine;

public class Blink : MonoBehaviour {

    public float BLINK_TIME;
    public bool triggered;
    private SpriteRenderer renderer;
    private float blinkTimer;

    // Use this for initialization
    void Start () {
        renderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update () {
        if (!triggered) return;

        blinkTimer += Time.deltaTime;
        if (blinkTimer >= BLINK_TIME) {
            blinkTimer -= BLINK_TIME;
            renderer.enabled = !renderer.enabled;
        }
    }
}
