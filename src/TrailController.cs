using UnityEngine;

/// <summary>
/// Only its object is used: the game turns it on and off.
/// </summary>
public class TrailController : MonoBehaviour
{
}
