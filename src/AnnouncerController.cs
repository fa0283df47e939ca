/*
 * Plays an announcer clip picked by how a stroke count compares with par, from a male or female
 * clip set chosen by the announcer type.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AnnouncerController : MonoBehaviour
{
    public AnnouncerType type;
    public AudioClip[] maleSfx;
    public AudioClip[] femaleSfx;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void Announce(int par, int strokes)
    {
        AudioClip[] sfx = null;

        switch (type)
        {
            case AnnouncerType.Benjamin:
                sfx = maleSfx;
                break;
            case AnnouncerType.Zira:
                sfx = femaleSfx;
                break;
            // Any type other than Benjamin uses the female set.
            default:
                sfx = femaleSfx;
                break;
        }
        // Par lands at index 4: par 4 in 3 strokes gives index 3, and scores past either end use
        // the first or last clip.
        int i = Mathf.Clamp(4 + strokes - par, 0, sfx.Length-1);
        PlaySfx(sfx[i]);
    }

    private void PlaySfx(AudioClip clip, float volumeScale = 1)
    {
        // Null array entries play nothing.
        if (clip == null)
            return;
        audioSource.PlayOneShot(clip, volumeScale);
    }
}
