/*
 * SetSelectedObject lays the children out and places the row at once, while ScrollLeft and
 * ScrollRight move the index by one and animate with Slide. The sliding flag is set for the whole
 * of Slide and makes both CanScroll checks false. A scroll asked for mid-slide is therefore
 * ignored until the slide ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A row of buddies, one child each, spacing apart along x. The row slides so the selected buddy
/// stands at its parent's origin, one buddy at a time.
/// </summary>
public class CharacterSelectionController : MonoBehaviour
{
    public float spacing = 3f;
    public float slideDuration = 0.25f;

    private int selected;
    private bool sliding;

    #region Public
    /// <summary>
    /// Call this before scrolling, since it sets the spacing the slide targets use; index is stored
    /// as given.
    /// </summary>
    public void SetSelectedObject(int index)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            Vector3 position = child.localPosition;
            position.x = i * spacing;
            child.localPosition = position;
        }
        selected = index;
        transform.localPosition = GetRowPosition();
    }
    public void ScrollLeft()
    {
        if (!CanScrollLeft()) { return; }
        selected--;
        StartCoroutine(Slide());
    }
    public void ScrollRight()
    {
        if (!CanScrollRight()) { return; }
        selected++;
        StartCoroutine(Slide());
    }
    public bool CanScrollLeft()
    {
        return !sliding && selected > 0;
    }
    public bool CanScrollRight()
    {
        return !sliding && selected < transform.childCount - 1;
    }
    #endregion

    #region Private
    private Vector3 GetRowPosition()
    {
        Vector3 position = transform.localPosition;
        // Example: spacing 3 and selected 2 give x = -6, which puts child 2 (local x 6) at the
        // parent's origin; y and z stay as they are.
        position.x = -selected * spacing;
        return position;
    }
    private IEnumerator Slide()
    {
        sliding = true;
        Vector3 from = transform.localPosition;
        Vector3 to = GetRowPosition();
        // Advances by scaled frame time, so the slide stalls while the time scale is 0.
        for (float t = 0; t < slideDuration; t += Time.deltaTime)
        {
            transform.localPosition = Vector3.Lerp(from, to, t / slideDuration);
            yield return null;
        }
        // Snaps to the exact target, since the loop can end with t short of 1.
        transform.localPosition = to;
        sliding = false;
    }
    #endregion
}
