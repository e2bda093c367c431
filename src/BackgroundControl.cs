/*
 * Picks one of three day periods and applies it everywhere at once: the four background layers,
 * the camera's default color, the sea block and money text colors, and the music. Awake chooses
 * the starting period from the serialized Now value, or from the clock hour when the time system
 * is on. DoTimeSkip and DoTimeCheckSkip later move to a new period through TimeSkip coroutines.
 * Each coroutine runs MoveIn, then a skip animation whose callbacks apply the new look, then
 * MoveOut. Now is the shared state that every setter writes, and that TimeBGM and the pause-resume
 * check read.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundControl : SingletonMono<BackgroundControl>
{
    /// <summary>
    /// Written first by Morning, Evening and Night. When the time system is off, its Inspector
    /// value alone decides the starting look in Awake.
    /// </summary>
    public RealWorldTime Now = RealWorldTime.Morning;

    [SerializeField]
    private CameraControl CameraControl;

    [SerializeField]
    private BackgroundSky BackgroundSky;
    [SerializeField]
    private BackgroundCloud BackgroundCloud;
    [SerializeField]
    private BackgroundMountain BackgroundMountain;
    [SerializeField]
    private BackgroundWave BackgroundWave;

    [SerializeField]
    private Text TextMoney;
    [SerializeField]
    private SpriteRenderer SpriteRendererSeaBlock;

    [SerializeField]
    private Fisher Fisher;

    /// <summary>
    /// Raised on pause and required by CheckPauseBackTime, so a resume with no earlier pause does
    /// nothing.
    /// </summary>
    private bool IsDoPause = false;

    private void Awake()
    {
        // When IsLoading is false, Awake applies no period and plays no music.
        if (PlayerPrefsManager.IsLoading == false)
        {
            return;
        }
        if (!Singleton<PlayerDataSystem>.Instance.IsOpenTimeSystem)
        {
            switch (Now)
            {
                case RealWorldTime.Morning:
                    Morning(true);
                    break;
                case RealWorldTime.Evening:
                    Evening(true);
                    break;
                case RealWorldTime.Night:
                    Night(true);
                    break;
            }
        }
        else
        {
            // Hour buckets: 6–15 is morning and 16–19 is evening. Anything else (20–23 or 0–5) is
            // night, so hour 5 fails both tests and lands in Night.
            var realTime = UnbiasedTime.Instance.Now().Hour;
            if (realTime >= 6 && realTime < 16)
            {
                Morning(true);
            }
            else if (realTime >= 16 && realTime < 20)
            {
                Evening(true);
            }
            else
            {
                Night(true);
            }
        }
    }

    private void Start()
    {

    }

    /// <summary>
    /// The same order holds in all three setters: record Now, optionally start music, then recolor
    /// and switch the layers. Awake passes true for an immediate BGM start. Transitions pass false
    /// and fade the music in themselves.
    /// </summary>
    private void Morning(bool playBGM = true)
    {
        Now = RealWorldTime.Morning;

        if (playBGM)
        {
            SingletonMono<MusicManager>.Instance.PlayBGM(BGMName.Morning, true);
        }

        CameraControl.ColorDefault = new Color(0.74509805f, 0.88235295f, 1);

        BackgroundSky.SetBackgroundMorning();
        BackgroundCloud.SetBackgroundMorning();
        BackgroundMountain.SetBackgroundMorning();
        BackgroundWave.SetBackgroundMorning();

        TextMoney.color = new Color(0.19607843f, 0.19607843f, 0.19607843f);
        // Uses the same color as the camera default, so the sea block blends with the background.
        SpriteRendererSeaBlock.color = new Color(0.74509805f, 0.88235295f, 1);
    }
    private void Evening(bool playBGM = true)
    {
        Now = RealWorldTime.Evening;

        if (playBGM)
        {
            SingletonMono<MusicManager>.Instance.PlayBGM(BGMName.Evening, true);
        }

        CameraControl.ColorDefault = new Color(0.3529412f, 0.49019608f, 0.60784316f);

        BackgroundSky.SetBackgroundEvening();
        BackgroundCloud.SetBackgroundEvening();
        BackgroundMountain.SetBackgroundEvening();
        BackgroundWave.SetBackgroundEvening();

        TextMoney.color = new Color(0.19607843f, 0.19607843f, 0.19607843f);
        SpriteRendererSeaBlock.color = new Color(0.3529412f, 0.49019608f, 0.60784316f);
    }
    private void Night(bool playBGM = true)
    {
        Now = RealWorldTime.Night;

        if (playBGM)
        {
            SingletonMono<MusicManager>.Instance.PlayBGM(BGMName.Night, true);
        }

        CameraControl.ColorDefault = new Color(0.19607843f, 0.33333334f, 0.4509804f);

        BackgroundSky.SetBackgroundNight();
        BackgroundCloud.SetBackgroundNight();
        BackgroundMountain.SetBackgroundNight();
        BackgroundWave.SetBackgroundNight();

        TextMoney.color = Color.white;
        SpriteRendererSeaBlock.color = new Color(0.19607843f, 0.33333334f, 0.4509804f);
    }

    /// <summary>
    /// The default label shares the Morning case, so any value outside the three known periods
    /// falls back to morning music.
    /// </summary>
    public BGMName TimeBGM()
    {
        switch (Now)
        {
            default:
            case RealWorldTime.Morning:
                return BGMName.Morning;
            case RealWorldTime.Evening:
                return BGMName.Evening;
            case RealWorldTime.Night:
                return BGMName.Night;
        }
    }

    /// <summary>
    /// Looks only at the clock hour and ignores Now. Morning hours do nothing, evening hours run a
    /// one-step skip, and night hours run a two-step skip through evening.
    /// </summary>
    public void DoTimeSkip()
    {
        var realTime = UnbiasedTime.Instance.Now().Hour;
        if (realTime >= 6 && realTime < 16)
        {

        }
        else if (realTime >= 16 && realTime < 20)
        {
            StartCoroutine(TimeSkipToEvening());
        }
        else
        {
            StartCoroutine(TimeSkipToEveningToNight());
        }
    }

    /// <summary>
    /// Starts a transition only when the hour's bucket differs from Now. For example, Now Evening
    /// at hour 3 targets Night and sets isDo to true. isDo only reports that a coroutine was
    /// started; the look changes later, when the callback fires.
    /// </summary>
    public void DoTimeCheckSkip(out bool isDo)
    {
        isDo = false;

        var realTime = UnbiasedTime.Instance.Now().Hour;

        if (Now == RealWorldTime.Morning)
        {
            if (realTime >= 6 && realTime < 16)
            {

            }
            else if (realTime >= 16 && realTime < 20)
            {
                StartCoroutine(TimeSkipOnce(RealWorldTime.Evening));
                isDo = true;
            }
            else
            {
                StartCoroutine(TimeSkipOnce(RealWorldTime.Night));
                isDo = true;
            }
        }
        else if (Now == RealWorldTime.Evening)
        {
            if (realTime >= 6 && realTime < 16)
            {
                StartCoroutine(TimeSkipOnce(RealWorldTime.Morning));
                isDo = true;
            }
            else if (realTime >= 16 && realTime < 20)
            {

            }
            else
            {
                StartCoroutine(TimeSkipOnce(RealWorldTime.Night));
                isDo = true;
            }
        }
        else if (Now == RealWorldTime.Night)
        {
            if (realTime >= 6 && realTime < 16)
            {
                StartCoroutine(TimeSkipOnce(RealWorldTime.Morning));
                isDo = true;
            }
            else if (realTime >= 16 && realTime < 20)
            {
                StartCoroutine(TimeSkipOnce(RealWorldTime.Evening));
                isDo = true;
            }
            else
            {

            }
        }
    }

    private IEnumerator TimeSkipToEvening()
    {
        SingletonMono<TimeSkip>.Instance.MoveIn();
        // Evening(false) keeps PlayBGM from cutting in abruptly, so the fade on the next line is
        // the only music change.
        yield return SingletonMono<TimeSkip>.Instance.PlayTimeSkipOnce(new SkipTimeEvent(() =>
        {
            Evening(false);
            SingletonMono<MusicManager>.Instance.PlayBGMFade(BGMName.Evening, 1f, true);
        }));
        SingletonMono<TimeSkip>.Instance.MoveOut();
    }
    private IEnumerator TimeSkipToEveningToNight()
    {
        SingletonMono<TimeSkip>.Instance.MoveIn();
        // The first event only repaints to evening. The second repaints to night and fades the
        // night music in, so the music changes once.
        yield return SingletonMono<TimeSkip>.Instance.PlayTimeSkipTwice(new SkipTimeEvent(() =>
        {
            Evening(false);
        }), new SkipTimeEvent(() =>
        {
            Night(false);
            SingletonMono<MusicManager>.Instance.PlayBGMFade(BGMName.Night, 1f, true);
        }));
        SingletonMono<TimeSkip>.Instance.MoveOut();
    }
    /// <summary>
    /// The switch inside the callback has no default, so an unlisted target still plays the
    /// animation but changes nothing.
    /// </summary>
    private IEnumerator TimeSkipOnce(RealWorldTime target)
    {
        SingletonMono<TimeSkip>.Instance.MoveIn();
        yield return SingletonMono<TimeSkip>.Instance.PlayTimeSkipOnce(new SkipTimeEvent(() =>
        {
            switch (target)
            {
                case RealWorldTime.Morning:
                    ToMorning();
                    break;
                case RealWorldTime.Evening:
                    ToEvening();
                    break;
                case RealWorldTime.Night:
                    ToNight();
                    break;
            }
        }));
        SingletonMono<TimeSkip>.Instance.MoveOut();
    }

    private void ToMorning()
    {
        Morning(false);
        SingletonMono<MusicManager>.Instance.PlayBGMFade(BGMName.Morning, 1f, true);
    }
    private void ToEvening()
    {
        Evening(false);
        SingletonMono<MusicManager>.Instance.PlayBGMFade(BGMName.Evening, 1f, true);
    }
    private void ToNight()
    {
        Night(false);
        SingletonMono<MusicManager>.Instance.PlayBGMFade(BGMName.Night, 1f, true);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            IsDoPause = true;
        }
        else
        {
            // Resuming only starts a coroutine, and the real checks run inside it.
            StartCoroutine(CheckPauseBackTime());
        }
    }

    private IEnumerator CheckPauseBackTime()
    {
        if (IsDoPause == false)
        {
            yield break;
        }
        if (!Singleton<PlayerDataSystem>.Instance.IsOpenTimeSystem)
        {
            yield break;
        }
        // Waits 0.1 s after resume before reading Fisher.NowState. No transition starts unless it
        // reports Idle.
        yield return new WaitForSeconds(0.1f);
        if (Fisher.NowState != FishingNowState.Idle)
        {
            yield break;
        }
        // The isDo result is discarded because nothing here depends on whether a skip started.
        DoTimeCheckSkip(out _);
    }
}
