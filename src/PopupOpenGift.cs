/*
 * Runs a full-screen popup that reveals a gift item, either as a timed animation or directly in
 * its final layout. ShowPopup resets every animated part to a hidden start (scale zero, gift box
 * 2000 units up) and starts PlayGift, which tweens the parts in with DOTween and plays DragonBones
 * clips on the gift box. ShowStaticPopup jumps straight to the layout PlayGift ends in. The close
 * button, and EscapeDo once IsRunAnimate is false, both go through ClickCheck to HidePopup, which
 * moves the popup off-screen and resets the parts.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using DragonBones;

public class PopupOpenGift : SingletonMono<PopupOpenGift>
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Image ImageBlock;
    [Space]
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentGift;
    [SerializeField]
    private Transform TransformGift;
    [Space]
    [SerializeField]
    private RectTransform RectTransformImageItem;
    [SerializeField]
    private Image ImageItem;
    [SerializeField]
    private Sprite[] SpritesItem;
    [Space]
    [SerializeField]
    private RectTransform RectTransformLightGroup;
    [SerializeField]
    private RectTransform[] RectTransformsBuff;
    [Space]
    [SerializeField]
    private RectTransform RectTransformButtonCheck;
    [SerializeField]
    private GameObject GameObjectButtonCheck;

    /// <summary>
    /// Set by PlayGift for the length of the sequence and read only by EscapeDo.
    /// </summary>
    private bool IsRunAnimate;

    public bool IsOpen
    {
        get;
        private set;
    }

    void Start()
    {
        EventTriggerListener.Get(GameObjectButtonCheck).onClick += ClickCheck;
    }

    /// <summary>
    /// giftType indexes both SpritesItem and RectTransformsBuff, so it must be a valid index into
    /// each; only the chosen buff entry is grown by PlayGift, while the others stay at scale zero.
    /// </summary>
    public void ShowPopup(int giftType)
    {
        RectTransformThis.anchoredPosition = Vector2.zero;

        TransformGift.localPosition = Vector3.up * 2000f;

        RectTransformButtonCheck.localScale = Vector3.zero;

        // The backdrop starts fully transparent and fades to half alpha over 0.25 s.
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(0.5f, 0.25f);

        RectTransformImageItem.anchoredPosition = Vector2.zero;
        RectTransformImageItem.localScale = Vector3.zero;
        ImageItem.sprite = SpritesItem[giftType];

        RectTransformLightGroup.localScale = Vector3.zero;

        for (int i = 0; i < RectTransformsBuff.Length; i++)
        {
            RectTransformsBuff[i].localScale = Vector3.zero;
        }

        StartCoroutine(PlayGift(RectTransformsBuff[giftType]));

        IsOpen = true;
    }

    public void ShowStaticPopup(int giftType)
    {
        RectTransformThis.anchoredPosition = Vector2.zero;

        TransformGift.localPosition = Vector3.up * 2000f;

        RectTransformButtonCheck.localScale = Vector3.one;

        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(0.5f, 0.25f);

        RectTransformLightGroup.localScale = Vector3.one;

        // This is the end state of PlayGift: item 150 units up at double size, with the light and
        // the chosen buff at full scale. The gift box stays 2000 units up, out of view.
        RectTransformImageItem.anchoredPosition = Vector2.up * 150f;
        RectTransformImageItem.localScale = Vector3.one * 2f;
        ImageItem.sprite = SpritesItem[giftType];

        RectTransformsBuff[giftType].localScale = Vector3.one;

        IsOpen = true;
    }

    /// <summary>
    /// Timed reveal sequence of about 2.1 seconds; IsRunAnimate stays true throughout so the Escape
    /// key cannot close the popup mid-sequence.
    /// </summary>
    private IEnumerator PlayGift(RectTransform rectTransformBuff)
    {
        IsRunAnimate = true;

        UnityArmatureComponentGift.animation.Play("idle");
        TransformGift.DOLocalMove(Vector3.up * 150f, 0.3f);

        yield return new WaitForSeconds(0.15f);

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Drop);

        yield return new WaitForSeconds(0.6f);

        UnityArmatureComponentGift.animation.Play("open", 1);

        yield return new WaitForSeconds(0.1f);

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.AdsFinish);

        // The item overshoots to 650 units up at triple size, then the next step settles it back
        // to 150 units at double size, 0.25 s each.
        RectTransformImageItem.DOAnchorPos(Vector2.up * 650f, 0.25f);
        RectTransformImageItem.DOScale(Vector3.one * 3f, 0.25f);

        RectTransformLightGroup.DOScale(Vector3.one, 0.05f);

        yield return new WaitForSeconds(0.25f);

        RectTransformImageItem.DOAnchorPos(Vector2.up * 150f, 0.25f);
        RectTransformImageItem.DOScale(Vector3.one * 2f, 0.25f);

        yield return new WaitForSeconds(0.25f);

        rectTransformBuff.DOScale(Vector3.one, 0.25f);

        yield return new WaitForSeconds(0.5f);

        RectTransformButtonCheck.DOScale(Vector3.one, 0.25f);

        yield return new WaitForSeconds(0.25f);

        IsRunAnimate = false;
    }

    public void EscapeDo()
    {
        if (IsRunAnimate)
        {
            return;
        }

        // Null is passed because ClickCheck never reads its argument.
        ClickCheck(null);
    }

    private void ClickCheck(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        HidePopup();
    }

    private void HidePopup()
    {
        // Hiding moves the popup 10000 units right instead of deactivating it; both show methods
        // move it back to zero.
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;

        TransformGift.localPosition = Vector3.up * 2000f;

        RectTransformButtonCheck.localScale = Vector3.zero;

        RectTransformLightGroup.localScale = Vector3.zero;

        RectTransformImageItem.anchoredPosition = Vector2.zero;
        RectTransformImageItem.localScale = Vector3.zero;

        for (int i = 0; i < RectTransformsBuff.Length; i++)
        {
            RectTransformsBuff[i].localScale = Vector3.zero;
        }

        IsOpen = false;
    }
}
