using UnityEngine;

/// <summary>
/// Sound effects: each call plays its clip once on this object's AudioSource. Registers itself in
/// Globals.Sound in Awake.
/// </summary>
public class AudioEffects : MonoBehaviour
{
    [SerializeField]
    private AudioClip buttonClick, buttonClick2, falling, countDown, countGo, hit, hitBoolsEye,
        star, booster, airPlane, closeFall, stopCrash;

    private AudioSource source;

    private void Awake()
    {
        Globals.Sound = this;
        source = GetComponent<AudioSource>();
    }

    public void ButtonClickSound()
    {
        source.PlayOneShot(buttonClick);
    }

    public void ButtonClick2Sound()
    {
        source.PlayOneShot(buttonClick2);
    }

    public void PlayFalling()
    {
        source.PlayOneShot(falling);
    }

    public void PlayCountDown()
    {
        source.PlayOneShot(countDown);
    }

    public void PlayCountGo()
    {
        source.PlayOneShot(countGo);
    }

    public void PlayHit()
    {
        source.PlayOneShot(hit);
    }

    public void PlayHitBoolsEye()
    {
        source.PlayOneShot(hitBoolsEye);
    }

    public void PlayStar()
    {
        source.PlayOneShot(star);
    }

    public void PlayBooster()
    {
        source.PlayOneShot(booster);
    }

    public void PlayAirPlane()
    {
        source.PlayOneShot(airPlane);
    }

    public void PlayCloseFall()
    {
        source.PlayOneShot(closeFall);
    }

    public void PlayStopCrash()
    {
        source.PlayOneShot(stopCrash);
    }
}
