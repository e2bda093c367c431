/*
 * Shows the money earned from a fishing run and lets the player collect it as is or watch an ad
 * for more. ShowPopup stores the amount, colors the text for the time of day, picks a caption and
 * offers either a double or a triple ad button. A plain collect goes through HidePopup. A
 * completed ad adds the extra money and hides only the main panel while TotalTween animates the
 * multiplied sum; after 1.5 seconds WaitTotalTween hides the money group and runs the same
 * follow-up steps. Both paths end with CheckGameEvent, the money tween, text cleanup, the main
 * group switch and the Fisher going idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Heyzap;
using System;

public class PopupTotal : SingletonMono<PopupTotal> {
    #region Serialized Field
    [SerializeField]
    private RectTransform RectTransformThis = default;
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack = default;
    [SerializeField]
    private Text TextMoneyNow = default;
    [SerializeField]
    private RectTransform RectTransformMoneyGroup = default;
    [SerializeField]
    private GameObject GameObjectButtonCollect = default;
    [SerializeField]
    private GameObject GameObjectButtonCollectX2 = default;
    [SerializeField]
    private GameObject GameObjectButtonCollectX3 = default;
    [SerializeField]
    private Text TextGoodJob = default;
    [SerializeField]
    private Animator AnimatorTextGoodJob = default;
    [SerializeField]
    private Animator AnimatorTextMoney = default;
    [SerializeField]
    private Fisher Fisher = default;
    #endregion

    #region Public Property
    public bool IsOpen { get; private set; }
    #endregion

    #region Private Field
    /// <summary>
    /// Amount from the last ShowPopup. The ad rewards add it once more for double and twice more
    /// for triple.
    /// </summary>
    private long Earn = default;
    #endregion
    #region Basic Function
    private void Start() {
        EventTriggerListener.Get(this.GameObjectButtonCollect).onClick += this.Collect;
        EventTriggerListener.Get(this.GameObjectButtonCollectX2).onClick += this.CollectX2;
        EventTriggerListener.Get(this.GameObjectButtonCollectX3).onClick += this.CollectX3;
    }
    #endregion
    #region Public Function
    public void ShowPopup(long earn) {
        // With nothing earned the popup never opens; only the main group switch runs.
        if (earn <= 0L) {
            SingletonMono<UIManager>.Instance.SwitchMainGroup(false);
            return;
        }
        //Popup move in.
        this.RectTransformThis.anchoredPosition = Vector2.zero;
        // The money group moves on its own so it can stay on screen after an ad while the sum
        // animates.
        this.RectTransformMoneyGroup.anchoredPosition = Vector2.zero;
        //Show money.
        this.TextMoneyNow.text = SingletonMono<GameSystem>.Instance.NowMoneyText();
        this.AnimatorTextGoodJob.Play("Show");
        this.AnimatorTextMoney.Play("Show");
        //Play popup animation.
        this.UnityArmatureComponentPopupBack.animation.Play("730x600", 1);
        this.UnityArmatureComponentPopupBack.animation.timeScale = 2f;
        //change color and text.
        this.Earn = earn;
        switch (SingletonMono<BackgroundControl>.Instance.Now) {
            case RealWorldTime.Morning:
                this.TextGoodJob.color = new Color(0.1960784f, 0.1960784f, 0.1960784f);
                this.TextMoneyNow.color = new Color(0.1960784f, 0.1960784f, 0.1960784f);
                break;
            case RealWorldTime.Evening:
                this.TextGoodJob.color = new Color(0.1960784f, 0.1960784f, 0.1960784f);
                this.TextMoneyNow.color = new Color(0.1960784f, 0.1960784f, 0.1960784f);
                break;
            case RealWorldTime.Night:
                this.TextGoodJob.color = Color.white;
                this.TextMoneyNow.color = Color.white;
                break;
        }
        // Float Range includes both ends, so values below 33 give "Good job!", 33 up to 66 give
        // "Nice!" and the rest up to 100 give "Awesome!". For example, 50 shows "Nice!".
        float randomPer = UnityEngine.Random.Range(0f, 100f);
        if (randomPer >= 0f && randomPer < 33f) {
            this.TextGoodJob.text = "Good job!";
        }
        else if (randomPer >= 33f && randomPer < 66f) {
            this.TextGoodJob.text = "Nice!";
        }
        else {
            this.TextGoodJob.text = "Awesome!";
        }
        //Setting AdsButton.
        if (UnityEngine.Random.Range(0, 100) < 20 && PlayerPrefsManager.IsOnceCommonTotal) {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.TripleShow);
            this.GameObjectButtonCollectX2.SetActive(false);
            this.GameObjectButtonCollectX3.SetActive(true);
        }
        else {
            this.GameObjectButtonCollectX2.SetActive(true);
            this.GameObjectButtonCollectX3.SetActive(false);
        }
        this.IsOpen = true;
        PlayerPrefsManager.IsOnceCommonTotal = true;
    }
    #endregion
    #region Private Function
    //ClickClose.
    public void EscapeDo() {
        // Escape collects without any multiplier.
        this.Collect(null);
    }
    //ButtonCollect.
    private void Collect(GameObject gameObjectClick) {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);
        SingletonMono<GameSystem>.Instance.TweenMoney();
        this.HidePopup();
    }
    private void CollectX2(GameObject gameObjectClick) {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        AnalyticsManager.ClickFishingDouble();
        this.AdsDoDouble();
    }
    private void CollectX3(GameObject gameObjectClick) {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        this.AdsDoTriple();
    }
    //Ads.
    private void AdsDoDouble() {
        if (Application.isEditor) {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.AdsFinish);
            // In the editor no ad is shown and the reward is paid at once.
            SingletonMono<GameSystem>.Instance.RealMoney += this.Earn;
            this.X2HidePopup();
        }
        else {
            // On a device the reward waits for DoubleTotalAdDisplayListener.
            SingletonMono<AdsManager>.Instance.ShowAds(this.DoubleTotalAdDisplayListener());
        }
    }
    /// <summary>
    /// Reward is given only on the "incentivized_result_complete" state, a video watched to its end.
    /// Other states such as skips or failures leave the popup open with no payout.
    /// </summary>
    private HZIncentivizedAd.AdDisplayListener DoubleTotalAdDisplayListener() {
        return (string adState, string adTag) => {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            if (adState.Equals("incentivized_result_complete")) {
                SingletonMono<MusicManager>.Instance.PlaySound(SoundName.AdsFinish);
                SingletonMono<GameSystem>.Instance.RealMoney += this.Earn;
                this.X2HidePopup();
            }
        };
    }
    private void AdsDoTriple() {
        if (Application.isEditor) {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.AdsFinish);
            SingletonMono<GameSystem>.Instance.RealMoney += this.Earn;
            // Triple adds Earn twice, where double adds it once.
            SingletonMono<GameSystem>.Instance.RealMoney += this.Earn;
            this.X3HidePopup();
        }
        else {
            SingletonMono<AdsManager>.Instance.ShowAds(this.TripleTotalAdDisplayListener());
        }
    }
    /// <summary>
    /// Works like the double listener, but a completed video adds Earn twice and ends in
    /// X3HidePopup.
    /// </summary>
    private HZIncentivizedAd.AdDisplayListener TripleTotalAdDisplayListener() {
        return (string adState, string adTag) => {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            if (adState.Equals("incentivized_result_complete")) {
                SingletonMono<MusicManager>.Instance.PlaySound(SoundName.AdsFinish);
                SingletonMono<GameSystem>.Instance.RealMoney += this.Earn;
                SingletonMono<GameSystem>.Instance.RealMoney += this.Earn;
                this.X3HidePopup();
            }
        };
    }
    //Popup.
    private void HidePopup() {
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        this.RectTransformMoneyGroup.anchoredPosition = Vector2.right * 10000f;
        // Follow-up events are checked before the money tween and the switch back to the main
        // group.
        this.CheckGameEvent();
        SingletonMono<TotalTween>.Instance.CleanText();
        SingletonMono<UIManager>.Instance.SwitchMainGroup(false);
        this.Fisher.SetIdle();
        this.IsOpen = false;
    }
    /// <summary>
    /// Hides only the panel. The money group stays up for TotalTween's one-second doubling and is
    /// hidden by WaitTotalTween. IsOpen becomes false right away, even though the money is still on
    /// screen.
    /// </summary>
    private void X2HidePopup() {
        //Popup move out.
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;

        SingletonMono<TotalTween>.Instance.SetTweenTime(1f);
        SingletonMono<TotalTween>.Instance.DoubleSum();
        this.StartCoroutine(this.WaitTotalTween());
        this.IsOpen = false;
    }
    private void X3HidePopup() {
        //Popup move out.
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        SingletonMono<TotalTween>.Instance.SetTweenTime(1f);
        // Same as the double path, but TotalTween runs its triple sum.
        SingletonMono<TotalTween>.Instance.TripleSum();
        this.StartCoroutine(this.WaitTotalTween());
        this.IsOpen = false;
    }
    private IEnumerator WaitTotalTween() {
        // The 1.5-second wait lets the one-second TotalTween finish before the text is cleaned.
        yield return new WaitForSeconds(1.5f);
        //Popup move out.
        this.RectTransformMoneyGroup.anchoredPosition = Vector2.right * 10000f;
        this.CheckGameEvent();
        SingletonMono<GameSystem>.Instance.TweenMoney();
        SingletonMono<TotalTween>.Instance.CleanText();
        SingletonMono<UIManager>.Instance.SwitchMainGroup(false);
        this.Fisher.SetIdle();
    }

    /// <summary>
    /// Opens at most one follow-up event, in priority order. The golden event, a time-system event
    /// or a time skip stops the later checks.
    /// </summary>
    private void CheckGameEvent() {
        bool haveEvent = false;
        bool openTimeSystemEvent;
        bool timeSkipEvent;

        SingletonMono<GameEventManager>.Instance.OpenGoldenEvent(out haveEvent);
        if (haveEvent) {
            return;
        }
        SingletonMono<GameEventManager>.Instance.OpenTimeSystemEvent(out openTimeSystemEvent);
        if (openTimeSystemEvent) {
            return;
        }
        SingletonMono<GameEventManager>.Instance.CheckTimeSkip(out timeSkipEvent);
        if (timeSkipEvent) {
            return;
        }
        // Every50Deep runs only when none of the three earlier checks opened anything.
        SingletonMono<GameEventManager>.Instance.Every50Deep();
    }
    #endregion
}
