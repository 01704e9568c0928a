/*
 * Shakes the camera by moving its local x and y to random offsets every 0.05 seconds for a set
 * time, then recentres it while keeping its z.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    private float intensity;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Shake(float intensity, float time)
    {
        Debug.Log("Shake");
        this.intensity = intensity;
        // Calling Shake again mid-shake adds a second repeating invoke, and the first
        // ReturnToCenter cancels every MoveCamera invoke at once.
        InvokeRepeating("MoveCamera", 0f, 0.05f);
        Invoke("ReturnToCenter", time);
    }

    void MoveCamera()
    {
        float x = Random.Range(-intensity, intensity);
        float y = Random.Range(-intensity, intensity);
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    void ReturnToCenter()
    {
        CancelInvoke("MoveCamera");
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
    }

}
