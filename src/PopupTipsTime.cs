/*
 * Shows a time-skip tip popup with a blocker fade and the popup-back animation. The confirm
 * button, or escape through EscapeDo, asks BackgroundControl to skip time and then parks the popup
 * far to the right. IsOpen tracks whether the popup is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupTipsTime : SingletonMono<PopupTipsTime> {
    #region Serialized Field
    [SerializeField]
    private RectTransform RectTransformThis = default;
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack = default;
    [SerializeField]
    private Image ImageBlock = default;
    #endregion
    [SerializeField]
    private GameObject GameObjectButtonGetIt = default;
    #region Public Property
    public bool IsOpen { get; private set; }
    #endregion

    #region Basic Function
    private void Start() {
        EventTriggerListener.Get(this.GameObjectButtonGetIt).onClick += this.ClickGetIt;
    }
    #endregion

    #region Public Function
    public void ShowPopup() {
        this.RectTransformThis.anchoredPosition = Vector2.zero;
        this.ImageBlock.color = Color.clear;
        this.ImageBlock.DOFade(0.5f, 0.25f);
        //Play popup animation.
        this.UnityArmatureComponentPopupBack.animation.Play("newAnimation", 1);
        this.UnityArmatureComponentPopupBack.animation.timeScale = 2f;
        this.IsOpen = true;
    }
    #endregion

    #region Private Function
    //ClickClose.
    public void EscapeDo() {
        this.ClickGetIt(null);
    }

    //ClickGetIt.
    private void ClickGetIt(GameObject gameObjectClick) {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        // The time skip is requested before the popup hides, so it happens whether the player taps
        // the button or presses escape.
        SingletonMono<BackgroundControl>.Instance.DoTimeSkip();
        this.HidePopup();
    }
    
    //Popup.
    private void HidePopup() {
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        this.IsOpen = false;
    }
    #endregion
}
