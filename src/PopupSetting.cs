/*
 * Settings popup with music and sound mute toggles, a rate button and a close button. The mute
 * flags are stored through PlayerPrefsManager. Start sets both icons from the saved flags, and
 * each toggle then flips its flag, swaps its icon and passes the new state to MusicManager. The
 * rate button handles press and release separately: pressing plays a sound and shows a pressed
 * look, and releasing reports to analytics, opens the store page for this app's identifier and
 * restores the normal look.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using DragonBones;

public class PopupSetting : SingletonMono<PopupSetting>
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentPopupBack;
    [SerializeField]
    private Image ImageBlock;
    [Space]
    [SerializeField]
    private GameObject GameObjectImageMusic;
    [SerializeField]
    private Image ImageMusic;
    [SerializeField]
    private Sprite[] SpritesMusic = new Sprite[2];
    [Space]
    [SerializeField]
    private GameObject GameObjectImageSound;
    [SerializeField]
    private Image ImageSound;
    [SerializeField]
    private Sprite[] SpritesSound = new Sprite[2];
    [Space]
    [SerializeField]
    private Button ButtonRate;
    [SerializeField]
    private RectTransform RectTransformImageStar;
    [SerializeField]
    private Image ImageStar;
    [SerializeField]
    private RectTransform RectTransformTextRate;
    [SerializeField]
    private Text TextRate;
    [SerializeField]
    private GameObject GameObjectButtonX;    

    public bool IsOpen
    {
        get;
        private set;
    }

    void Start()
    {
        // Sprite index 1 is the muted icon and index 0 the unmuted one, the same mapping that
        // SetBGM and SetSound use.
        ImageMusic.sprite = PlayerPrefsManager.IsMuteBGM ? SpritesMusic[1] : SpritesMusic[0];
        ImageSound.sprite = PlayerPrefsManager.IsMuteSound ? SpritesSound[1] : SpritesSound[0];

        EventTriggerListener.Get(GameObjectImageMusic).onClick += SetBGM;
        EventTriggerListener.Get(GameObjectImageSound).onClick += SetSound;

        EventTriggerListener.Get(ButtonRate.gameObject).onDown += OnDownRate;
        EventTriggerListener.Get(ButtonRate.gameObject).onUp += OnUpRate;

        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickClose;
    }

    public void ShowPopup()
    {
        RectTransformThis.anchoredPosition = Vector2.zero;        

        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(0.5f, 0.25f);

        UnityArmatureComponentPopupBack.animation.Play("set", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2f;

        IsOpen = true;
    }

    public void EscapeDo()
    {
        ClickClose(null);
    }

    private void SetBGM(GameObject gameObjectClick)
    {
        PlayerPrefsManager.IsMuteBGM = !PlayerPrefsManager.IsMuteBGM;

        ImageMusic.sprite = PlayerPrefsManager.IsMuteBGM ? SpritesMusic[1] : SpritesMusic[0];

        SingletonMono<MusicManager>.Instance.SetBGMMute(PlayerPrefsManager.IsMuteBGM);
    }

    private void SetSound(GameObject gameObjectClick)
    {
        PlayerPrefsManager.IsMuteSound = !PlayerPrefsManager.IsMuteSound;

        ImageSound.sprite = PlayerPrefsManager.IsMuteSound ? SpritesSound[1] : SpritesSound[0];

        SingletonMono<MusicManager>.Instance.SetSoundMute(PlayerPrefsManager.IsMuteSound);
    }

    private void ClickClose(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);

        HidePopup();
    }

    private void OnDownRate(GameObject gameObjectDown)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        ButtonRateState(true);
    }

    private void OnUpRate(GameObject gameObjectUp)
    {
        AnalyticsManager.RateFromSetting();

        // No rate flag is saved on this path, so PopupRate.ShowPopup can still open after rating
        // from here.
        Application.OpenURL("market://details?id=" + Application.identifier);

        ButtonRateState(false);
    }

    private void HidePopup()
    {
        // Hiding only moves the panel off-screen. Each toggle has already saved its setting, so
        // closing needs no save step.
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;

        IsOpen = false;
    }
        
    private void ButtonRateState(bool onDown)
    {
        // The pressed state moves the star and label 5 units down from their resting x positions
        // of -160 and 110, turns the star gray and gives the label a dark tint. Releasing restores
        // the exact resting positions and white.
        RectTransformImageStar.anchoredPosition = onDown ? Vector2.right * -160f + Vector2.up * -5f : Vector2.right * -160f;
        RectTransformTextRate.anchoredPosition = onDown ? Vector2.right * 110f + Vector2.up * -5f : Vector2.right * 110f;

        ImageStar.color = onDown ? Color.gray : Color.white;
        TextRate.color = onDown ? new Color(0.07058824f, 0.18039216f, 0.4862745f) : Color.white;
    }
}
