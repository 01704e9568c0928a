/*
 * Each frame, puts the camera rig over the plane's x and y while keeping the rig's own z. Until
 * StopAdjustingZoom is called, it also eases the camera's orthographic size toward the zoom for
 * the stored modifier. SetZoomModifier only stores that modifier, while ResetZoom jumps straight
 * to MIN_ZOOM.
 */
using UnityEngine;

public class Follow : MonoBehaviour {
    public PlaneController plane;
    public Camera camera;
    public float MIN_ZOOM;
    public float MAX_ZOOM;
    public float ZOOM_SPEED;

    private float zoomModifier;
    private bool adjustingZoom = true;

    // Update is called once per frame
    void Update () {
        transform.position = new Vector3(plane.transform.position.x, plane.transform.position.y, transform.position.z);
        if (adjustingZoom) {
            // With ZOOM_SPEED 2 and a 0.1 s frame, the size closes 20% of the gap; if that product
            // exceeds 1, Lerp snaps to the target.
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, GetZoom(zoomModifier), ZOOM_SPEED * Time.deltaTime);
        }
    }

    /// <summary>
    /// 0 gives MIN_ZOOM and 1 gives MAX_ZOOM; values outside are held to that range.
    /// </summary>
    public void SetZoomModifier(float zoomModifier) {
        this.zoomModifier = zoomModifier;
    }

    public void ResetZoom() {
        zoomModifier = 0f;
        camera.orthographicSize = GetZoom(zoomModifier);
    }

    public void StopAdjustingZoom() {
        adjustingZoom = false;
    }

    float GetZoom(float zoomModifier) {
        return Mathf.Lerp(MIN_ZOOM, MAX_ZOOM, zoomModifier);
    }
}
