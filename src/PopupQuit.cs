/*
 * Shows a quit-confirmation popup over a half-alpha backdrop. Yes plays a sound, hides the popup
 * and quits the application, while the close button and EscapeDo only hide it. On show, the
 * panel's DragonBones clip plays once at double speed, and StarFishUIRunScale makes the starfish
 * follow the panel's scale until that clip stops.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using DragonBones;

public class PopupQuit : SingletonMono<PopupQuit>
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentPopupBack;
    [SerializeField]
    private Image ImageBlock;
    [Space]
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentStarFishUI;
    [SerializeField]
    private Transform TransformStarFishUI;
    [SerializeField]
    private RectTransform RectTransformPopupBack;
    [Space]
    [SerializeField]
    private GameObject GameObjectButtonYes;
    [SerializeField]
    private GameObject GameObjectButtonX;

    public bool IsOpen
    {
        get;
        private set;
    }

    void Start()
    {
        EventTriggerListener.Get(GameObjectButtonYes).onClick += ClickYes;
        EventTriggerListener.Get(GameObjectButtonX).onClick += ClickClose;
    }

    public void ShowPopup()
    {
        RectTransformThis.anchoredPosition = Vector2.zero;

        ImageBlock.color = Color.clear;
        ImageBlock.DOFade(0.5f, 0.25f);

        UnityArmatureComponentPopupBack.animation.Play("UI_exit", 1);
        UnityArmatureComponentPopupBack.animation.timeScale = 2f;

        // 150 is the starfish's resting scale, and the coroutine below multiplies the panel's
        // scale by it.
        TransformStarFishUI.localScale = Vector3.one * 150f;
        UnityArmatureComponentStarFishUI.animation.Play();
        StartCoroutine(StarFishUIRunScale());

        IsOpen = true;
    }

    private IEnumerator StarFishUIRunScale()
    {
        // Each frame copies the panel's x and y scale times 150 onto the starfish, so a panel at
        // 0.4 gives 60, and z becomes zero. Once the clip stops, the starfish returns to a uniform
        // 150.
        while (UnityArmatureComponentPopupBack.animation.isPlaying)
        {
            TransformStarFishUI.localScale = RectTransformPopupBack.localScale.x * 150f * Vector3.right + RectTransformPopupBack.localScale.y * 150f * Vector3.up;

            yield return null;
        }

        TransformStarFishUI.localScale = Vector3.one * 150f;
    }

    public void EscapeDo()
    {
        ClickClose(null);
    }

    private void ClickYes(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonYes);

        HidePopup();

        // Hiding first keeps the screen in a closed state where Application.Quit has no effect, as
        // in the editor.
        Application.Quit();
    }

    private void ClickClose(GameObject gameObjectClick)
    {
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.ButtonNo);

        HidePopup();
    }

    private void HidePopup()
    {
        RectTransformThis.anchoredPosition = Vector2.right * 10000f;

        UnityArmatureComponentStarFishUI.animation.Stop();

        IsOpen = false;
    }
}
