/*
 * Plays background music and sound effects by looking up serialized name-to-clip tables and
 * playing them on two AudioSources. Mute states are read from PlayerPrefsManager in Awake and
 * written back when changed. BGMNameNow holds the last requested track.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class MusicManager : SingletonMono<MusicManager>
{
    [SerializeField]
    private AudioSource BGM;

    [SerializeField]
    private AudioSource Sound;

    [SerializeField]
    private BGMData[] ListBGM;

    [SerializeField]
    private SoundData[] ListSound;

    BGMName BGMNameNow;

    private void Awake()
    {
        SetMusicManager();
    }

    void Start ()
    {
		
	}

    private void SetMusicManager()
    {
        BGM.mute = PlayerPrefsManager.IsMuteBGM;
        Sound.mute = PlayerPrefsManager.IsMuteSound;
    }

    public void PlayBGM(BGMName bgm,bool loop)
    {
        // Repeated requests for the same name are ignored. BGMNameNow is updated before the
        // lookup, so a name missing from the table is still recorded and later requests for it
        // return here.
        if (bgm == BGMNameNow)
            return;

        BGMNameNow = bgm;
        BGM.loop = loop;

        int findindex = Array.FindIndex(ListBGM, bgmMatch => bgmMatch.Name == bgm);

        if (findindex == -1)
            return;

        AudioClip audioClip = ListBGM[findindex].AudioClip;
        // A clip that is already assigned is not restarted.
        if (audioClip != null && BGM.clip != audioClip)
        {
            BGM.clip = audioClip;

            // A muted source is given the clip but not started; SetBGMMute starts it once it is
            // unmuted and not playing.
            if(!BGM.mute)
            BGM.Play();
        }
    }

    public void PlaySound(SoundName sound)
    {
        int findindex = Array.FindIndex(ListSound, soundMatch => soundMatch.Name == sound);

        if (findindex == -1)
            return;

        AudioClip audioClip = ListSound[findindex].AudioClip;
        if (audioClip != null)
        {
            // PlayOneShot lets effects overlap on the single Sound source.
            Sound.PlayOneShot(audioClip);
        }
    }

    public void SetBGMMute(bool mute)
    {
        BGM.mute = mute;
        PlayerPrefsManager.IsMuteBGM = BGM.mute;

        if (!BGM.mute && !BGM.isPlaying)
            BGM.Play();
    }

    public void SetSoundMute(bool mute)
    {
        Sound.mute = mute;
        PlayerPrefsManager.IsMuteSound = Sound.mute;
    }

    public void SetBGMVolume(float value)
    {
        // Volumes are clamped, so 1.4 becomes 1 and -0.2 becomes 0.
        value = Mathf.Clamp01(value);
        BGM.volume = value;
    }

    public void SetSoundVolume(float value)
    {
        value = Mathf.Clamp01(value);
        Sound.volume = value;
    }

    public void PlayBGMFade(BGMName bgm, float fadeTotalTime, bool loop)
    {
        if (bgm == BGMNameNow)
            return;

        BGMNameNow = bgm;
        BGM.loop = loop;

        int findindex = Array.FindIndex(ListBGM, bgmMatch => bgmMatch.Name == bgm);

        if (findindex == -1)
            return;

        AudioClip audioClip = ListBGM[findindex].AudioClip;
        if (audioClip != null)
        {
            // The total time is split in half: with 2 seconds the track fades to 0 over 1 second,
            // the clip is swapped, and it fades back to full volume over the next second. It ends
            // at volume 1 whatever SetBGMVolume set.
            BGM.DOFade(0, fadeTotalTime / 2f).OnComplete(() =>
            {
                if (BGM.clip != audioClip)
                {
                    BGM.clip = audioClip;

                    if (!BGM.mute)
                    {
                        BGM.Play();
                    }
                    BGM.DOFade(1, fadeTotalTime / 2f);
                }
            });
        }
    }
}
