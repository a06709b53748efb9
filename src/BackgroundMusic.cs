/*
 * Plays one persistent background track with a fade-in, lets a dropdown switch between two clips,
 * and fades out on request. Awake keeps the object across scene loads, records the AudioSource's
 * authored volume as the fade-in target and starts playback. Start removes a newly loaded
 * duplicate and sets the dropdown from Globals.music. The static isPlaying flag is shared by every
 * instance, so Play and Stop act only when the state changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundMusic : MonoBehaviour
{
    static bool isInit = false;
    static bool isPlaying;

    AudioSource audioSource;
    /// <summary>
    /// Fade-in target, read from the AudioSource before Play sets its volume to zero.
    /// </summary>
    float volume;

    [SerializeField] [Header("MusicChange")] [Space(20)]
    AudioClip music1;

    [SerializeField] AudioClip music2;
    [SerializeField] Dropdown dropDown;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        audioSource = gameObject.GetComponent<AudioSource>();
        volume = audioSource.volume;
        // If another instance is already playing, the shared static flag makes this call return
        // without touching this AudioSource.
        Play();
    }

    public void Start()
    {
        var objs = FindObjectsOfType<BackgroundMusic>();

        if (objs.Length > 1)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i] == this)
                {
                    Destroy(objs[i].gameObject);
                    continue;
                }

                Destroy(gameObject);
            }
        }
        dropDown.value = Globals.music;
    }

    public void Play()
    {
        if (isPlaying)
        {
            return;
        }

        isPlaying = true;
        // Stops a running FadeOut so the two fades don't fight over the volume.
        StopAllCoroutines();
        audioSource.volume = 0;
        audioSource.Play();
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Only 0 and 1 change the clip and start it; any other value just stops playback.
    /// </summary>
    public void ChangeSong(int song)
    {
        audioSource.Stop();

        switch (song)
        {
            case 0:
                Globals.music = 0;
                audioSource.clip = music1;
                audioSource.Play();
                break;

            case 1:
                Globals.music = 1;
                audioSource.clip = music2;
                audioSource.Play();
                break;

            default:
                break;
        }
    }

    public void Stop()
    {
        if (!isPlaying)
        {
            return;
        }

        isPlaying = false;
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        while (audioSource.volume > 0.1f)
        {
            audioSource.volume = Mathf.Lerp(audioSource.volume, 0, Time.deltaTime * (1));
            yield return 0;
        }

        audioSource.volume = 0f;
        audioSource.Stop();
    }

    IEnumerator FadeIn()
    {
        while (audioSource.volume < volume - 0.1f)
        {
            // Each frame covers deltaTime/2 of the remaining gap, e.g. 1% of it at 0.02 s per
            // frame, so the rise eases off; the loop ends within 0.1 of the target and the next
            // line snaps to it.
            audioSource.volume = Mathf.Lerp(audioSource.volume, volume, Time.deltaTime / 2);
            yield return 0;
        }

        audioSource.volume = volume;
    }
}
