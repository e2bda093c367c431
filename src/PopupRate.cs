/*
 * Asks the player to rate the game and shows the popup only while the saved rate flag is unset.
 * ShowPopup opens the panel, starts the crab scale-follow coroutine and brings the stars in one
 * after another. isRate records whether Rate was pressed during this opening. ClickRate reports
 * true and opens the store, ClickClose reports false, and a focus return while open reports false
 * unless the player rated, then hides. HidePopup moves the panel off-screen, turns the stars off
 * and clears isRate.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using DragonBones;

public class PopupRate : SingletonMono<PopupRate>
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentPopupBack;
    [SerializeField]
    private Image ImageBlock;
    [Space]
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentCrabUI;
    [SerializeField]
    private Transform TransformCrabUI;
    [SerializeField]
    private RectTransform RectTransformPopupBack;
    [Space]
    [SerializeField]
    private GameObject GameObjectButtonRate;
    [SerializeField]
    private GameObject GameObjectButtonX;

    [SerializeField]
    private GameObject[] GameObjectsStarAnimate = new GameObject[5];
    [SerializeField]
    private UnityArmatureComponent[] UnityArmatureComponentsStarAnimate = new UnityArmatureComponent[5];

    /// <summary>
    /// True only between a press of Rate and the next hide. It stops ClickRate from running twice
    /// and keeps OnApplicationFocus from reporting false for a player who rated.
    /// </summary>
    private bool isRate;

    public bool IsOpen
    {
        get;
        private set;
    }

    void Start()
    {
        EventTriggerListener.Get(GameObjectButtonRate).onClick += ClickRate;
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickClose;
    }

    public void ShowPopup()
    {
        // Once the player has rated, the popup is not shown again and IsOpen stays false.
        if (PlayerPrefsManager.IsRate)
        {
            return;
        }

        // Set before the coroutines start because ShowStarAnimate checks IsOpen before each star.
        IsOpen = true;

        isRate = false;

        RectTransformThis.anchoredPosition = Vector2.zero;

        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(0.5f, 0.25f);

        UnityArmatureComponentPopupBack.animation.Play("newAnimation", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2f;

        TransformCrabUI.localScale = Vector3.one * 250f;
        UnityArmatureComponentCrabUI.animation.timeScale = .75f;
        UnityArmatureComponentCrabUI.animation.Play();
        StartCoroutine(CrabUIRunScale());

        StartCoroutine(ShowStarAnimate());
    }

    private IEnumerator CrabUIRunScale()
    {
        while (UnityArmatureComponentPopupBack.animation.isPlaying)
        {
            TransformCrabUI.localScale = RectTransformPopupBack.localScale.x * 250f * Vector3.right + RectTransformPopupBack.localScale.y * 250f * Vector3.up;

            yield return null;
        }
        TransformCrabUI.localScale = Vector3.one * 250f;
    }

    /// <summary>
    /// Regaining focus while open is taken as a return from the store, or from any other app; it
    /// reports false unless the player rated, and closes the popup.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus && IsOpen)
        {
            if (!isRate)
            {
                AnalyticsManager.Rate(isRate);
            }

            isRate = false;

            HidePopup();
        }
    }

    public void EscapeDo()
    {
        ClickClose(null);
    }

    private void ClickRate(GameObject gameObjectClick)
    {
        if (isRate)
        {
            return;
        }

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        // Saving the flag here keeps later ShowPopup calls closed, whether or not the player
        // finishes in the store.
        PlayerPrefsManager.IsRate = true;

        isRate = true;

        AnalyticsManager.Rate(isRate);

        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    private void ClickClose(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);

        isRate = false;

        AnalyticsManager.Rate(isRate);

        HidePopup();
    }

    private void HidePopup()
    {
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;

        UnityArmatureComponentCrabUI.animation.Stop();

        HideStarAnimate();

        IsOpen = false;

        isRate = false;
    }

    private IEnumerator ShowStarAnimate()
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Rate);
        
        WaitForSeconds waitForSeconds =new WaitForSeconds(0.15f);

        // Stars start 0.3 s in and follow every 0.15 s, so five stars light at 0.3, 0.45, 0.6,
        // 0.75 and 0.9 s. If the popup closes midway, the remaining iterations skip the yield and
        // the loop ends at once. Both star arrays are indexed by the same i, so the armature array
        // must be at least as long.
        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < GameObjectsStarAnimate.Length; i++)
        {
            if (IsOpen)
            {
                GameObjectsStarAnimate[i].SetActive(true);
                UnityArmatureComponentsStarAnimate[i].animation.timeScale = 3f;
                UnityArmatureComponentsStarAnimate[i].animation.Play("newAnimation", 1);

                yield return waitForSeconds;
            }
        }
    }

    private void HideStarAnimate()
    {
        for (int i = 0; i < GameObjectsStarAnimate.Length; i++)
        {
            GameObjectsStarAnimate[i].SetActive(false);
        }
    }
}
