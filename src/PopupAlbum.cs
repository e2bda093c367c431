/*
 * Runs the fish album popup, which shows collected fish in pages of eight and lets the player
 * claim one gift per fully collected page. Start builds one page element and one page dot per page
 * from the fish table, then hooks the scroll, close and reward inputs. Each time the scroll moves,
 * the current page from MyScrollSnap drives the dot colours and the reward button state. Claims
 * are stored as five per-page flags on PlayerDataSystem. Those flags, together with the player's
 * owned fish list, decide both this popup's button and the tip animation on the main album button.
 */
using UnityEngine;
using System.Collections.Generic;
using DragonBones;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class PopupAlbum : SingletonMono<PopupAlbum>
{
    [SerializeField]
    private RectTransform RectTransformThis = null;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentPopupBack = null;
    [SerializeField]
    private Image ImageBlock = null;
    [SerializeField]
    private ScrollRect ScrollRectAlbum = null;
    [SerializeField]
    private MyScrollSnap MyScrollSnap = null;
    [SerializeField]
    private GameObject PrefabPageDot = null;
    [SerializeField]
    private RectTransform RectTransformPageDotGroup = null;
    [SerializeField]
    private GameObject PrefabAlbumGroupElement = null;
    [SerializeField]
    private GameObject GameObjectImageGetReward = null;
    [SerializeField]
    private Image ImageGetReward = null;
    /// <summary>
    /// Indexed by page number; the sprite for a page is shown once that page's gift has been
    /// claimed.
    /// </summary>
    [SerializeField]
    private Sprite[] SpritesReward = null;
    [SerializeField]
    private Animator AnimatorButtonAlbum = null;
    [SerializeField]
    private Animator AnimatorGetReward = null;
    [SerializeField]
    private Animator AnimatorAlbumTipsLight = null;
    [SerializeField]
    private Animator AnimatorGiftTipsLight = null;
    [SerializeField]
    private Animator AnimatorAlbumTipsLight2 = null;
    [SerializeField]
    private Animator AnimatorGiftTipsLight2 = null;
    [SerializeField]
    private Fisher Fisher = null;
    [SerializeField]
    private GameObject GameObjectButtonX = null;


    /// <summary>
    /// Holds one dot per page, where the list index equals the page index. Red marks the current
    /// page and white marks every other page.
    /// </summary>
    private List<Image> ImagesPageDot = new List<Image>();
    private List<AlbumGroupElement> AlbumGroupElements = new List<AlbumGroupElement>();
    /// <summary>
    /// Index 0 is shown while the current page is still incomplete. Index 1 is shown when the page
    /// is complete but its gift is not yet claimed.
    /// </summary>
    [SerializeField]
    private Sprite[] SpritesCanGet = new Sprite[2];




    /// <summary>
    /// Only ShowPopup and HidePopup change this flag.
    /// </summary>
    public bool IsOpen { get; private set; }



    void Start()
    {
        // Pages are built before the scroll listener is added, because that listener indexes
        // ImagesPageDot.
        SetupPage();

        ScrollRectAlbum.onValueChanged.AddListener(ScrollRectAlbumOnDrag);
        EventTriggerListener.Get(GameObjectButtonX).onClick += this.ClickClose;
        EventTriggerListener.Get(GameObjectImageGetReward).onClick += this.ClickGetReward;
    }

    private void SetupPage()
    {
        var list = SingletonTable<FishTable, FishData>.Instance.ListID;
        // The page count is rounded up so that a partial last page still gets its own page. For
        // example, 37 fish gives 37 / 8 = 4 with remainder 5, so 5 pages.
        int pageNum = list.Count / 8;
        if (list.Count % 8 > 0)
        {
            pageNum += 1;
        }
        for (int i = 0; i < pageNum; i++)
        {
            ImagesPageDot.Add(Instantiate(PrefabPageDot, RectTransformPageDotGroup).GetComponent<Image>());
            AlbumGroupElements.Add(Instantiate(PrefabAlbumGroupElement, ScrollRectAlbum.content).GetComponent<AlbumGroupElement>());
            AlbumGroupElements[i].SetData(i);
        }
        ImagesPageDot[0].color = Color.red;
        // The templates are destroyed after cloning, so SetupPage can build pages only once.
        Destroy(PrefabPageDot);
        Destroy(PrefabAlbumGroupElement);
    }

    private void ScrollRectAlbumOnDrag(Vector2 pos)
    {
        int nowPage = MyScrollSnap.NowPage;
        // Any NowPage outside the built dot range is ignored, leaving the dots and the reward
        // button as they were.
        if (nowPage < 0 || nowPage > ImagesPageDot.Count - 1)
        {
            return;
        }
        for (int i = 0; i < ImagesPageDot.Count; i++)
        {
            ImagesPageDot[i].color = Color.white;
        }
        ImagesPageDot[nowPage].color = Color.red;
        ShowRewardStateNowContext();
    }

    public void EscapeDo()
    {
        // Closing by escape goes through ClickClose, so it plays the same sound as pressing X.
        this.ClickClose(null);
    }

    private void ClickClose(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);
        this.HidePopup();
    }

    private void ClickGetReward(GameObject gameObjectClick)
    {
        int nowPage = MyScrollSnap.NowPage;
        // Nothing happens, not even the static gift view, until every fish on the current page is
        // owned.
        if (!ThisPageAllGet(nowPage))
        {
            return;
        }
        // Each page follows the same order: open the gift, set its claim flag, refresh this page's
        // button, then refresh the main album button. Refreshing before setting the flag would
        // still show "can claim" after a claim. Any later click on a claimed page only reopens the
        // static gift view.
        if (nowPage == 0 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1)
        {
            Debug.Log("Get 1");
            SingletonMono<PopupOpenGift>.Instance.ShowPopup(0);
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 = true;
            this.ShowRewardStateNowContext();
            CheckFishAllGetAndRewardGet();
            Fisher.SwitchPlayer();
        }
        else if (nowPage == 0 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1)
        {
            SingletonMono<PopupOpenGift>.Instance.ShowStaticPopup(0);
        }
        else if (nowPage == 1 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2)
        {
            Debug.Log("Get 2");
            SingletonMono<PopupOpenGift>.Instance.ShowPopup(1);
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2 = true;
            this.ShowRewardStateNowContext();
            CheckFishAllGetAndRewardGet();
            Fisher.SwitchPlayer();
        }
        else if (nowPage == 1 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2)
        {
            SingletonMono<PopupOpenGift>.Instance.ShowStaticPopup(1);
        }
        else if (nowPage == 2 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3)
        {
            Debug.Log("Get 3");
            SingletonMono<PopupOpenGift>.Instance.ShowPopup(2);
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 = true;
            this.ShowRewardStateNowContext();
            CheckFishAllGetAndRewardGet();
            Fisher.SwitchPlayer();
        }
        else if (nowPage == 2 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3)
        {
            SingletonMono<PopupOpenGift>.Instance.ShowStaticPopup(2);
        }
        else if (nowPage == 3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            Debug.Log("Get 4");
            SingletonMono<PopupOpenGift>.Instance.ShowPopup(3);
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4 = true;
            this.ShowRewardStateNowContext();
            CheckFishAllGetAndRewardGet();
            Fisher.SwitchPlayer();
        }
        else if (nowPage == 3 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            SingletonMono<PopupOpenGift>.Instance.ShowStaticPopup(3);
        }
        else if (nowPage == 4 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5)
        {
            Debug.Log("Get 5");
            SingletonMono<PopupOpenGift>.Instance.ShowPopup(4);
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5 = true;
            this.ShowRewardStateNowContext();
            CheckFishAllGetAndRewardGet();
            Fisher.SwitchPlayer();
            // Only the fifth page's first claim also calls AddOneState. A NowPage above 4 matches
            // none of the branches and does nothing.
            Singleton<PlayerDataSystem>.Instance.AddOneState();
        }
        else if (nowPage == 4 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5)
        {
            SingletonMono<PopupOpenGift>.Instance.ShowStaticPopup(4);
        }
    }


    public void ShowPopup()
    {
        // The popup is shown by moving it to the anchor origin. HidePopup moves it 10000 units
        // right, so the object stays active while hidden.
        RectTransformThis.anchoredPosition = Vector2.zero;
        this.MyScrollSnap.ReturnToFirstPage();
        ImageBlock.color = Color.clear;
        // The blocker starts fully transparent and fades to half alpha over a quarter second.
        ImageBlock.DOFade(0.5f, 0.25f);
        UnityArmatureComponentPopupBack.animation.Play("newAnimation", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2f;
        // Each page element is refreshed on every open, so fish caught while the popup was closed
        // show up.
        for (int i = 0; i < AlbumGroupElements.Count; i++)
        {
            AlbumGroupElements[i].RunShowHave();
        }
        // MyScrollSnap was just sent back to the first page, so this sets the button for page 0.
        this.ShowRewardStateNowContext();
        SingletonMono<AdsManager>.Instance.HideBanner();
        IsOpen = true;
    }

    private void HidePopup()
    {
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        SingletonMono<AdsManager>.Instance.ShowBanner();
        IsOpen = false;
    }

    private void ShowRewardStateNowContext()
    {
        int currentIndex = MyScrollSnap.NowPage;
        // Page indices outside 0 to 4 match no case, so the reward button keeps its previous look.
        switch (currentIndex)
        {
            case 0:
                this.SwitchRewardStateNow(currentIndex,
                    Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1);
                break;
            case 1:
                this.SwitchRewardStateNow(currentIndex,
                    Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2);
                break;
            case 2:
                this.SwitchRewardStateNow(currentIndex,
                    Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3);
                break;
            case 3:
                this.SwitchRewardStateNow(currentIndex,
                    Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4);
                break;
            case 4:
                this.SwitchRewardStateNow(currentIndex,
                    Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5);
                break;
        }
    }

    /// <summary>
    /// The button takes one of three looks. An incomplete page shows idle animations and
    /// SpritesCanGet[0]. A complete and claimed page shows idle animations and that page's reward
    /// sprite. A complete but unclaimed page plays the tip animations with SpritesCanGet[1].
    /// </summary>
    private void SwitchRewardStateNow(int index, bool isFinishAndGet)
    {
        if (!ThisPageAllGet(index))
        {
            AnimatorGetReward.Play("Idle");
            AnimatorGiftTipsLight.Play("Idle");
            AnimatorGiftTipsLight2.Play("Idle2");
            this.ImageGetReward.sprite = this.SpritesCanGet[0];
            return;
        }
        if (isFinishAndGet)
        {
            AnimatorGetReward.Play("Idle");
            AnimatorGiftTipsLight.Play("Idle");
            AnimatorGiftTipsLight2.Play("Idle2");
            this.ImageGetReward.sprite = this.SpritesReward[index];
        }
        else
        {
            AnimatorGetReward.Play("Tips");
            AnimatorGiftTipsLight.Play("Tips");
            AnimatorGiftTipsLight2.Play("Tips2");
            this.ImageGetReward.sprite = this.SpritesCanGet[1];
        }
    }

    private bool ThisPageAllGet(int page)
    {
        // A partial last page (for example page 4 with 37 fish) checks only the 5 fish that exist.
        var list = SingletonTable<FishTable, FishData>.Instance.ListID.GetRange(page * 8, Mathf.Min(8, SingletonTable<FishTable, FishData>.Instance.ListID.Count - page * 8));
        for (int i = 0; i < list.Count; i++)
        {
            // GetHaveFishList is fetched again for each fish. The check fails at the first fish on
            // the page that is not owned.
            if (!Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains(list[i]))
            {
                // The result is false as soon as one fish is missing. A page whose range holds no
                // fish returns true, because the loop never runs.
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The pages are tested in order and the first page that is complete and unclaimed turns on the
    /// main album button's tips. For each page, completeness is tested before its flag. The button
    /// goes idle only when no page from 0 to 4 qualifies.
    /// </summary>
    public void CheckFishAllGetAndRewardGet()
    {
        if (ThisPageAllGet(0) && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1)
        {
            AnimatorButtonAlbum.Play("Tips");
            AnimatorAlbumTipsLight.Play("Tips");
            AnimatorAlbumTipsLight2.Play("Tips2");
        }
        else if (ThisPageAllGet(1) && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2)
        {
            AnimatorButtonAlbum.Play("Tips");
            AnimatorAlbumTipsLight.Play("Tips");
            AnimatorAlbumTipsLight2.Play("Tips2");
        }
        else if (ThisPageAllGet(2) && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3)
        {
            AnimatorButtonAlbum.Play("Tips");
            AnimatorAlbumTipsLight.Play("Tips");
            AnimatorAlbumTipsLight2.Play("Tips2");
        }
        else if (ThisPageAllGet(3) && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            AnimatorButtonAlbum.Play("Tips");
            AnimatorAlbumTipsLight.Play("Tips");
            AnimatorAlbumTipsLight2.Play("Tips2");
        }
        else if (ThisPageAllGet(4) && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5)
        {
            AnimatorButtonAlbum.Play("Tips");
            AnimatorAlbumTipsLight.Play("Tips");
            AnimatorAlbumTipsLight2.Play("Tips2");
        }
        else
        {
            AnimatorButtonAlbum.Play("Idle");
            AnimatorAlbumTipsLight.Play("Idle");
            AnimatorAlbumTipsLight2.Play("Idle2");
        }
    }
}
