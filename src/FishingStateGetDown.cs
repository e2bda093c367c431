/*
 * Drops the hook into the sea. Each fixed step first lowers the hook until it passes y -25, then
 * scrolls the map and background up instead, keeping the fish group just under the hook. The dive
 * ends in FishingStateGetDownSpeedDown when the map reaches the target depth or, once double tap
 * is unlocked, on a double tap. While double tap is still locked and depth is 250 or more, it
 * stops at map y 179 instead and passes to FishingStateReadyDoubleClick.
 */
using System.Collections;
using UnityEngine;

public class FishingStateGetDown : IFishingState
{
    private float TargetDeep;

    /// <summary>
    /// Double-tap window: opened by a first tap, timed in DoubleClickTimer and cleared after 0.3 s
    /// or a sideways mouse move.
    /// </summary>
    private bool IsCheckingDoubleClick = false;
    private float DoubleClickTimer = 0;
    private float DoubleClickCheckTime = 0.3f;
    // A frame can run several fixed steps that all see its tap, so the second tap must come in a
    // later frame.
    private int FirstClickFrame;

    private float DownSpeed = 30;

    public FishingStateGetDown(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.GetDown;
        Fisher.AnimationWait();
        Fisher.HingeJoint2DHook.enabled = false;

        // Target map y is the game depth minus 33; depth 250 gives 217.
        TargetDeep = (SingletonMono<GameSystem>.Instance.Deep - 8 - 25);
        DownSpeed = Fisher.DeepDifferentSpeed(DownSpeed);
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.HookDropSea);

        if (PlayerPrefsManager.IsFirstDragMove == false)
        {
            // The drag tip appears only while IsFirstDragMove is false, and the coroutine waits
            // frame by frame until the hook has passed y -25 before showing it.
            Fisher.StartCoroutine(WaitHookDown());
        }
    }

    private IEnumerator WaitHookDown()
    {
        while (Fisher.Rigidbody2DHook.position.y >= -25)
        {
            yield return null;
        }

        if (PlayerPrefsManager.IsFirstDragMove == false)
        {
            Fisher.RectTransformTipsDragMove.anchoredPosition = Vector2.zero;
            Fisher.TrailRendererHand.enabled = true;
        }
    }

    public override void StateWorkFixedUpdate()
    {
        Fisher.ShowNowDeep();
        CheckDeepSea();
        CheckDoubleClick();
        HookMove();
        CheckDownLimit();
        // This check runs after CheckDownLimit; with depth 250 or more the target is at least 217,
        // so map y 179 is reached first.
        CheckToReadyDoubleClick();
    }

    private void CheckDeepSea()
    {
        if (Fisher.TransformFishMap.position.y > 205)
        {
            if (SingletonMono<GameSystem>.Instance.Deep >= 250)
            {
                SingletonMono<MusicManager>.Instance.PlayBGMFade(BGMName.DeepSea, 1.5f, true);
            }
        }
    }

    private void HookMove()
    {
        if (Fisher.Rigidbody2DHook.position.y >= -25)
        {
            Fisher.Rigidbody2DHook.transform.position -= (DownSpeed * Time.deltaTime * Vector3.up);
        }
        else
        {
            Fisher.TransformFishMap.position += (DownSpeed * Time.deltaTime * Vector3.up);
            Fisher.MoveSeaBackground(DownSpeed);
        }
        Fisher.CheckHookMove();
        // Keeps the fish group 0.25 units below the hook.
        Fisher.Rigidbody2DGetFishGroup.position = Fisher.Rigidbody2DHook.position + ((Vector2.up * -0.25f));
    }

    private void CheckDownLimit()
    {
        if (Fisher.TransformFishMap.position.y >= TargetDeep)
        {
            // Clamps y to the target while keeping x, so any overshoot from the last step is
            // dropped.
            Fisher.TransformFishMap.position = Fisher.TransformFishMap.position.x * Vector2.right + (TargetDeep * Vector2.up);
            FishingStateContext.SetState(new FishingStateGetDownSpeedDown(FishingStateContext, Fisher));
        }
    }

    private void CheckDoubleClick()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick == false)
        {
            // Clears the window whenever taps can't count, so an old first tap is never paired
            // with a later one.
            DoubleClickTimer = 0;
            IsCheckingDoubleClick = false;
            return;
        }

        // A double tap only counts once the map is at y 25, 50 above its rest at -25, so the
        // throw tap itself can't trigger it.
        if (Fisher.TransformFishMap.position.y < 25)
        {
            DoubleClickTimer = 0;
            IsCheckingDoubleClick = false;
            return;
        }

        if (IsCheckingDoubleClick == false)
        {
            if (Input.GetMouseButtonDown(0))
            {
                IsCheckingDoubleClick = true;
                FirstClickFrame = Time.frameCount;
            }
        }
        else if (IsCheckingDoubleClick == true)
        {
            DoubleClickTimer += Time.deltaTime;
            if (Input.GetMouseButtonDown(0) && Time.frameCount != FirstClickFrame && DoubleClickTimer <= DoubleClickCheckTime)
            {
                // A second tap in a later frame within 0.3 s skips straight to braking.
                FishingStateContext.SetState(new FishingStateGetDownSpeedDown(FishingStateContext, Fisher));
            }
            else if (DoubleClickTimer > DoubleClickCheckTime)
            {
                DoubleClickTimer = 0;
                IsCheckingDoubleClick = false;
            }
            else if (Mathf.Abs(Input.GetAxis("Mouse X")) > 0.8f)
            {
                // A horizontal mouse move above 0.8 closes the window, so dragging is not taken as
                // a tap.
                DoubleClickTimer = 0;
                IsCheckingDoubleClick = false;
            }
        }
    }
    
    private void CheckToReadyDoubleClick()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick == true)
        {
            return;
        }

        if (SingletonMono<GameSystem>.Instance.Deep >= 250)
        {
            if (Fisher.TransformFishMap.position.y >= 179)
            {
                // Holds the map at 179 and pauses the fish while the player is prompted for a
                // double tap.
                Fisher.TransformFishMap.position = Fisher.TransformFishMap.position.x * Vector2.right + (179f * Vector2.up);
                SingletonMono<FishSpawner>.Instance.FishPause();
                FishingStateContext.SetState(new FishingStateReadyDoubleClick(FishingStateContext, Fisher));
            }
        }
    }
}
