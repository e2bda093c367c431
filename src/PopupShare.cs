/*
 * Shows one or more caught fish in a popup, one at a time, and lets the player share a screenshot
 * of it. ShowPopup appends fish ids to FishList and renders the entry at NowIndex through
 * ShowData. ShowData instantiates the fish prefab, fills name, size, star and rank, and starts
 * FishRunScale so the fish follows the popup-back animation. Each close click shows the next
 * entry; after the last one it may start the Fisher reward flow, and HidePopup then empties the
 * list and resets the index. The share button captures the screen with most canvases off and the
 * logo canvas on, then passes the file to NativeShare.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.IO;

public class PopupShare : SingletonMono<PopupShare> {
    #region Serialized Field
    [SerializeField]
    private RectTransform RectTransformThis = default;
    [SerializeField]
    private DragonBones.UnityArmatureComponent UnityArmatureComponentPopupBack = default;
    [SerializeField]
    private Image ImageBlock = default;
    [SerializeField]
    private RectTransform RectTransformFishAnchor = default;
    [SerializeField]
    private RectTransform RectTransformPopupBack = default;
    [SerializeField]
    private Text TextName = default;
    [SerializeField]
    private Text TextSize = default;
    [SerializeField]
    private Image ImageStar = default;
    [SerializeField]
    private Image ImageNewFish = default;
    [SerializeField]
    private GameObject GameObjectParticle = default;
    [SerializeField]
    private Image ImageCamera = default;
    [SerializeField]
    private RectTransform RectTransformImageCamera = default;
    [Header("Camera")]
    [SerializeField]
    private Sprite[] SpritesCamera = new Sprite[2] { default, default };
    [Header("Rank")]
    [SerializeField]
    private Text TextRank = default;
    [SerializeField]
    private Sprite[] SpritesRankOutline = new Sprite[2] { default, default };
    [SerializeField]
    private Image ImageOutLine = default;
    [Header("XAndShare")]
    [SerializeField]
    private GameObject GameObjectButtonX = default;
    [SerializeField]
    private GameObject GameObjectButtonShare = default;
    [Header("ShareCanvas")]
    [SerializeField]
    private Canvas CanvasLogo = default;
    [SerializeField]
    private Canvas CanvasAlbum = default;
    [SerializeField]
    private Canvas CanvasImageNewFish = default;
    [SerializeField]
    private Canvas CanvasTextRank = default;
    [SerializeField]
    private Canvas CanvasMain;
    [SerializeField]
    private Canvas CanvasGame;
    [SerializeField]
    private Fisher Fisher;
    #endregion

    #region Public Property
    public bool IsOpen { get; private set; }
    #endregion

    #region Private Field
    /// <summary>
    /// Fish ids queued for display. ShowData reads the entry at NowIndex, and only HidePopup clears
    /// the list.
    /// </summary>
    private List<string> FishList = new List<string>();
    /// <summary>
    /// Index of the entry now shown; ClickClose moves it forward and HidePopup sets it back to 0.
    /// </summary>
    private int NowIndex = 0;
    /// <summary>
    /// The fish prefab instance on screen. ShowData destroys it before making the next one, so only
    /// one clone sits under the anchor.
    /// </summary>
    private GameObject CloneFishUI;
    #endregion

    #region Basic Function
    private void Start() {
        EventTriggerListener.Get(this.GameObjectButtonX).onClick += this.ClickClose;
        //XAndShare.
        EventTriggerListener.Get(this.GameObjectButtonShare).onDown += this.OnDownShare;
        EventTriggerListener.Get(this.GameObjectButtonShare).onUp += this.OnUpShare;
    }
    #endregion

    #region Public Function
    /// <summary>
    /// Shows a single fish as already known. ShowData runs with isNew false, so the rank text stays
    /// clear and no new-fish sound plays, and the new-fish badge and particles are hidden. A null
    /// or empty id is ignored and the popup stays as it was.
    /// </summary>
    public void ShowPopup(string id) {
        if (string.IsNullOrEmpty(id)) {
            return;
        }
        this.PopupMoveIn();
        this.FishList.Add(id);
        this.ShowData(this.NowIndex, isNew: false);
        this.ImageNewFish.color = Color.clear;
        this.GameObjectParticle.SetActive(false);
    }

    /// <summary>
    /// Shows a batch of newly caught fish, starting at NowIndex; ClickClose reaches the rest. An
    /// empty list returns before anything is shown.
    /// </summary>
    public void ShowPopup(List<string> fishList) {
        if (fishList.Count <= 0) {
            return;
        }
        this.PopupMoveIn();
        this.FishList.AddRange(fishList);
        this.ShowData(this.NowIndex, isNew: true);
        this.ImageNewFish.color = Color.white;
        this.GameObjectParticle.SetActive(true);
    }
    #endregion

    #region Private Function
    //Popup.
    private void PopupMoveIn() {
        // A hidden popup is parked far to the right, and showing it moves it back to the origin.
        this.RectTransformThis.anchoredPosition = Vector2.zero;
        this.ImageBlock.color = Color.clear;
        // The blocker fades from clear to half opacity over a quarter second.
        this.ImageBlock.DOFade(0.5f, 0.25f);
    }
    private void ShowData(int index, bool isNew) {
        //Play popup animation.
        this.UnityArmatureComponentPopupBack.animation.Play("newAnimation", 1);
        this.UnityArmatureComponentPopupBack.animation.timeScale = 2f;
        string id = this.FishList[index];
        if (this.CloneFishUI != null) {
            Destroy(this.CloneFishUI);
            this.CloneFishUI = null;
        }
        // The per-fish PictureScale is applied to the anchor after the clone is parented.
        this.RectTransformFishAnchor.localScale = Vector3.one;
        // The prefab is loaded from Resources under FishUI using the table's Name for this id, so
        // each fish needs a prefab with that name there.
        this.CloneFishUI = Instantiate(Resources.Load<GameObject>("FishUI/" + SingletonTable<FishTable, FishData>.Instance.Name(id)));
        // worldPositionStays false keeps the prefab's local values relative to the anchor instead
        // of keeping its world placement.
        this.CloneFishUI.transform.SetParent(this.RectTransformFishAnchor, worldPositionStays: false);
        this.CloneFishUI.transform.localPosition = Vector3.zero;
        this.RectTransformFishAnchor.localScale = Vector3.one * SingletonTable<FishTable, FishData>.Instance.PictureScale(id);
        this.TextName.text = SingletonTable<FishTable, FishData>.Instance.NameLocal(id);
        this.TextSize.text = SingletonTable<FishTable, FishData>.Instance.Size(id).ToString() + "m";
        // The star shows only when a golden one of this fish is already owned.
        this.ImageStar.color = Singleton<PlayerDataSystem>.Instance.CheckIsNewGolden(id) ? Color.clear : Color.white;
        // ShowRank picks the text and outline from the table rank; isNew decides whether the rank
        // text can be seen.
        this.ShowRank(id, isNew);
        //保留(特殊魚第一次的判斷)
        if (isNew) {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.NewFish);
            if (id == "Fish18") {
            }
        }
        this.IsOpen = true;
        // Every ShowData call starts a new FishRunScale.
        this.StartCoroutine(this.FishRunScale());
    }
    /// <summary>
    /// Stretches the fish clone with the popup back while its animation plays, then settles it at a
    /// uniform 100. Each frame the clone gets x = 100 × back.x and y = 100 × back.y, with z at 0.
    /// For a back scale of (0.5, 0.8) that gives (50, 80, 0). If there is no clone the coroutine
    /// ends at once.
    /// </summary>
    private IEnumerator FishRunScale() {
        if (this.CloneFishUI == null) {
            yield break;
        }
        while (this.UnityArmatureComponentPopupBack.animation.isPlaying) {
            this.CloneFishUI.transform.localScale = 100f * this.RectTransformPopupBack.localScale.x * Vector3.right +
                                                    100f * this.RectTransformPopupBack.localScale.y * Vector3.up;
            yield return null;
        }
        this.CloneFishUI.transform.localScale = Vector3.one * 100f;
    }
    //Rank.
    private void ShowRank(string id, bool isNew) {
        // Both colors stay clear unless isNew, so for a fish shown through the single-id ShowPopup
        // the rank text is invisible while the outline still shows.
        Color blue = Color.clear;
        Color purple = Color.clear;
        if (isNew) {
            ColorUtility.TryParseHtmlString("#3649FF", out blue);
            ColorUtility.TryParseHtmlString("#B312FE", out purple);
        }
        // A rank that matches none of the three cases leaves the text and outline as the previous
        // fish set them.
        switch (SingletonTable<FishTable, FishData>.Instance.Rank(id)) {
            case (int)Rank.平民:
                this.TextRank.color = Color.clear;
                this.TextRank.text = string.Empty;
                this.ImageOutLine.sprite = null;
                this.ImageOutLine.color = Color.clear;
                break;
            case (int)Rank.稀有:
                this.TextRank.color = blue;
                this.TextRank.text = "Rare";
                this.ImageOutLine.sprite = this.SpritesRankOutline[0];
                this.ImageOutLine.color = Color.white;
                break;
            case (int)Rank.史詩:
                this.TextRank.color = purple;
                this.TextRank.text = "Epic";
                this.ImageOutLine.sprite = this.SpritesRankOutline[1];
                this.ImageOutLine.color = Color.white;
                break;
        }
    }

    //ClickClose.
    public void EscapeDo() {
        // Escape runs the same path as the close button.
        this.ClickClose(null);
    }
    private void ClickClose(GameObject gameObjectClick) {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);
        // With three queued fish, clicks at NowIndex 0 and 1 show entries 1 and 2, and the click
        // at 2 closes the popup. Every entry after the first is shown with isNew true.
        if ((this.NowIndex + 1) < this.FishList.Count && this.FishList.Count > 0) {
            this.NowIndex++;
            this.ShowData(this.NowIndex, isNew: true);
        }
        else {
            // The reward step runs only when the fisher is in the TotalShowNewFish state;
            // HidePopup follows either way.
            if (this.Fisher.NowState == FishingNowState.TotalShowNewFish) {
                this.Fisher.TotalPlayFishReward();
            }
            this.HidePopup();
        }
    }

    //Share.
    private void OnDownShare(GameObject gameObjectClick) {
        // The pressed look uses the second camera sprite and lowers the icon to the origin.
        // OnUpShare restores the first sprite and an 8-unit lift.
        this.ImageCamera.sprite = this.SpritesCamera[1];
        this.RectTransformImageCamera.anchoredPosition = Vector2.zero;
    }
    private void OnUpShare(GameObject gameObjectClick) {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);
        this.RectTransformImageCamera.anchoredPosition = Vector2.up * 8f;
        this.ImageCamera.sprite = this.SpritesCamera[0];
        // The old screenshot is deleted first, so the File.Exists wait in ShareCoroutine only
        // succeeds once the new capture has been written.
        if (File.Exists(Application.persistentDataPath + "/ScreenShot.png")) {
            File.Delete(Application.persistentDataPath + "/ScreenShot.png");
        }
        // ShareCoroutine looks for this file under persistentDataPath.
        ScreenCapture.CaptureScreenshot("ScreenShot.png");
        this.StartCoroutine(this.ShareCoroutine());
    }
    /// <summary>
    /// Hides the close button, the particles and the main, game, album, badge and rank canvases,
    /// and shows the logo canvas. It then waits for the screenshot file, shares it and restores
    /// everything. These first changes run in the same frame as the capture request, before the
    /// first yield.
    /// </summary>
    private IEnumerator ShareCoroutine() {
        float Timer = 0f;
        WaitForSeconds waitForSeconds = new WaitForSeconds(Time.deltaTime);
        // The particle state is saved so the restore step puts it back as found; single-id popups
        // keep particles off.
        bool particleWasActive = this.GameObjectParticle.activeSelf;
        this.GameObjectButtonX.SetActive(false);
        this.GameObjectParticle.SetActive(false);

        this.CanvasMain.enabled = false;
        this.CanvasGame.enabled = false;
        this.CanvasAlbum.enabled = false;
        this.CanvasImageNewFish.enabled = false;
        this.CanvasTextRank.enabled = false;
        this.CanvasLogo.enabled = true;
        // Each pass waits about one frame plus one more and adds deltaTime for each. After roughly
        // 5 seconds without the file it stops waiting.
        while (!File.Exists(Application.persistentDataPath + "/ScreenShot.png")) {
            yield return waitForSeconds;
            Timer += Time.deltaTime;
            if (Timer >= 5f)
                break;
            yield return null;
            Timer += Time.deltaTime;
        }
        Timer = 0f;
        // If the file never appeared, nothing is shared, but the UI is still restored.
        if (File.Exists(Application.persistentDataPath + "/ScreenShot.png"))
            NativeShare.Share(Application.persistentDataPath + "/ScreenShot.png", string.Empty, string.Empty, true, "nativeshare.fishingquest");
        this.GameObjectButtonX.SetActive(true);
        this.GameObjectParticle.SetActive(particleWasActive);

        this.CanvasMain.enabled = true;
        this.CanvasGame.enabled = true;
        this.CanvasAlbum.enabled = true;
        this.CanvasImageNewFish.enabled = true;
        this.CanvasTextRank.enabled = true;
        this.CanvasLogo.enabled = false;
    }

    //Popup.
    private void HidePopup() {
        // Emptying the list and zeroing the index let the next ShowPopup start a fresh queue at
        // entry 0.
        this.RectTransformThis.anchoredPosition = Vector2.right * 10000f;
        this.GameObjectParticle.SetActive(false);
        this.FishList.Clear();
        this.NowIndex = 0;
        this.IsOpen = false;
    }
    #endregion
}
