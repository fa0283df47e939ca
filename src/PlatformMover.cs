/*
 * Update moves the platform along travel at speed units per second, then turns back and pauses for
 * wait seconds at each end. It keeps this frame's velocity, which is zero while paused, for
 * IsMoving and GetVelocity.
 */
using UnityEngine;

/// <summary>
/// A lift that moves back and forth between its start and start + travel.
/// </summary>
public class PlatformMover : MonoBehaviour
{
    public Vector3 travel = new Vector3(0, 0, 4);
    public float speed = 1;
    public float wait = 1;

    private Vector3 start;
    private Vector3 velocity;
    private float t;
    private float waitTime;
    private int dir = 1;

    private void Awake()
    {
        start = transform.position;
    }

    private void Update()
    {
        Vector3 pos = transform.position;
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            velocity = Vector3.zero;
            return;
        }
        float length = travel.magnitude;
        // Example: travel length 4, speed 1 and a 0.5 s frame move t by 0.125; the clamp lands
        // each end exactly.
        t = Mathf.Clamp01(t + dir * speed * Time.deltaTime / length);
        transform.position = start + travel * t;
        // Taken from the actual displacement, so a clamped last step yields a smaller velocity.
        velocity = Time.deltaTime > 0 ? (transform.position - pos) / Time.deltaTime : Vector3.zero;
        if (t <= 0 || t >= 1)
        {
            dir = -dir;
            waitTime = wait;
        }
    }

    public bool IsMoving()
    {
        return velocity != Vector3.zero;
    }

    public Vector3 GetVelocity()
    {
        return velocity;
    }

    public Vector3 GetWorldPosition(Vector3 local)
    {
        return transform.TransformPoint(local);
    }

    public Vector3 GetLocalPosition(Vector3 world)
    {
        return transform.InverseTransformPoint(world);
    }
}
