using UnityEngine;

public class Sweep : Movement {
    public void OnCheckpoint(Vector2 transform) {
        Debug.Log("On Checkpoint");
        transform.y = originalPosition.y;
        originalPosition = transform + Vector2.left * 2;
    }
}
