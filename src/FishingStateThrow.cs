/*
 * Starts a cast: plays the throw animation, hides the banner and sets the fish moving. Two
 * coroutines run on the Fisher, one playing the throw sound after 0.5 s and one switching to
 * FishingStateGetDown once AnimationFisherActionTime has elapsed. The fixed step does nothing, so
 * timing comes only from these coroutines.
 */
using System.Collections;
using UnityEngine;

public class FishingStateThrow : IFishingState
{
    public FishingStateThrow(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.Throw;

        Fisher.AnimationThrow();
        Fisher.HingeJoint2DHook.enabled = false;

        Fisher.ShowNowDeep();
        Fisher.ResetTextReward();

        SingletonMono<AdsManager>.Instance.HideBanner();
        SingletonMono<FishSpawner>.Instance.FishMove();
        Fisher.StartCoroutine(WaitToPlayThrowSound());
        Fisher.StartCoroutine(WaitThrowAnimate(Fisher.AnimationFisherActionTime()));
    }

    private IEnumerator WaitThrowAnimate(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        FishingStateContext.SetState(new FishingStateGetDown(FishingStateContext, Fisher));
    }

    private IEnumerator WaitToPlayThrowSound()
    {
        yield return new WaitForSeconds(0.5f);
        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.Throw);
    }

    public override void StateWorkFixedUpdate()
    {
    }
}
