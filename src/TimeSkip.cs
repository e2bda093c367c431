/*
 * Shows a speed-line overlay for time skips. MoveIn and MoveOut place the overlay. The coroutines
 * slide the speed lines left, run a callback once they pass a threshold, then kill the tween and
 * reset the lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TimeSkip : SingletonMono<TimeSkip> {
    #region Serialized Field
    [SerializeField]
    private RectTransform RectTransformThis = default;
    [SerializeField]
    private RectTransform RectTransformSpeedLineGroup = default;
    #endregion
    #region Basic Function
    private void Start() {
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
    }
    #endregion
    #region Public Function
    public void MoveIn() {
        this.RectTransformThis.anchoredPosition = Vector2.zero;
        this.RectTransformSpeedLineGroup.anchoredPosition = Vector2.zero;
    }

    public void MoveOut() {
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        this.RectTransformSpeedLineGroup.anchoredPosition = Vector2.zero;
    }

    public IEnumerator PlayTimeSkipOnce(SkipTimeEvent skipTimeEvent) {
        this.RectTransformSpeedLineGroup.DOAnchorPosX(-7500f, 1f).OnUpdate(() => {
            // OnUpdate fires on each tween update, so once x reaches -5440 the callback runs on
            // every remaining update of the pass, not just once.
            if (this.RectTransformSpeedLineGroup.anchoredPosition.x <= -5440f) {
                if (skipTimeEvent != null) {
                    skipTimeEvent();
                }
            }
        });
        // The tween is killed and the lines reset after one second, the tween's own length.
        yield return new WaitForSeconds(1f);
        this.RectTransformSpeedLineGroup.DOKill();
        this.RectTransformSpeedLineGroup.anchoredPosition = Vector2.zero;
    }

    public IEnumerator PlayTimeSkipTwice(SkipTimeEvent skipTimeEvent1, SkipTimeEvent skipTimeEvent2) {
        this.RectTransformSpeedLineGroup.DOAnchorPosX(-7500f, 1f).OnUpdate(() => {
            if (this.RectTransformSpeedLineGroup.anchoredPosition.x <= -5440f) {
                if (skipTimeEvent1 != null) {
                    skipTimeEvent1();
                }
            }
        });
        // The first pass is cut off after 0.6 seconds and reset before the second full pass
        // starts. That pass runs the second callback under the same threshold rule.
        yield return new WaitForSeconds(0.6f);
        this.RectTransformSpeedLineGroup.DOKill();
        this.RectTransformSpeedLineGroup.anchoredPosition = Vector2.zero;
        this.RectTransformSpeedLineGroup.DOAnchorPosX(-7500f, 1f).OnUpdate(() => {
            if (this.RectTransformSpeedLineGroup.anchoredPosition.x <= -5440f) {
                if (skipTimeEvent2 != null) {
                    skipTimeEvent2();
                }
            }
        });
        yield return new WaitForSeconds(1f);
        this.RectTransformSpeedLineGroup.DOKill();
        this.RectTransformSpeedLineGroup.anchoredPosition = Vector2.zero;
    }

    #endregion
}
