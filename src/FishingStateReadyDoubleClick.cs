using UnityEngine;

/// <summary>
/// Freezes the dive at the tutorial point until the player double taps once.
/// </summary>
public class FishingStateReadyDoubleClick : IFishingState
{
    private bool IsCheckingDoubleClick = false;
    private float DoubleClickTimer = 0;
    private float DoubleClickCheckTime = 0.3f;
    // A frame can run several fixed steps that all see its tap, so the second tap must come in a
    // later frame.
    private int FirstClickFrame;

    public FishingStateReadyDoubleClick(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.ReadyDoubleClick;
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.TipsDoubleClick);
        TipsDoubleClick.Instance.Show();
    }

    public override void StateWorkFixedUpdate()
    {
        CheckDoubleClick();
    }

    private void CheckDoubleClick()
    {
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
                // Unlocks double tap from now on, so CheckToReadyDoubleClick never stops the dive
                // again.
                Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick = true;
                SingletonMono<FishSpawner>.Instance.FishReStartMove();
                TipsDoubleClick.Instance.Hide();
                FishingStateContext.SetState(new FishingStateGetDownSpeedDown(FishingStateContext, Fisher));
            }

            // Resets the check once the 0.3 s window has passed without a second tap.
            if (DoubleClickTimer > DoubleClickCheckTime)
            {
                DoubleClickTimer = 0;
                IsCheckingDoubleClick = false;
            }
        }
    }
}
