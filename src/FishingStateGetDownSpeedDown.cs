/*
 * Brakes the dive to a stop and then starts reeling in. Each fixed step lowers SpeedDown by
 * SpeedCostDown per second and scrolls the map and background by what is left, keeping the fish
 * group under the hook; at zero it switches to FishingStateGetUp.
 */
using UnityEngine;

public class FishingStateGetDownSpeedDown : IFishingState
{
    private float SpeedDown = 30;
    private float SpeedCostDown = 60;

    public FishingStateGetDownSpeedDown(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.GetDownSpeedDown;
        SpeedDown = Fisher.DeepDifferentSpeed(SpeedDown);
        SpeedCostDown = Fisher.DeepDifferentSpeed(SpeedCostDown);
    }

    private void SetSpeed()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2 == false)
        {
            return;
        }
    }

    public override void StateWorkFixedUpdate()
    {
        Fisher.ShowNowDeep();
        CheckDeepSea();
        HookMove();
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
        // With the unscaled 30 and 60, speed reaches zero after 0.5 s and the map travels 7.5 more
        // units.
        SpeedDown -= SpeedCostDown * Time.deltaTime;
        if (SpeedDown <= 0)
        {
            // Clamping to 0 means the rest of this step moves nothing after the switch.
            SpeedDown = 0;
            FishingStateContext.SetState(new FishingStateGetUp(FishingStateContext, Fisher));
        }

        Fisher.TransformFishMap.position += (SpeedDown * Time.deltaTime * Vector3.up);
        Fisher.MoveSeaBackground(SpeedDown);
        Fisher.CheckHookMove();
        Fisher.Rigidbody2DGetFishGroup.position = Fisher.Rigidbody2DHook.position + ((Vector2.up * -0.25f));
    }
}
