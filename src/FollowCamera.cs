using UnityEngine;

/// <summary>
/// Keeps the camera at its offset from the target, smoothly.
/// </summary>
public class FollowCamera : MonoBehaviour
{
    public Vector3 offset = new Vector3(-10, 14, -10);
    public float smooth = 5;

    private Transform target;

    private void LateUpdate()
    {
        if (target == null) { return; }
        transform.position = Vector3.Lerp(transform.position, target.position + offset, Time.deltaTime * smooth);
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }
}
