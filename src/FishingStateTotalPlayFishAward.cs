/*
 * Sets NowState so Escape closes the reward popups, and holds the hook at (0, -3); the fixed step
 * does nothing.
 */
using UnityEngine;

public class FishingStateTotalPlayFishAward : IFishingState
{
    public FishingStateTotalPlayFishAward(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.TotalPlayFishAward;
        Fisher.Rigidbody2DHook.transform.position = Vector3.up * -3;
    }

    public override void StateWorkFixedUpdate()
    {
    }
}
