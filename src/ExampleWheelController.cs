using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Update divides by this same 100, so top spin maps to 1 before the ±0.25 clamp; at
        // Unity's default cap of 7 the value would never pass 0.07.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    /// <summary>
    /// Torque is a velocity change applied every rendered frame, so spin-up depends on frame rate.
    /// </summary>
    void Update()
    {
        // Add some torque to the wheel based on user input
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.VelocityChange);

        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.VelocityChange);

        // Compute angular velocity on X axis, hardcoding max angular velocity because we don't want to
        // pass it from an external script every time.
        var angularVelocity = -m_Rigidbody.angularVelocity.x / 100f;

        // Leave a tiny bit of angular velocity when reaching max angular velocity
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(angularVelocity, -0.25f, 0.25f));
    }

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
