/*
 * Sets NowState so Escape only closes the share popup, and holds the hook at (0, -3); the fixed
 * step does nothing.
 */
using UnityEngine;

public class FishingStateTotalShowNewFish : IFishingState
{
    public FishingStateTotalShowNewFish(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.TotalShowNewFish;
        Fisher.Rigidbody2DHook.transform.position = Vector3.up * -3;
    }

    public override void StateWorkFixedUpdate()
    {
    }
}
