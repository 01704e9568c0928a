/*
 * Flies the player's plane: Update latches mouse-button or space input into held and released
 * flags, and FixedUpdate uses them to set drag, engine volume, thrust, nose rotation, wind and a
 * speed limit. Collision callbacks decide from the contact normal whether the plane is landing,
 * and blow it up on a "Death" tag or an impulse above the matching threshold. Checkpoints, finish
 * lines, stars and wind zones call the public methods. The alive flag gates flight physics,
 * explosions, checkpoints and finishing, so once it is false only drag and the fading engine sound
 * keep updating.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlaneController : MonoBehaviour {
    public GameManager gameManager;
    public ParticleSystem confetti;
    
    [Header("Audio")]
    public float MIN_FLIGHT_VOLUME;
    public float FLIGHT_VOLUME;
    public float VOLUME_VELOCITY;
    public AudioSource planeNoise;
    public AudioSource[] crashNoise;
    public float[] CRASH_PITCH_OPTIONS;
    
    [Header("Smoke")]
    public ParticleSystem smoke;
    public Vector3 SMOKE_SPAWN_OFFSET;
    public float TIME_BETWEEN_SMOKE;
    /// <summary>
    /// Counts fixed time toward the next smoke puff; AddSmoke restarts it at a random,
    /// speed-dependent value.
    /// </summary>
    private float smokeTimer;

    [Header("Flight")]
    public float MAX_VELOCITY;
    public float MAX_ANGULAR_VELOCITY;
    public float MIN_VELOCITY;
    public float VELOCITY_DAMPEN_SPEED;
    public float ALWAYS_FORCE;
    public float BURST_FORCE;
    public float NORMAL_FORCE;
    public float DOWN_TORQUE;
    public float ROTATE_UP_SPEED;
    public float SWING_RATE;
    
    [Header("Collisions")]
    public GameObject Splat;
    public float LAND_ANGLE_MIN;
    public float LAND_ANGLE_MAX;
    public float COLLISION_RESISTANCE;
    public float LANDING_COLLISION_RESISTANCE;
    public float COLLISION_REBOUND_MODIFIER;
    public float SHAKE_INTENSITY;
    public float SHAKE_TIME;
    
    [Header("On Ground")]
    public GameObject bottomSide;
    public float ON_GROUND_DRAG;
    public float SPEED_TO_LIFT_OFF;
    public float ON_GROUND_NORMAL_FORCE;
    public float ON_GROUND_BURST_FORCE;
    

    private Rigidbody2D rigidbody;
    private CameraShake shake;
    private bool inputDown;
    /// <summary>
    /// Latched by Update and cleared by FixedUpdate, so a release between two physics steps still
    /// fires one burst.
    /// </summary>
    private bool inputReleased;
    private bool alive = true;
    private bool onGround;
    /// <summary>
    /// Drag read at Start, restored whenever ground dampening is off.
    /// </summary>
    private float baseDrag;

    private Vector2 wind = Vector2.zero;
    /// <summary>
    /// Infinity means no wind cap, so Mathf.Min in FixedUpdate leaves MAX_VELOCITY in charge.
    /// </summary>
    private float windMaxSpeed = float.PositiveInfinity;
    private float windRotationSpeed;

	// Use this for initialization
	void Start () {
	    rigidbody = GetComponent<Rigidbody2D>();

	    baseDrag = rigidbody.drag;
	    if (gameManager != null) {
	        gameManager.PlayerGotCheckpoint();
	    }

	    // Camera.main must carry a CameraShake, because Explode calls it without a null check.
	    shake = Camera.main.GetComponent<CameraShake>();
	}
	
	// Update is called once per frame
	void Update () {
	    // Must run before inputDown is refreshed: it compares last frame's held state with the
	    // current one and ORs the result in, so the release stays set until FixedUpdate consumes
	    // it.
	    inputReleased |= inputDown && !(Input.GetMouseButton(0) || Input.GetKey("space"));
	    inputDown = Input.GetMouseButton(0) || Input.GetKey("space");
	}

    void OnCollisionEnter2D(Collision2D collision) {
        if (!alive) return;

        GameObject collider = collision.gameObject;
        bool doExplode = false;
        // A "Death" tag explodes at any impulse; otherwise only the first contact's impulse is
        // tested, against the landing threshold when the contact counts as ground.
        if (collider.tag == "Death") {
            doExplode = true;
        } else if (!OnGround(collision)) {
            doExplode = collision.GetContact(0).normalImpulse > COLLISION_RESISTANCE;
        } else {
            doExplode = collision.GetContact(0).normalImpulse > LANDING_COLLISION_RESISTANCE;
        }

	    if (doExplode) {
	        Explode(collision);
            return;
        }
    }

    void OnCollisionStay2D(Collision2D collision) {
        // Recomputed every frame of contact; OnCollisionExit2D clears it.
        onGround = OnGround(collision);
    }

    bool OnGround(Collision2D collision) {
        float bottomDist = bottomSide.transform.localPosition.magnitude;
        // Starts true only when a raycast from the plane along the bottomSide offset, rotated into
        // world space, reports no hit.
        bool result = !Physics.Raycast(transform.position, transform.rotation * bottomSide.transform.localPosition);
	    // Angle of the contact normal from straight up, shifted by 180 and wrapped: a flat floor
	    // normal (0,1) gives 0 - 180 = -180, wrapped to 180; a wall normal (-1,0) gives 90 - 180 =
	    // -90, wrapped to 270.
	    float playerAngle = Clamp0360(Mathf.Rad2Deg * (Mathf.Atan2(-collision.GetContact(0).normal.x, collision.GetContact(0).normal.y)) - 180f);
        // The landing-angle window applies only while alive.
        if (alive) {
            if (playerAngle < LAND_ANGLE_MIN || playerAngle > LAND_ANGLE_MAX) {
                result = false;
            }
        }

        return result;
    }

    void OnCollisionExit2D(Collision2D collision) {
        onGround = false;
    }

    private void Explode(Collision2D collision) {
        // Splat is moved before each Instantiate so each of the three copies gets its own jitter
        // of up to 0.2 units and a random spin.
        for (int i = 0; i < 3; i++) {
            Splat.transform.position = new Vector2(transform.position.x + Random.Range(-0.2f, 0.2f), transform.position.y + Random.Range(-0.2f, 0.2f));
            Splat.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360));
            Instantiate(Splat);
        }
        shake.Shake(SHAKE_INTENSITY, SHAKE_TIME);
        // Rebound pushes along the contact normal, scaled by how hard the hit was.
        rigidbody.AddForce(COLLISION_REBOUND_MODIFIER * collision.GetContact(0).normalImpulse * collision.GetContact(0).normal);

        // Both arrays must be non-empty: Random.Range(0, 0) returns 0 and indexing an empty array
        // throws.
        AudioSource sound = crashNoise[Random.Range(0, crashNoise.Length)];
        sound.pitch = CRASH_PITCH_OPTIONS[Random.Range(0, CRASH_PITCH_OPTIONS.Length)];
        sound.Play();
	    Die();
    }

    private void Die() {
        SetAlive(false);
        if (gameManager != null) {
            gameManager.PlayerDied();
        }
    }

	void FixedUpdate () {
	    // On the ground with no input the plane brakes with ON_GROUND_DRAG and skips velocity
	    // reshaping and smoke.
	    bool groundDampen = onGround && !inputDown;
        if (groundDampen) {
            rigidbody.drag = ON_GROUND_DRAG;
        } else {
            rigidbody.drag = baseDrag;
        }

        if (inputDown && alive) {
            // Eases volume a fraction of the way each step: at volume 0, target 1, VOLUME_VELOCITY
            // 5 and a 0.02 s step it goes 0.1, then 0.19.
            planeNoise.volume = Mathf.Lerp(planeNoise.volume, FLIGHT_VOLUME, VOLUME_VELOCITY * Time.fixedDeltaTime);
        } else if (alive && !onGround) {
            planeNoise.volume = Mathf.Lerp(planeNoise.volume, MIN_FLIGHT_VOLUME, VOLUME_VELOCITY * Time.fixedDeltaTime);
        } else {
            planeNoise.volume = Mathf.Lerp(planeNoise.volume, 0f, VOLUME_VELOCITY * Time.fixedDeltaTime);
	    }

        if (!alive) return;

        Vector2 up = transform.up;

        // Sampled before this step's forces; it is adjusted below and then written back as the new
        // speed.
        float currentVelocity = rigidbody.velocity.magnitude;

        // Continuous forces are scaled by the timestep; the release bursts below are not, because
        // they apply once.
        rigidbody.AddForce(ALWAYS_FORCE * up * Time.fixedDeltaTime);
        if (inputReleased) {
            inputReleased = false;
            if (onGround) {
                rigidbody.AddForce(ON_GROUND_BURST_FORCE * up);
            } else {
                rigidbody.AddForce(BURST_FORCE * up);
            }
        }
        if (inputDown) {
            if (onGround) {
                rigidbody.AddForce(ON_GROUND_NORMAL_FORCE * Time.fixedDeltaTime * up);
            } else {
                rigidbody.AddForce(NORMAL_FORCE * Time.fixedDeltaTime * up);
            }
        }

        // On the ground the nose lifts only once speed reaches SPEED_TO_LIFT_OFF.
        if (inputDown && (!onGround || currentVelocity >= SPEED_TO_LIFT_OFF)) {
            rigidbody.angularVelocity = ROTATE_UP_SPEED * Time.fixedDeltaTime;
        }
        if (!inputDown && !onGround) {
            int multiplier = -1;
            float angle = Clamp0360(transform.rotation.eulerAngles.z);
            // Nose-down torque: angles in (0,180) turn positive, all others negative, with
            // strength |angle-180|/180, so 90 gives 0.5 and 180 gives 0.
            if (angle > 0 && angle < 180) {
                multiplier = 1;
            }
            float rotationMult = Mathf.Abs(angle - 180) / 180;
            rigidbody.AddTorque(multiplier * DOWN_TORQUE * Time.fixedDeltaTime * rotationMult);
            // The cap also shrinks with rotationMult: MAX_ANGULAR_VELOCITY 200 at angle 90 caps at
            // 100.
            if (rigidbody.angularVelocity > MAX_ANGULAR_VELOCITY) {
                rigidbody.angularVelocity = MAX_ANGULAR_VELOCITY * rotationMult;
            } else if (rigidbody.angularVelocity < -MAX_ANGULAR_VELOCITY) {
                rigidbody.angularVelocity = -MAX_ANGULAR_VELOCITY * rotationMult;
            }
        }

        // Wind acts as an acceleration on velocity and on spin.
        rigidbody.velocity += wind * Time.fixedDeltaTime;
        rigidbody.angularVelocity += windRotationSpeed * Time.fixedDeltaTime;

        float max = Mathf.Min(MAX_VELOCITY, windMaxSpeed);
        if (currentVelocity > max) {
            // Speed eases toward a bound rather than snapping: 12 with max 10,
            // VELOCITY_DAMPEN_SPEED 5 and a 0.02 s step becomes 11.8.
            currentVelocity = Mathf.Lerp(currentVelocity, max, VELOCITY_DAMPEN_SPEED * Time.fixedDeltaTime);
        } else if (currentVelocity < MIN_VELOCITY) {
            currentVelocity = Mathf.Lerp(currentVelocity, MIN_VELOCITY, VELOCITY_DAMPEN_SPEED * Time.fixedDeltaTime);
        }
        if (!groundDampen && rigidbody.velocity.magnitude != 0.0f) {
            // SWING_RATE splits the speed between the current heading and the nose: 0.8 at speed
            // 10 gives 8 along the motion plus 2 along up. The zero check avoids normalizing a
            // zero vector.
            rigidbody.velocity = rigidbody.velocity.normalized * currentVelocity * SWING_RATE + up * currentVelocity * (1.0f - SWING_RATE);
        }

        if (!groundDampen) {
            AddSmoke(currentVelocity);
        }
    }

    void AddSmoke(float currentVelocity) {
        smokeTimer += Time.fixedDeltaTime;
        if (smokeTimer > TIME_BETWEEN_SMOKE) {
            // The restart value lies between speed/MAX_VELOCITY times 0.75·TIME_BETWEEN_SMOKE and
            // 0.75·TIME_BETWEEN_SMOKE, so at full speed the next puff comes about a quarter
            // interval later.
            smokeTimer = Random.Range(currentVelocity / MAX_VELOCITY * TIME_BETWEEN_SMOKE * 3.0f / 4.0f, TIME_BETWEEN_SMOKE * 3.0f / 4.0f);
            smoke.transform.position = transform.TransformPoint(SMOKE_SPAWN_OFFSET);
            Instantiate(smoke);
        }
    }

    /// <summary>
    /// A dead plane registers no checkpoint, and the return value tells the caller whether it
    /// counted.
    /// </summary>
    public bool OnCheckpoint(Vector2 spawnLocation, Quaternion spawnRotation) {
        if (alive) {
            gameManager.PlayerGotCheckpoint(spawnLocation, spawnRotation);
        }
        return alive;
    }

    /// <summary>
    /// Only stops motion; alive is left unchanged.
    /// </summary>
    public void Respawned() {
        rigidbody.velocity = Vector2.zero;
        rigidbody.angularVelocity = 0.0f;
    }

    /// <summary>
    /// Only the first call while alive reports a finish; later calls return false.
    /// </summary>
    public bool OnEnd() {
        if (alive) {
            SetAlive(false);
            
            gameManager.PlayerFinished();
            return true;
        }
        return false;
    }

    public void SetAlive(bool alive) {
        this.alive = alive;
    }

    public bool GetAlive() {
        return alive;
    }

    public void CollectStar(StarController star) {
        if (gameManager != null) {
            gameManager.CollectedStar(star);
        }
    }

    public float GetSpeed() {
        return rigidbody.velocity.magnitude;
    }

    public static float Clamp0360(float eulerAngles) {
        // Subtracts the next multiple of 360 at or above the angle, then adds 360 if negative,
        // giving [0,360): 370 becomes 370 - 720 + 360 = 10, and 360 becomes 0.
        float result = eulerAngles - Mathf.CeilToInt(eulerAngles / 360f) * 360f;
        if (result < 0) {
            result += 360f;
        }
        return result;
    }

    /// <summary>
    /// Replaces the current wind rather than adding to it.
    /// </summary>
    public void ApplyWind(Vector2 wind, float windMaxSpeed, float rotation) {
        this.wind = wind;
        this.windMaxSpeed = windMaxSpeed;
        this.windRotationSpeed = rotation;
    }

    public void MakeConfetti() {
        confetti.transform.position = transform.position;
        confetti.transform.rotation = transform.rotation;
        Instantiate(confetti);
    }
}
