/*
 * Moves the stored origin to two units left of the checkpoint, keeping its own height.
 */
using UnityEngine;

public class Sweep : Movement {
    public void OnCheckpoint(Vector2 spawnPosition) {
        Debug.Log("On Checkpoint");
        spawnPosition.y = originalPosition.y;
        originalPosition = spawnPosition + Vector2.left * 2;
    }
}
