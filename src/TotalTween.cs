/*
 * Shows a running "+amount" total as animated text. AddSum adds to RealSum at once, sets the text
 * colour from BackgroundControl's time of day, and after 0.5 seconds tweens the displayed Sum
 * toward RealSum over TweenTime while the text scales to 1.5 and back. DoubleSum and TripleSum
 * multiply RealSum and tween right away. SetTweenTime should be called first, because TweenTime
 * starts at 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TotalTween : SingletonMono<TotalTween>
{
    [SerializeField]
    private Text TextTotalTween;
    [SerializeField]
    private RectTransform RectTransformTotalTween;

    private long realsum;
    private long RealSum
    {
        get { return realsum; }
        set
        {
            realsum = value;
        }
    }

    private long sum;
    private long Sum
    {
        get { return sum; }
        set
        {
            sum = value;
            // Every tween step passes through this setter, so the text shows each intermediate
            // value formatted by DigitMoney.
            TextTotalTween.text = "+" + SingletonMono<GameSystem>.Instance.DigitMoney(sum);
        }
    }

    private float TweenTime;
    private Tweener ThisTweener;

    void Start ()
    {
		
	}

    public void CleanText()
    {
        // The running tween is killed so that it stops rewriting the text after the text is
        // cleared. The sums are kept; ResetSum clears them.
        if (ThisTweener != null)
            ThisTweener.Kill();

        RectTransformTotalTween.localScale = Vector3.one;
        TextTotalTween.text = string.Empty;
    }

    public void ResetSum()
    {
        RealSum = 0;
        // This goes through the setter, so the text becomes "+" followed by zero formatted, not
        // empty.
        Sum = 0;
    }

    public void SetTweenTime(float time)
    {
        TweenTime = time;
    }

    public void AddSum(long addValue)
    {
        if (SingletonMono<BackgroundControl>.Instance.Now == RealWorldTime.Night)
            TextTotalTween.color = Color.white;
        else
            TextTotalTween.color = new Color(50f / 255f, 50f / 255f, 50f / 255f);

        RealSum += addValue;
        // Each call starts its own delayed tween, which reads RealSum when the delay ends. Calls
        // within 0.5 seconds of each other all tween to the latest total, and ThisTweener keeps
        // only the last one.
        StartCoroutine(DelayTween());
    }

    public void DoubleSum()
    {
        // With RealSum at 120 it becomes 240, and Sum climbs from its shown value to 240.
        RealSum *= 2;
        RectTransformTotalTween.DOScale(Vector3.one * 1.5f, 0.25f);
        ThisTweener = DOTween.To(() => Sum, x => Sum = x, RealSum, TweenTime).OnComplete(() =>
        {
            RectTransformTotalTween.DOScale(Vector3.one, 0.25f);
        });
    }

    public void TripleSum()
    {
        RealSum *= 3;
        RectTransformTotalTween.DOScale(Vector3.one * 1.5f, 0.25f);
        ThisTweener = DOTween.To(() => Sum, x => Sum = x, RealSum, TweenTime).OnComplete(() =>
        {
            RectTransformTotalTween.DOScale(Vector3.one, 0.25f);
        });
    }

    private IEnumerator DelayTween()
    {
        yield return new WaitForSeconds(0.5f);
        RectTransformTotalTween.DOScale(Vector3.one * 1.5f, 0.25f);
        ThisTweener = DOTween.To(() => Sum, x => Sum = x, RealSum, TweenTime).OnComplete(() =>
        {
            RectTransformTotalTween.DOScale(Vector3.one, 0.25f);
        });
    }
}
