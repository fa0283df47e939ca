using UnityEngine;

/// <summary>
/// The buddy beside the ball: it stands behind the ball facing the aim and swings the club.
/// </summary>
[RequireComponent(typeof(PlayerCustomizer))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Distance from the ball to the buddy, opposite the aim.
    /// </summary>
    public float offset = 0.5f;
    /// <summary>
    /// Seconds from the start of a putt or a swing until the club meets the ball.
    /// </summary>
    public float puttHitTime = 0.4f;
    public float swingHitTime = 0.8f;

    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<PlayerCustomizer>().GetAnimator();
    }

    /// <summary>
    /// The buddy moves to a ball that has stopped somewhere else.
    /// </summary>
    public bool ShouldActivate(Vector3 ballPos)
    {
        return !IsActive() || (transform.position - ballPos).sqrMagnitude > offset * offset * 1.01f;
    }

    public void Activate(Vector3 dir, Vector3 pos)
    {
        gameObject.SetActive(true);
        UpdateOrientation(dir, pos);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void UpdateOrientation(Vector3 dir, Vector3 pos)
    {
        dir.y = 0;
        if (dir.sqrMagnitude < 1e-6f) { return; }
        dir.Normalize();
        transform.position = pos + dir * offset;
        transform.rotation = Quaternion.LookRotation(-dir);
    }

    public void UpdateOrientation(Vector3 dir, Vector3 pos, float horizontal)
    {
        UpdateOrientation(dir, pos);
        if (animator != null) { animator.SetFloat("Turn", horizontal); }
    }

    /// <summary>
    /// Below half power a putt, from half power a swing, as the club sounds split.
    /// </summary>
    public void Fire(float power)
    {
        if (animator != null) { animator.SetTrigger(power < 0.5f ? "Putt" : "Swing"); }
    }

    public float GetWaitTime(float power)
    {
        return power < 0.5f ? puttHitTime : swingHitTime;
    }
}
