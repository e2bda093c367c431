/*
 * Shows rewarded video ads and bottom banners through Heyzap. Start initializes the SDK and
 * fetches a rewarded ad. ShowAds registers the caller's listener, then starts a coroutine that
 * polls for an ad for about five seconds while a loading panel is moved on screen. On timeout the
 * panel is hidden and no ad is shown; otherwise the panel is hidden,
 * PlayerPrefsManager.IsPauseSeeAds is set and the ad is shown.
 */
using System.Collections;
using UnityEngine;
using Heyzap;

public class AdsManager : SingletonMono<AdsManager>
{
    [SerializeField]
    private RectTransform RectTransformLoading;

    [SerializeField]
    private Fisher Fisher;

    public bool IsLoading { get; private set; }

    void Start ()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZIncentivizedAd.Fetch();
    }

    public bool IsAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public void ShowAds(HZIncentivizedAd.AdDisplayListener adDisplayListener)
    {
        HZIncentivizedAd.SetDisplayListener(adDisplayListener);
        StartCoroutine(CheckAvailable());
    }

    private IEnumerator CheckAvailable()
    {
        // The wait is built once from the delta time at the start and reused. The timer adds each
        // frame's delta, so at 60 fps each pass adds about 0.0167 and the give-up point comes
        // after roughly 300 passes.
        WaitForSeconds waitForSeconds = new WaitForSeconds(Time.deltaTime);
        float checkTimer = 0;

        IsLoading = true;
        // The panel is shown and hidden only by moving it, to zero to show it and 10000 units
        // right to hide it; it is never deactivated.
        RectTransformLoading.anchoredPosition = Vector2.zero;

        while (!HZIncentivizedAd.IsAvailable())
        {
            if (checkTimer >= 5f)
            {
                RectTransformLoading.anchoredPosition = Vector2.right * 10000f;
                IsLoading = false;
                yield break;
            }

            yield return waitForSeconds;
            checkTimer += Time.deltaTime;
        }

        IsLoading = false;
        RectTransformLoading.anchoredPosition = Vector2.right * 10000f;

        PlayerPrefsManager.IsPauseSeeAds = true;
        HZIncentivizedAd.Show();
    }

    public void ShowBanner()
    {
        // No banner appears until the owned fish list has at least one entry, and none appears in
        // the editor.
        if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Count <= 0)
            return;

        if (!Application.isEditor)
        {
            HZBannerShowOptions showOptions = new HZBannerShowOptions();
            showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
            HZBannerAd.ShowWithOptions(showOptions);
        }
    }

    public void HideBanner()
    {
        if (!Application.isEditor)
        {
            HZBannerAd.Hide();
        }
    }
}
