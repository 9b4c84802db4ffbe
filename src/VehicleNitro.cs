/*
 * Boosts the Rigidbody forward through key, but only below maxVelocity. Impulse mode adds a
 * one-off velocity change of value per press. Acceleration mode adds steady acceleration each
 * physics step while the key is held.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class VehicleNitro : MonoBehaviour
{
    public enum Mode { Acceleration, Impulse }

    public Mode mode;
    public float value = 10;
    public float maxVelocity = 50;
    public KeyCode key = KeyCode.N;

    private Rigidbody m_rigidbody;

    void OnEnable()
    {
        m_rigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // The press is read in Update because GetKeyDown is true only for the frame of the press,
        // which FixedUpdate could miss.
        if (mode == Mode.Impulse && Input.GetKeyDown(key))
        {
            if (m_rigidbody.velocity.magnitude < maxVelocity)
            {
                m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.VelocityChange);
            }
        }
    }

    void FixedUpdate()
    {
        if (mode == Mode.Acceleration && Input.GetKey(key))
        {
            if (m_rigidbody.velocity.magnitude < maxVelocity)
            {
                m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.Acceleration);
            }
        }
    }
}
