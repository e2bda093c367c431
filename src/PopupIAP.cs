/*
 * Runs the purchase popup for a single in-app product, the one IAPManager names kProductIDdouble.
 * On each open, the popup asks IAPManager for a receipt. If one exists, it shows the bought mark
 * and hides the buy button; otherwise it shows the store price. A completed purchase sets
 * PlayerPrefsManager.IsAlwaysDouble and switches the view to the same owned state.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupIAP : SingletonMono<PopupIAP>
{
    [SerializeField]
    private RectTransform RectTransformThis = null;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentPopupBack = null;
    [SerializeField]
    private Image ImageBlock = null;
    [SerializeField]
    private Button ButtonBuy = null;
    [SerializeField]
    private GameObject GameObjectButtonX = null;
    [SerializeField]
    private Text TextPrice = null;
    [SerializeField]
    private Image ImageIsBuy = null;



    public bool IsOpen { get; private set; }


    void Start()
    {
        EventTriggerListener.Get(ButtonBuy.gameObject).onClick += this.OnClickBuy;
        EventTriggerListener.Get(GameObjectButtonX).onClick += this.OnClickClose;
    }


    public void ShowPopup()
    {
        RectTransformThis.anchoredPosition = Vector2.zero;
        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(0.5f, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("newAnimation", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2f;
        // The owned state is decided fresh on every open, so a receipt that arrives later is
        // reflected the next time the popup opens.
        if (SingletonMono<IAPManager>.Instance.ProductHasReceipt(IAPManager.kProductIDdouble))
        {
            TextPrice.text = string.Empty;
            ImageIsBuy.color = Color.white;
            ButtonBuy.interactable = false;
            ButtonBuy.gameObject.SetActive(false);
        }
        else
        {
            TextPrice.text = SingletonMono<IAPManager>.Instance.ProductPrice(IAPManager.kProductIDdouble);
            ImageIsBuy.color = Color.clear;
            ButtonBuy.interactable = true;
            ButtonBuy.gameObject.SetActive(true);
        }
        IsOpen = true;
    }

    public void EscapeDo()
    {
        this.OnClickClose(null);
    }

    private void OnClickBuy(GameObject gameObjectClick)
    {
        // A purchase is refused while a receipt exists, even if the button is still clickable.
        if (SingletonMono<IAPManager>.Instance.ProductHasReceipt(IAPManager.kProductIDdouble))
        {
            return;
        }
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        // AfterIAPBuyDouble runs only when IAPManager invokes it; nothing here changes until then.
        SingletonMono<IAPManager>.Instance.BuyProductID(IAPManager.kProductIDdouble, this.AfterIAPBuyDouble);
    }

    private void AfterIAPBuyDouble()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.AdsFinish);
        // The purchase is persisted before the UI switches to the owned look used by ShowPopup.
        PlayerPrefsManager.IsAlwaysDouble = true;
        TextPrice.text = string.Empty;
        ImageIsBuy.color = Color.white;
        ButtonBuy.interactable = false;
        ButtonBuy.gameObject.SetActive(false);
    }

    private void OnClickClose(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);
        this.HidePopup();
    }

    private void HidePopup()
    {
        // Hiding moves the popup off-screen and leaves the ad banner untouched.
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        IsOpen = false;
    }
}
