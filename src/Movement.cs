/*
 * Platform that, once triggered, moves its Rigidbody2D through LOCATIONS in order, either stopping
 * at the last point or wrapping. It freezes on the plane's death and returns to its start on
 * Reset.
 */
using UnityEngine;

public class Movement : Triggerable
{
    public Vector2[] LOCATIONS;
    public float SPEED;
    public bool LOOP;
    private int destCounter;
    protected Vector2 originalPosition;
    protected bool moving;
    private Rigidbody2D rigidbody;

    // Use this for initialization
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        originalPosition = rigidbody.position;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Velocity is zeroed every physics step so that only MovePosition moves the body.
        rigidbody.velocity = Vector3.zero;
        // The modulo wraps the counter. With 3 locations, a counter of 4 targets index 1.
        Vector2 dest = LOCATIONS[(destCounter % LOCATIONS.Length)];
        if (moving)
        {
            rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, dest, SPEED * Time.fixedDeltaTime));
            if (Vector2.Distance(dest, rigidbody.position) < 0.05)
            {
                // Without LOOP the counter stops at the last index, so the platform stays there;
                // with LOOP it keeps counting and wraps.
                if (destCounter < LOCATIONS.Length - 1 || LOOP)
                {
                    destCounter++;
                }
            }
        }
    }

    public override void TriggerEnter()
    {
        moving = true;
    }

    /// <summary>
    /// Leaving the trigger does nothing, so motion continues until OnDeath or Reset.
    /// </summary>
    public override void TriggerExit()
    {
    }

    public override void Reset()
    {
        destCounter = 0;
        moving = false;
        rigidbody.position = originalPosition;
    }

    public void OnDeath()
    {
        moving = false;
    }
}
