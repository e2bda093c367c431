using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The scene's game root. It loads the save before the other scripts read it, turns the saved
/// levels into depth, catch size, offline pay and their costs, and keeps the money label: spending
/// shows at once, gains count up through TweenMoney. Offline earnings are paid at start and on
/// resume, except after a pause for an ad.
/// </summary>
public class GameSystem : SingletonMono<GameSystem>
{
    public Transform TransformFishMap;

    [SerializeField]
    private Text TextMoney;

    /// <summary>
    /// The amount the money label shows, which trails RealMoney while a gain counts up.
    /// </summary>
    private long ShowMoney;
    private Tweener TweenerMoney;

    /// <summary>
    /// Dive depth in metres: 50 at level 0 and 10 more a level, so 60, 70 … 200 are each reached.
    /// </summary>
    public uint Deep
    {
        get { return 50u + 10u * Singleton<PlayerDataSystem>.Instance.DeepLevel; }
    }

    /// <summary>
    /// Fish a trip can catch: 3 at level 0 and one more a level.
    /// </summary>
    public int Reward
    {
        get { return 3 + (int)Singleton<PlayerDataSystem>.Instance.RewardLevel; }
    }

    /// <summary>
    /// Money earned per minute away: 2 at level 0 and 2 more a level.
    /// </summary>
    public long Offline
    {
        get { return 2L * (Singleton<PlayerDataSystem>.Instance.OfflineLevel + 1L); }
    }

    public long DeepCost
    {
        get { return LevelCost(20L, Singleton<PlayerDataSystem>.Instance.DeepLevel); }
    }

    public long RewardCost
    {
        get { return LevelCost(30L, Singleton<PlayerDataSystem>.Instance.RewardLevel); }
    }

    public long OfflineCost
    {
        get { return LevelCost(50L, Singleton<PlayerDataSystem>.Instance.OfflineLevel); }
    }

    /// <summary>
    /// The saved money. A set stores it (PlayerDataSystem clamps and saves), refreshes the upgrade
    /// buttons and shows a decrease on the label at once.
    /// </summary>
    public long RealMoney
    {
        get { return Singleton<PlayerDataSystem>.Instance.Money; }
        set
        {
            long oldMoney = Singleton<PlayerDataSystem>.Instance.Money;
            Singleton<PlayerDataSystem>.Instance.Money = value;
            SingletonMono<UIManager>.Instance.CheckBuy();
            if (RealMoney < oldMoney)
            {
                ShowMoneyNow();
            }
        }
    }

    private void Awake()
    {
        Singleton<PlayerDataSystem>.Instance.Load();
        if (PlayerPrefsManager.IsNewData)
        {
            Singleton<PlayerDataSystem>.Instance.Save();
        }
        PlayerPrefsManager.IsLoading = true;
        if (string.IsNullOrEmpty(PlayerPrefsManager.FirstStartTime))
        {
            PlayerPrefsManager.FirstStartTime = UnbiasedTime.Instance.Now().ToString();
        }
        AnalyticsManager.Init();
    }

    private void Start()
    {
        ShowMoneyNow();
        SingletonMono<UIManager>.Instance.CheckBuy();
        PayOffline();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveCloseTime();
        }
        else if (PlayerPrefsManager.IsPauseSeeAds)
        {
            // The pause was an ad, not time away.
            PlayerPrefsManager.IsPauseSeeAds = false;
        }
        else
        {
            PayOffline();
        }
    }

    private void OnApplicationQuit()
    {
        SaveCloseTime();
    }

    public string DigitMoney(long money)
    {
        return "$" + money.ToString("N0", CultureInfo.InvariantCulture);
    }

    public string NowMoneyText()
    {
        return DigitMoney(RealMoney);
    }

    /// <summary>
    /// Counts the label up (or down) to RealMoney.
    /// </summary>
    public void TweenMoney()
    {
        if (TweenerMoney != null)
        {
            TweenerMoney.Kill();
        }
        TweenerMoney = DOTween.To(() => ShowMoney, x =>
        {
            ShowMoney = x;
            TextMoney.text = DigitMoney(ShowMoney);
        }, RealMoney, 0.5f);
    }

    private void ShowMoneyNow()
    {
        if (TweenerMoney != null)
        {
            TweenerMoney.Kill();
        }
        ShowMoney = RealMoney;
        TextMoney.text = DigitMoney(ShowMoney);
    }

    /// <summary>
    /// Credits whole minutes since the saved CloseTime times Offline and saves now as CloseTime, so
    /// an absence is paid once, then opens PopupOffline, whose x2 adds the same amount once more.
    /// </summary>
    private void PayOffline()
    {
        DateTime closeTime = Singleton<PlayerDataSystem>.Instance.CloseTime;
        if (closeTime == default(DateTime))
        {
            return;
        }
        long minutes = (long)(UnbiasedTime.Instance.Now() - closeTime).TotalMinutes;
        long earn = minutes * Offline;
        if (earn <= 0)
        {
            return;
        }
        RealMoney += earn;
        SaveCloseTime();
        ShowMoneyNow();
        SingletonMono<PopupOffline>.Instance.ShowPopup(earn);
    }

    private void SaveCloseTime()
    {
        Singleton<PlayerDataSystem>.Instance.CloseTime = UnbiasedTime.Instance.Now();
        Singleton<PlayerDataSystem>.Instance.Save();
    }

    private static long LevelCost(long baseCost, uint level)
    {
        return baseCost * (level + 1L) * (level + 1L);
    }
}
