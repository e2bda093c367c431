/*
 * Ends a trip at the surface: resets the hook, fish group and background to the same rest pose as
 * Idle, then runs TotalMath, plays the fishing-up sound and stops the fish. FastUp enters this
 * state once the hook reaches y -3.
 */
using UnityEngine;

public class FishingStateTotal : IFishingState
{
    public FishingStateTotal(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.Total;
        Fisher.ShowNowDeep();
        Fisher.AnimationThrow();
        Fisher.HingeJoint2DHook.enabled = false;
        Fisher.Rigidbody2DHook.transform.position = Vector3.up * -3;
        Fisher.SetSeaBackgroundPos();
        Fisher.Rigidbody2DGetFishGroup.velocity = Vector2.zero;
        Fisher.TransformGetFishGroup.localRotation = Quaternion.identity;
        Fisher.TransformGetFishGroup.position = Vector2.up * -6.25f;

        Fisher.TotalMath();
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.FishingUp);
        SingletonMono<FishSpawner>.Instance.FishStop();
    }

    public override void StateWorkFixedUpdate()
    {
    }
}
