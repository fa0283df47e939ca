using UnityEngine;

/// <summary>
/// The on-screen turn buttons: each button sets the axis while held and clears it on release.
/// </summary>
public class VirtualAxis : MonoBehaviour
{
    private float value;

    public float GetInput()
    {
        return value;
    }

    /// <summary>
    /// -1 for left, 1 for right, 0 on release.
    /// </summary>
    public void SetInput(float input)
    {
        value = Mathf.Clamp(input, -1, 1);
    }
}
