using UnityEngine;

/// <summary>
/// The ball's track line, cleared at each shot.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class TrackController : MonoBehaviour
{
    public void Clear()
    {
        GetComponent<LineRenderer>().positionCount = 0;
    }
}
