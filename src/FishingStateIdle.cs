/*
 * Returns everything to the surface rest pose: hinge off, hook at (0, -3), fish group at y -6.25
 * with no velocity or rotation, and the sea background reset. Then it shows the banner, runs the
 * first-fish and album reward checks and refreshes the depth and reward texts. The fixed step does
 * nothing.
 */
using UnityEngine;

public class FishingStateIdle : IFishingState
{
    public FishingStateIdle(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.Idle;
        Fisher.AnimationWait();
        Fisher.HingeJoint2DHook.enabled = false;
        Fisher.SetSeaBackgroundPos();
        Fisher.Rigidbody2DHook.transform.position = Vector3.up * -3;
        Fisher.Rigidbody2DGetFishGroup.velocity = Vector2.zero;
        Fisher.TransformGetFishGroup.localRotation = Quaternion.identity;
        Fisher.TransformGetFishGroup.position = Vector2.up * -6.25f;

        SingletonMono<AdsManager>.Instance.ShowBanner();
        SingletonMono<UIManager>.Instance.CheckIsGetFirstFish();
        SingletonMono<PopupAlbum>.Instance.CheckFishAllGetAndRewardGet();
        Fisher.ShowNowDeep();
        Fisher.ResetTextReward();
    }
    public override void StateWorkFixedUpdate()
    {
    }
}
