/*
 * Star pickup: when a living plane enters, it plays its sound, reports itself through the plane
 * and hides; PlaneFailed brings it back.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class StarController : MonoBehaviour {
    public AudioSource starSound;

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag.Equals("Plane")) {
            PlaneController plane = col.gameObject.GetComponent<PlaneController>();
            if (plane.GetAlive()) {
                Debug.Log("Playing");
                // Played from a separate copy so the sound outlives the star's deactivation; the
                // copy is destroyed after the clip's length.
                AudioSource sound = Instantiate(starSound);
                sound.Play();
                Destroy(sound.gameObject, sound.clip.length);
                
                plane.CollectStar(this);
                gameObject.SetActive(false);
            }
        }
    }

    public void PlaneFailed() {
        gameObject.SetActive(true);
    }
}
