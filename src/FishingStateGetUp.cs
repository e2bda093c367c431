/*
 * Reels in slowly: each fixed step scrolls the map down at 10 units per second while the hook can
 * catch fish, and switches to FishingStateFastUp once the map is back at y -25 or IsFullFish
 * reports true.
 */
using UnityEngine;

public class FishingStateGetUp : IFishingState
{
    public FishingStateGetUp(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.GetUp;
        Fisher.AnimationWait();
        Fisher.HingeJoint2DHook.enabled = true;
        // Re-enables the hinge and clears the connected body's rotation before the climb.
        Fisher.HingeJoint2DHook.connectedBody.transform.rotation = Quaternion.identity;
    }

    public override void StateWorkFixedUpdate()
    {
        CheckShallowSea();
        Fisher.CheckHookMove();
        Fisher.TransformFishMap.position -= (10f * Time.deltaTime * Vector3.up);
        Fisher.MoveSeaBackground(-10);
        Fisher.ShowNowDeep();

        if (Fisher.TransformFishMap.position.y <= -25)
        {
            FishingStateContext.SetState(new FishingStateFastUp(FishingStateContext, Fisher));
        }

        if (Fisher.IsFullFish() == true)
        {
            FishingStateContext.SetState(new FishingStateFastUp(FishingStateContext, Fisher));
        }
    }

    private void CheckShallowSea()
    {
        if (Fisher.TransformFishMap.position.y <= 145)
        {
            if (SingletonMono<GameSystem>.Instance.Deep >= 250)
            {
                SingletonMono<MusicManager>.Instance.PlayBGMFade(SingletonMono<BackgroundControl>.Instance.TimeBGM(), 1.5f, true);
            }
        }
    }
}
