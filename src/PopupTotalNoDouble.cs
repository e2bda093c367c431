/*
 * Shows the money earned from a fishing run with no ad options and closes itself. ShowPopup stores
 * the amount, colors the text for the time of day, picks a random caption and starts WaitToHide,
 * which calls HidePopup after 1.1 seconds. HidePopup moves the panel and money group away. It then
 * runs the event check, money tween, text cleanup, main group switch and Fisher idle, in the same
 * order as the plain collect in the ad version.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupTotalNoDouble : SingletonMono<PopupTotalNoDouble> {
    #region Serialized Field
    [SerializeField]
    private RectTransform RectTransformThis = default;
    [SerializeField]
    private RectTransform RectTransformMoneyGroup = default;
    [SerializeField]
    private GameObject GameObjectImageHideBlock = default;
    [Header("Money")]
    [SerializeField]
    private Text TextMoneyNow = default;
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
    private long Earn = default;
    #endregion

    /// <summary>
    /// DoHide closes the popup only while this is true; ShowPopup and HidePopup both set it to
    /// false.
    /// </summary>
    private bool CanClose;

    #region Basic Function
    private void Start() {
        EventTriggerListener.Get(this.GameObjectImageHideBlock).onClick += this.DoHide;
    }

    #endregion
    #region Public Function

    public void ShowPopup(long earn) {
        // With nothing earned the popup never opens and no auto-hide is scheduled.
        if (earn <= 0L) {
            SingletonMono<UIManager>.Instance.SwitchMainGroup(false);
            return;
        }
        this.RectTransformThis.anchoredPosition = Vector2.zero;
        this.RectTransformMoneyGroup.anchoredPosition = Vector2.zero;
        this.TextMoneyNow.text = SingletonMono<GameSystem>.Instance.NowMoneyText();
        this.AnimatorTextGoodJob.Play("Show");
        this.AnimatorTextMoney.Play("Show");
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
        // Float Range includes both ends: values below 33 give "Good job!", 33 up to 66 give
        // "Nice!", and the rest give "Awesome!".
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
        this.CanClose = false;
        this.IsOpen = true;
        this.StartCoroutine(this.WaitToHide());
    }

    #endregion
    private IEnumerator WaitToHide() {
        yield return new WaitForSeconds(1.1f);
        this.HidePopup();
    }

    #region Private Function
    //ClickClose.
    public void EscapeDo() {
        // Escape closes the popup at once, before the timer runs out.
        this.HidePopup();
    }
    //HideBlock.
    private void DoHide(GameObject gameObjectClick) {
        if (CanClose) {
            this.HidePopup();
        }
    }
    //Popup.
    private void HidePopup() {
        // The timer, escape and the block can each call this. The parked-position check turns
        // every call after the first into a no-op, so events and the money tween run once per
        // popup.
        if (this.RectTransformThis.anchoredPosition == Vector2.right * 10000f) {
            return;
        }
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        this.RectTransformMoneyGroup.anchoredPosition = Vector2.right * 10000f;
        this.CanClose = false;
        this.CheckGameEvent();
        SingletonMono<GameSystem>.Instance.TweenMoney();
        SingletonMono<TotalTween>.Instance.CleanText();
        SingletonMono<UIManager>.Instance.SwitchMainGroup(false);
        this.Fisher.SetIdle();
        this.IsOpen = false;
    }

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
        SingletonMono<GameEventManager>.Instance.Every50Deep();
    }
    #endregion
}
