/*
 * Plays sound effects through the AudioSource on child 0 and sets the background music volume on
 * the AudioSource on child 1. Both volumes come from PlayerPrefs. Clips are loaded from Resources
 * on first use and cached in a dictionary keyed by the enum value, so later plays of the same
 * sound skip the load. The music volume is applied at Awake and again each time ChangeBGMVolume is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    AudioSource soundSource;
    Dictionary<SoundName, AudioClip> soundClip;
    AudioSource musicSource;

    void Awake()
    {
        // Only the first AudioManager to wake is published, and later copies leave the static
        // field as it is.
        if (instance == null)
        {
            instance = this;
        }

        soundClip = new Dictionary<SoundName, AudioClip>();

        ChangeBGMVolume();
    }

    #region 音效
    public void PlaySound(SoundName soundName)
    {
        if (soundSource == null)
        {
            // The source is looked up on the first play, so child 0 must carry an AudioSource
            // before any sound is played.
            soundSource = transform.GetChild(0).GetComponent<AudioSource>();
        }
        if (soundClip.ContainsKey(soundName) == false)
        {
            // The enum's name builds the resource path, so SoundName.Knife loads "Sound/Knife".
            soundClip.Add(soundName, Resources.Load<AudioClip>("Sound/" + soundName));
        }

        // Each group gets its own gain on top of the stored "Sound" level, which defaults to 1.
        // For example, with Sound at 0.4, Knife plays at 4, PassScore at 0.1, the good sounds at
        // 0.6 and all others at 0.4.
        if (soundName == SoundName.PassStar1 || soundName == SoundName.PassStar2 || soundName == SoundName.PassStar3 || soundName == SoundName.LevelNext)
        {
            soundSource.PlayOneShot(soundClip[soundName], PlayerPrefs.GetFloat("Sound", 1) * 2.5f);
        }
        else if(soundName == SoundName.PassScore)
        {
            soundSource.PlayOneShot(soundClip[soundName], PlayerPrefs.GetFloat("Sound", 1) * 0.25f);
        }
        else if (soundName == SoundName.Knife)
        {
            soundSource.PlayOneShot(soundClip[soundName], PlayerPrefs.GetFloat("Sound", 1) * 10);
        }
        else if(soundName == SoundName.good1 || soundName == SoundName.good2 || soundName == SoundName.good3 || soundName == SoundName.good4 || soundName == SoundName.good5 || soundName == SoundName.good6 || soundName == SoundName.good7 || soundName == SoundName.good8)
        {
            soundSource.PlayOneShot(soundClip[soundName], PlayerPrefs.GetFloat("Sound", 1) * 1.5f);
        }
        else
        {
            soundSource.PlayOneShot(soundClip[soundName], PlayerPrefs.GetFloat("Sound", 1));
        }
    }

    public void ChangeBGMVolume()
    {
        if (musicSource == null)
        {
            musicSource = transform.GetChild(1).GetComponent<AudioSource>();
        }
        // An unset "Music" key reads as full volume 1.
        musicSource.volume = PlayerPrefs.GetFloat("Music", 1);
    }
    #endregion
}
