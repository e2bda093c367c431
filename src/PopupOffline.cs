/*
 * Shows the money earned while the player was offline, with two choices: collect, or watch an ad
 * to double the amount. The Earn property updates its label on every write, which lets a DOTween
 * tween count the number up on screen. Double goes through AdsManager, or runs directly in the
 * editor, and then runs the AdsDelayDouble coroutine. That coroutine credits the extra amount,
 * animates the label and then closes the popup. While it runs, IsRunCoroutine makes both buttons
 * and escape do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using System;

public class PopupOffline : SingletonMono<PopupOffline>
{
    [SerializeField]
    private RectTransform RectTransformThis = null;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentPopupBack = null;
    [SerializeField]
    private Image ImageBlock = null;
    [SerializeField]
    private Text TextEarn = null;
    [SerializeField]
    private GameObject GameObjectButtonCollect = null;
    [SerializeField]
    private GameObject GameObjectButtonCollectX2 = null;
    [SerializeField]
    private RectTransform RectTransformTextEarn = null;


    public bool IsOpen { get; private set; }
    private long earn;
    /// <summary>
    /// Every write, including each tween step, formats the value through GameSystem.DigitMoney and
    /// prefixes "+".
    /// </summary>
    private long Earn
    {
        get { return earn; }
        set
        {
            earn = value;
            TextEarn.text = "+" + SingletonMono<GameSystem>.Instance.DigitMoney(earn);
        }
    }
    /// <summary>
    /// This flag is true for the whole doubling sequence and blocks Collect and CollectX2.
    /// </summary>
    private bool IsRunCoroutine;


    void Start()
    {
        EventTriggerListener.Get(GameObjectButtonCollect).onClick += this.Collect;
        EventTriggerListener.Get(GameObjectButtonCollectX2).onClick += this.CollectX2;
    }


    public void ShowPopup(long offlineEarn)
    {
        RectTransformThis.anchoredPosition = Vector2.zero;
        // The scale and both buttons are reset here because the doubling path leaves the label
        // scaled and hides the buttons.
        RectTransformTextEarn.localScale = Vector3.one;
        GameObjectButtonCollect.SetActive(true);
        GameObjectButtonCollectX2.SetActive(true);
        SingletonMono<UIManager>.Instance.SwitchMainGroup(true);
        SingletonMono<UIManager>.Instance.SwitchMoneyGroup(false);
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Offline);
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(0.8f, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("button_popup", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2f;
        Earn = offlineEarn;
        IsOpen = true;

    }

    public void EscapeDo()
    {
        // Escape acts like Collect, so it is ignored while doubling runs.
        this.Collect(null);
    }

    private void Collect(GameObject gameObjectClick)
    {
        if (IsRunCoroutine)
        {
            return;
        }
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);
        // Collect only plays a sound and hides the popup; it does not change RealMoney.
        this.HidePopup();
    }

    private void CollectX2(GameObject gameObjectClick)
    {
        if (IsRunCoroutine)
        {
            return;
        }
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        AnalyticsManager.ClickOfflineDouble();
        this.AdsDo();
    }

    private void AdsDo()
    {
        // In the editor the ad is skipped and the doubling runs at once.
        if (Application.isEditor)
        {
            GameObjectButtonCollect.SetActive(false);
            GameObjectButtonCollectX2.SetActive(false);
            StartCoroutine(this.AdsDelayDouble());
            return;
        }
        SingletonMono<AdsManager>.Instance.ShowAds(this.DoubleOfflineAdDisplayListener());
    }

    private Heyzap.HZIncentivizedAd.AdDisplayListener DoubleOfflineAdDisplayListener()
    {
        return delegate (string adState, string adTag)
        {
            Debug.Log("AdDisplayListener " + adState + " " + adTag);
            // Only the "incentivized_result_complete" state, a video watched to its end, triggers
            // the double. Other states are logged and change nothing.
            if (adState.Equals("incentivized_result_complete"))
            {
                GameObjectButtonCollect.SetActive(false);
                GameObjectButtonCollectX2.SetActive(false);
                StartCoroutine(this.AdsDelayDouble());
            }
        };
    }

    IEnumerator AdsDelayDouble()
    {
        IsRunCoroutine = true;
        // The extra amount is credited once, before any animation. For example, with Earn at 500,
        // RealMoney gains 500 and the label then counts from 500 to 1000.
        SingletonMono<GameSystem>.Instance.RealMoney += Earn;
        yield return new WaitForSeconds(0.25f);
        // The target Earn * 2 is taken when the tween is created, and each step writes to Earn
        // through its setter.
        DOTween.To(() => Earn, x => Earn = x, Earn * 2, 1f);
        RectTransformTextEarn.DOScale(Vector3.one * 1.2f, 1f);
        // The label scales to 1.2 over one second, pops to 1.7, then settles at 1.5. The whole
        // sequence lasts about 2.75 seconds before closing.
        yield return new WaitForSeconds(1f);
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.AdsFinish);
        RectTransformTextEarn.DOScale(Vector3.one * 1.7f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        RectTransformTextEarn.DOScale(Vector3.one * 1.5f, 0.5f);
        yield return new WaitForSeconds(1f);
        SingletonMono<GameSystem>.Instance.TweenMoney();
        // HidePopupForDouble does not clear IsOpen; the next lines clear the busy flag and IsOpen
        // afterward.
        this.HidePopupForDouble();
        IsRunCoroutine = false;
        IsOpen = false;
    }

    private void HidePopup()
    {
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        SingletonMono<UIManager>.Instance.SwitchMainGroup(false);
        SingletonMono<UIManager>.Instance.SwitchMoneyGroup(true);
        RectTransformTextEarn.localScale = Vector3.one;
        IsOpen = false;
    }

    private void HidePopupForDouble()
    {
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        SingletonMono<UIManager>.Instance.SwitchMainGroup(false);
        SingletonMono<UIManager>.Instance.SwitchMoneyGroup(true);
        RectTransformTextEarn.localScale = Vector3.one;
    }
}
