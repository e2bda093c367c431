/*
 * Reels the hook back to the surface quickly. The constructor fixes a sideways speed and a scaled
 * rise speed, re-enables the hinge and starts a sound loop. Each fixed step then scrolls the map
 * or lifts the hook, slides the hook toward x 0, refreshes the depth display and, once the hook
 * reaches y -3, hands over to FishingStateTotal. The sound coroutine ends by itself once NowState
 * leaves FastUp.
 */
using System.Collections;
using UnityEngine;

public class FishingStateFastUp : IFishingState
{
    private float HookStartX;
    private float MoveXSpeed;

    private float UpSpeed = 60;

    public FishingStateFastUp(FishingStateContext fishingStateContext, Fisher fisher) : base(fishingStateContext, fisher)
    {
        Fisher.NowState = FishingNowState.FastUp;
        Fisher.AnimationWait();
        HookStartX = Fisher.Rigidbody2DHook.position.x;
        float halfLength = (Fisher.RightLimit - Fisher.LeftLimit) / 2f;
        // Sideways speed grows with the hook's offset from x 0 and shrinks with map depth.
        // Example: map y -50, start x 3 and half width 6 give 14 × (25/50) × (3/6) = 3.5 units per
        // second; any result of 14 or more is capped at 14.
        MoveXSpeed = 14 * (25f / Mathf.Abs(Fisher.TransformFishMap.position.y)) * (Mathf.Abs(HookStartX) / halfLength);
        if (MoveXSpeed >= 14)
        {
            MoveXSpeed = 14;
        }
        Fisher.HingeJoint2DHook.enabled = true;
        // Moves the drag tip 10000 units to the right and turns the hand trail off for the climb.
        Fisher.RectTransformTipsDragMove.anchoredPosition = Vector2.right * 10000f;
        Fisher.TrailRendererHand.enabled = false;

        UpSpeed = Fisher.DeepDifferentSpeed(UpSpeed);
        Fisher.StartCoroutine(PlayFastUpSound());
    }

    private IEnumerator PlayFastUpSound()
    {
        // Ten 0.03 s waits per pass play the sound about every 0.3 s; NowState is only checked
        // again after all ten waits.
        WaitForSeconds waitForSeconds = new WaitForSeconds(0.03f);
        while (Fisher.NowState == FishingNowState.FastUp)
        {
            SingletonMono<MusicManager>.Instance.PlaySound(SoundName.FastUp);
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
            yield return waitForSeconds;
        }
    }

    public override void StateWorkFixedUpdate()
    {
        CheckShallowSea();
        MoveUp();
        HookMoveXToZero();
        Fisher.ShowNowDeep();
        CheckIsTop();
    }

    private void CheckShallowSea()
    {
        // Once the map y drops below 145 on a dive of depth 250 or more, fades to the BGM returned
        // by TimeBGM.
        if (Fisher.TransformFishMap.position.y < 145)
        {
            if (SingletonMono<GameSystem>.Instance.Deep >= 250)
            {
                SingletonMono<MusicManager>.Instance.PlayBGMFade(SingletonMono<BackgroundControl>.Instance.TimeBGM(), 1.5f, true);
            }
        }
    }

    private void MoveUp()
    {
        // Map y -25 is the rest position: while the map is at or below it only the hook climbs;
        // above it the hook stays put and the map and background scroll down instead.
        if (Fisher.TransformFishMap.position.y <= -25)
        {
            Fisher.Rigidbody2DHook.transform.position += (UpSpeed * Time.deltaTime * Vector3.up);
        }
        else
        {
            Fisher.TransformFishMap.position -= (UpSpeed * Time.deltaTime * Vector3.up);
            Fisher.MoveSeaBackground(-UpSpeed);
        }
    }

    private void HookMoveXToZero()
    {
        if (HookStartX > 0)
        {
            if (Fisher.Rigidbody2DHook.position.x > 0)
            {
                Fisher.Rigidbody2DHook.transform.position += (MoveXSpeed * Time.deltaTime * Vector3.left);
            }
            else
            {
                // Snaps x to 0 once the hook has crossed it from its starting side; building the
                // vector this way also sets z to 0.
                Fisher.Rigidbody2DHook.transform.position = Vector3.right * 0 + Vector3.up * Fisher.Rigidbody2DHook.transform.position.y;
            }
        }
        else
        {
            if (Fisher.Rigidbody2DHook.position.x < 0)
            {
                Fisher.Rigidbody2DHook.transform.position += (MoveXSpeed * Time.deltaTime * Vector3.right);
            }
            else
            {
                Fisher.Rigidbody2DHook.transform.position = Vector3.right * 0 + Vector3.up * Fisher.Rigidbody2DHook.transform.position.y;
            }
        }
    }

    private void CheckIsTop()
    {
        // Clamps the hook at y -3 before switching, the same spot FishingStateTotal sets again on
        // entry.
        if (Fisher.Rigidbody2DHook.position.y >= -3)
        {
            Fisher.Rigidbody2DHook.transform.position = Vector3.up * -3;
            FishingStateContext.SetState(new FishingStateTotal(FishingStateContext, Fisher));
        }
    }
}
