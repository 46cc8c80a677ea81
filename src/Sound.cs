/*
 * Adds two AudioSources when it wakes: one loops the clip at Sounds/bg and the other plays each
 * effect once, loaded by id from Sounds/.
 */
using UnityEngine;

/// <summary>
/// Plays the effects at EffectVolume and loops the background music at BgVolume.
/// </summary>
public class Sound : Singleton<Sound>
{
    public float EffectVolume = 1;

    private AudioSource bgSource;
    private AudioSource effectSource;

    public float BgVolume
    {
        // Reads and writes the source itself, so it works only after Awake has run.
        get { return bgSource.volume; }
        set { bgSource.volume = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        effectSource = gameObject.AddComponent<AudioSource>();
        bgSource = gameObject.AddComponent<AudioSource>();
        bgSource.clip = Resources.Load<AudioClip>("Sounds/bg");
        bgSource.loop = true;
        bgSource.Play();
    }

    public void PlayEffect(string id)
    {
        effectSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + id), EffectVolume);
    }
}
