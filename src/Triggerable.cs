/*
 * Base for objects a Trigger drives, on press and on release, plus a reset.
 */
using UnityEngine;

public abstract class Triggerable : MonoBehaviour {

    public abstract void TriggerEnter();
    public abstract void TriggerExit();
    public abstract void Reset();
}
