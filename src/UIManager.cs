/*
 * Drives the main fishing HUD: three upgrade buttons (deep, reward, offline) spend GameSystem
 * money and raise a level in PlayerDataSystem, three more buttons open the setting, album and IAP
 * popups, and a tap area starts fishing. Every purchase, popup and fishing start is ignored unless
 * the Fisher is Idle. Panels are shown and hidden by moving their anchoredPosition to zero or
 * 10000 units to the right, never by deactivating them. CheckBuy re-runs the three Set methods,
 * which redraw each button's label, its cost, whether it can be pressed and whether its icon is
 * grayed. Start wires the click handlers, and a coroutine adds the tap-to-play handler one second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : SingletonMono<UIManager>
{
    #region Inspector
    [SerializeField] private Fisher Fisher;

    [SerializeField] private RectTransform RectTransformMainGroup;
    [SerializeField] private RectTransform RectTransformMoneyGroup;
    [SerializeField] private RectTransform RectTransformGameGroup;

    [SerializeField] private GameObject GameObjectTapPlay;

    [SerializeField] private GameObject GameObjectButtonBuyDeep;
    [SerializeField] private Button ButtonBuyDeep;
    [SerializeField] private Image ImageIconDeep;
    [SerializeField] private Text TextDeep;
    [SerializeField] private Text TextDeepCost;

    [SerializeField] private GameObject GameObjectButtonBuyReward;
    [SerializeField] private Button ButtonBuyReward;
    [SerializeField] private Image ImageIconReward;
    [SerializeField] private Image ImageFishIcon;
    [SerializeField] private Text TextReward;
    [SerializeField] private Text TextRewardCost;

    [SerializeField] private GameObject GameObjectButtonBuyOffline;
    [SerializeField] private Button ButtonBuyOffline;
    [SerializeField] private Image ImageIconOffline;
    [SerializeField] private Text TextOffline;
    [SerializeField] private Text TextOfflineCost;

    [SerializeField] private GameObject GameObjectButtonSetting;

    [SerializeField] private GameObject GameObjectButtonAlbum;
    [SerializeField] private RectTransform RectTransformButtonAlbum;

    [SerializeField] private GameObject GameObjectButtonIAP;
    [SerializeField] private RectTransform RectTransformButtonIAP;

    [SerializeField] private Text TextMoney;

    [SerializeField] private Material MaterialGrayScale;

    #endregion

    #region Unity event functions

    private void Awake()
    {
        // The game group starts 10000 units to the right, off screen; SwitchGameGroup(true) later
        // moves it back to zero.
        RectTransformGameGroup.anchoredPosition = Vector2.right * 10000;
    }

    private void Start()
    {
        // Only the deep button is refreshed here; the reward and offline labels are filled when
        // CheckBuy or their own Buy method runs.
        SetDeep();

        AddOnclick(GameObjectButtonBuyDeep, BuyDeep);
        AddOnclick(GameObjectButtonBuyReward, BuyReward);
        AddOnclick(GameObjectButtonBuyOffline, BuyOffline);
        AddOnclick(GameObjectButtonSetting, OpenSetting);

        AddOnclick(GameObjectButtonAlbum, OpenAlbum);
        AddOnclick(GameObjectButtonIAP, OpenIAP);

        StartCoroutine(DelayAddOnDown());
    }

    /// <summary>
    /// The press handler is attached only after one second, so presses on the tap area during that
    /// second do not start fishing.
    /// </summary>
    private IEnumerator DelayAddOnDown()
    {
        yield return new WaitForSeconds(1.0f);

        AddOnDown(GameObjectTapPlay, StartFishing);
    }

    #endregion

    #region Add on click

    /// <summary>
    /// Handlers are added with +=, so registering the same handler twice makes it fire twice per
    /// click.
    /// </summary>
    public static void AddOnclick(GameObject gameObjectClick, EventTriggerListener.VoidDelegate voidDelegate)
    {
        EventTriggerListener.Get(gameObjectClick).onClick += voidDelegate;
    }

    public static void AddOnDown(GameObject gameObjectClick, EventTriggerListener.VoidDelegate voidDelegate)
    {
        EventTriggerListener.Get(gameObjectClick).onDown += voidDelegate;
    }

    public static void AddOnUp(GameObject gameObjectClick, EventTriggerListener.VoidDelegate voidDelegate)
    {
        EventTriggerListener.Get(gameObjectClick).onUp += voidDelegate;
    }

    #endregion

    public void CheckBuy()
    {
        SetDeep();
        SetReward();
        SetOffline();
    }

    #region Mainfunction

    #region Deep

    /// <summary>
    /// Returns silently, with no sound, unless the fisher is Idle, the money covers DeepCost and
    /// DeepLevel is below the cap of 95.
    /// </summary>
    private void BuyDeep(GameObject gameObjectClick)
    {
        if (Fisher.NowState != FishingNowState.Idle)
            return;

        if (SingletonMono<GameSystem>.Instance.RealMoney < SingletonMono<GameSystem>.Instance.DeepCost)
            return;

        if (Singleton<PlayerDataSystem>.Instance.DeepLevel >= 95u)
            return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        // Depth is read before and after the level rises, so the spawner receives both the old and
        // the new depth.
        uint oldDeep = SingletonMono<GameSystem>.Instance.Deep;

        // DeepCost is read here before DeepLevel is incremented.
        SingletonMono<GameSystem>.Instance.RealMoney -= SingletonMono<GameSystem>.Instance.DeepCost;
        Singleton<PlayerDataSystem>.Instance.DeepLevel++;

        uint newDeep = SingletonMono<GameSystem>.Instance.Deep;
        SingletonMono<FishSpawner>.Instance.CloneFishAfterUpdateDeep(oldDeep, newDeep);

        // Redraws the button with the new depth, the next cost and whether it can be afforded.
        SetDeep();

        SendAnalyticsDeepEvent();

        AnalyticsManager.FirstUpgrade();
    }

    /// <summary>
    /// The button is enabled and the icon drawn in color only while money covers the cost;
    /// otherwise the grayscale material is used. The cap check runs last, so from level 95 the cost
    /// reads "Max" and the button stays disabled even when affordable.
    /// </summary>
    private void SetDeep()
    {
        TextDeep.text = SingletonMono<GameSystem>.Instance.Deep.ToString() + "m";
        TextDeepCost.text = SingletonMono<GameSystem>.Instance.DigitMoney(SingletonMono<GameSystem>.Instance.DeepCost);

        if (SingletonMono<GameSystem>.Instance.RealMoney >= SingletonMono<GameSystem>.Instance.DeepCost)
        {
            ButtonBuyDeep.interactable = true;
            ImageIconDeep.material = null;
        }
        else
        {
            ButtonBuyDeep.interactable = false;
            ImageIconDeep.material = MaterialGrayScale;
        }

        if (Singleton<PlayerDataSystem>.Instance.DeepLevel >= 95u)
        {
            TextDeepCost.text = "Max";
            ButtonBuyDeep.interactable = false;
            ImageIconDeep.material = MaterialGrayScale;
        }
    }

    /// <summary>
    /// Checks use exact equality against the new depth, so a depth such as 65 reports nothing. 60
    /// to 90 are tested independently, while 100, 150 and 200 form one else-if chain.
    /// </summary>
    private void SendAnalyticsDeepEvent()
    {
        if (SingletonMono<GameSystem>.Instance.Deep == 60)
        {
            AnalyticsManager.FirstDeep60();
        }

        if (SingletonMono<GameSystem>.Instance.Deep == 70)
        {
            AnalyticsManager.FirstDeep70();
        }

        if (SingletonMono<GameSystem>.Instance.Deep == 80)
        {
            AnalyticsManager.FirstDeep80();
        }

        if (SingletonMono<GameSystem>.Instance.Deep == 90)
        {
            AnalyticsManager.FirstDeep90();
        }

        if (SingletonMono<GameSystem>.Instance.Deep == 100)
        {
            AnalyticsManager.FirstDeep100();
        }
        else if (SingletonMono<GameSystem>.Instance.Deep == 150)
        {
            AnalyticsManager.FirstDeep150();
        }
        else if (SingletonMono<GameSystem>.Instance.Deep == 200)
        {
            AnalyticsManager.FirstDeep200();
        }
    }

    #endregion

    #region Reward

    /// <summary>
    /// Follows the BuyDeep pattern with a level cap of 95, but spawns no fish.
    /// </summary>
    private void BuyReward(GameObject gameObjectClick)
    {
        if (Fisher.NowState != FishingNowState.Idle)
            return;

        if (SingletonMono<GameSystem>.Instance.RealMoney < SingletonMono<GameSystem>.Instance.RewardCost)
            return;

        if (Singleton<PlayerDataSystem>.Instance.RewardLevel >= 95u)
            return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        SingletonMono<GameSystem>.Instance.RealMoney -= SingletonMono<GameSystem>.Instance.RewardCost;
        Singleton<PlayerDataSystem>.Instance.RewardLevel++;

        SetReward();

        AnalyticsManager.FirstUpgrade();
    }

    /// <summary>
    /// The fish icon is grayed or colored together with the reward icon.
    /// </summary>
    private void SetReward()
    {
        TextReward.text = SingletonMono<GameSystem>.Instance.Reward.ToString();
        TextRewardCost.text = SingletonMono<GameSystem>.Instance.DigitMoney(SingletonMono<GameSystem>.Instance.RewardCost);

        if (SingletonMono<GameSystem>.Instance.RealMoney >= SingletonMono<GameSystem>.Instance.RewardCost)
        {
            ButtonBuyReward.interactable = true;
            ImageIconReward.material = null;
            ImageFishIcon.material = null;
        }
        else
        {
            ButtonBuyReward.interactable = false;
            ImageIconReward.material = MaterialGrayScale;
            ImageFishIcon.material = MaterialGrayScale;
        }

        if (Singleton<PlayerDataSystem>.Instance.RewardLevel >= 95u)
        {
            TextRewardCost.text = "Max";
            ButtonBuyReward.interactable = false;
            ImageIconReward.material = MaterialGrayScale;
            ImageFishIcon.material = MaterialGrayScale;
        }
    }

    #endregion

    #region Offline

    /// <summary>
    /// Follows the BuyDeep pattern, but the level cap is 1000 instead of 95.
    /// </summary>
    private void BuyOffline(GameObject gameObjectClick)
    {
        if (Fisher.NowState != FishingNowState.Idle)
            return;

        if (SingletonMono<GameSystem>.Instance.RealMoney < SingletonMono<GameSystem>.Instance.OfflineCost)
            return;

        if (Singleton<PlayerDataSystem>.Instance.OfflineLevel >= 1000u)
            return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        SingletonMono<GameSystem>.Instance.RealMoney -= SingletonMono<GameSystem>.Instance.OfflineCost;
        Singleton<PlayerDataSystem>.Instance.OfflineLevel++;

        SetOffline();

        AnalyticsManager.FirstUpgrade();
    }

    private void SetOffline()
    {
        // Only {0} is a format item, so the "$" stays literal: an Offline value of 12 shows
        // "+$12/min".
        TextOffline.text = string.Format("+${0}/min", SingletonMono<GameSystem>.Instance.Offline.ToString());
        TextOfflineCost.text = SingletonMono<GameSystem>.Instance.DigitMoney(SingletonMono<GameSystem>.Instance.OfflineCost);

        if (SingletonMono<GameSystem>.Instance.RealMoney >= SingletonMono<GameSystem>.Instance.OfflineCost)
        {
            ButtonBuyOffline.interactable = true;
            ImageIconOffline.material = null;
        }
        else
        {
            ButtonBuyOffline.interactable = false;
            ImageIconOffline.material = MaterialGrayScale;
        }

        if (Singleton<PlayerDataSystem>.Instance.OfflineLevel >= 1000u)
        {
            TextOfflineCost.text = "Max";
            ButtonBuyOffline.interactable = false;
            ImageIconOffline.material = MaterialGrayScale;
        }
    }

    #endregion

    #region Button

    /// <summary>
    /// The popup buttons also do nothing while fishing is under way.
    /// </summary>
    private void OpenSetting(GameObject gameObjectClick)
    {
        if (Fisher.NowState != FishingNowState.Idle)
            return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        SingletonMono<PopupSetting>.Instance.ShowPopup();
    }

    private void OpenAlbum(GameObject gameObjectClick)
    {
        if (Fisher.NowState != FishingNowState.Idle)
            return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        SingletonMono<PopupAlbum>.Instance.ShowPopup();
    }

    private void OpenIAP(GameObject gameObjectClick)
    {
        if (Fisher.NowState != FishingNowState.Idle)
            return;

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        SingletonMono<PopupIAP>.Instance.ShowPopup();
    }

    #endregion

    #region Start game

    /// <summary>
    /// Order: the fisher starts, the money panel moves off screen, the main group is pushed away
    /// (isPlay true) and the game group is brought on screen.
    /// </summary>
    private void StartFishing(GameObject gameObjectClick)
    {
        if (Fisher.NowState != FishingNowState.Idle)
            return;

        Fisher.StartFishing();

        AnalyticsManager.FirstFishing();

        SwitchMoneyGroup(false);

        SwitchMainGroup(true);
        SwitchGameGroup(true);
    }

    #endregion

    #region Switch

    /// <summary>
    /// Here true hides the group, while in SwitchMoneyGroup and SwitchGameGroup true shows it.
    /// </summary>
    public void SwitchMainGroup(bool isPlay)
    {
        RectTransformMainGroup.anchoredPosition = (isPlay) ? Vector2.right * 10000 : Vector2.zero;
    }

    public void SwitchMoneyGroup(bool isShow)
    {
        RectTransformMoneyGroup.anchoredPosition = (isShow) ? Vector2.zero : Vector2.right * 10000;
    }

    public void SwitchGameGroup(bool isPlay)
    {
        RectTransformGameGroup.anchoredPosition = (isPlay) ? Vector2.zero : Vector2.right * 10000;
    }

    /// <summary>
    /// A shown label is dark gray (50/255 per channel) in Morning and Evening and white at Night;
    /// any other Now value leaves the color unchanged. Hiding makes the text transparent instead of
    /// deactivating it.
    /// </summary>
    public void SwitchRealMoney(bool isShow)
    {
        if (isShow)
        {
            switch (SingletonMono<BackgroundControl>.Instance.Now)
            {
                case RealWorldTime.Morning:
                case RealWorldTime.Evening:
                    TextMoney.color = new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f); ;
                    break;
                case RealWorldTime.Night:
                    TextMoney.color = Color.white;
                    break;
            }
        }
        else
        {
            TextMoney.color = Color.clear;
        }
    }

    #endregion

    #endregion

    #region Other functions

    /// <summary>
    /// Once at least one fish is owned, the album and IAP buttons sit at (-80, 85) and (80, 85);
    /// otherwise both are moved off screen.
    /// </summary>
    public void CheckIsGetFirstFish()
    {
        if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Count > 0)
        {
            RectTransformButtonAlbum.anchoredPosition = Vector2.right * -80 + Vector2.up * 85;
            RectTransformButtonIAP.anchoredPosition = Vector2.right * 80 + Vector2.up * 85;
        }
        else
        {
            RectTransformButtonAlbum.anchoredPosition = Vector2.right * 10000;
            RectTransformButtonIAP.anchoredPosition = Vector2.right * 10000;
        }
    }

    #endregion
}
