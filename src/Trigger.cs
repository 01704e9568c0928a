/*
 * Switch pad: when the plane enters, it fires TriggerEnter on every target and recolors; when
 * released, it fires TriggerExit and restores the starting color. Without toggle it holds only
 * while the plane is inside; with toggle each entry flips the state. Reset returns to the default
 * state.
 */
using UnityEngine;

public class Trigger : MonoBehaviour {
    public bool TRIGGERED_BY_DEFAULT;
    public Color TRIGGERED_COLOR;

    private Color defaultColor;
    private SpriteRenderer renderer;
    public Triggerable[] targets;
    public bool toggle;

    private bool triggered;
    private int contactCounts;

    void Start () {
        // A SpriteRenderer is required: its starting color is kept as the released color.
        renderer = GetComponent<SpriteRenderer>();

        defaultColor = renderer.color;

        triggered = TRIGGERED_BY_DEFAULT;
        if (triggered) {
            DoTrigger();
        }
    }

    public void OnTriggerEnter2D(Collider2D col) {
        if (!col.gameObject.tag.Equals("Plane")) return;

        if (toggle) {
            if (triggered) {
                ReleaseTrigger();
            } else {
                DoTrigger();
            }
        } else {
            DoTrigger();
        }
    }

    public void OnTriggerExit2D(Collider2D col) {
        if (!col.gameObject.tag.Equals("Plane")) return;

        if (!toggle) {
            ReleaseTrigger();
        }
    }

    private void DoTrigger() {
        triggered = true;
        foreach (Triggerable target in targets) {
            target.TriggerEnter();
        }
        renderer.color = TRIGGERED_COLOR;
    }

    private void ReleaseTrigger() {
        triggered = false;
        foreach (Triggerable target in targets) {
            target.TriggerExit();
        }
        renderer.color = defaultColor;
    }

    public void Reset() {
        if (TRIGGERED_BY_DEFAULT) {
            DoTrigger();
        } else if (!toggle || triggered) {
            ReleaseTrigger();
        }
    }
}
