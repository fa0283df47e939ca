using UnityEngine;

/// <summary>
/// The music player; it plays at full volume when music is on.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BackgroundMusic : MonoBehaviour
{
    private AudioSource audioSource;
    private float fadeSpeed;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.mute = PlayerPrefs.GetInt(PlayerPrefKeys.MusicOn, 1) == 0;
    }

    private void Update()
    {
        if (fadeSpeed > 0 && audioSource.volume < 1)
        {
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, 1, fadeSpeed * Time.unscaledDeltaTime);
            if (audioSource.volume >= 1) { fadeSpeed = 0; }
        }
    }

    /// <summary>
    /// Raises the volume to full over the given seconds.
    /// </summary>
    public void FadeIn(float seconds)
    {
        fadeSpeed = seconds > 0 ? 1 / seconds : float.MaxValue;
    }
}
