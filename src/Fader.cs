/*
 * FadeIn and FadeOut change input at once but only set the target alpha. Update eases alpha toward
 * it at 1/duration per unscaled second, so fades run while paused.
 */
using UnityEngine;

/// <summary>
/// Fades a CanvasGroup in and out.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Fader : MonoBehaviour
{
    public float duration = 0.25f;

    private CanvasGroup canvasGroup;
    private float target;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // Starting from the current alpha leaves the group as it is until a fade is asked for.
        target = canvasGroup.alpha;
    }

    private void Update()
    {
        canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, target, Time.unscaledDeltaTime / duration);
    }

    public bool CanFadeIn()
    {
        return target < 1;
    }

    public bool CanFadeOut()
    {
        return target > 0;
    }

    public void FadeIn()
    {
        target = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void FadeOut()
    {
        target = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
