/*
 * Catches fish on trigger contact, but only while NowState is GetUp and the Fisher is not full.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 掛鉤
/// 吃碰撞偵測
/// </summary>
public class Hook : MonoBehaviour
{
    [SerializeField]
    private Fisher Fisher = null;
    //魚群
    [SerializeField]
    private Transform TransformGetFishGroup = null;

    private void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (Fisher.NowState != FishingNowState.GetUp)
        {//只有上勾偵測
            return;
        }

        // GetComponentInParent lets a hit on any child collider of a fish count.
        FishObject fishObject = collision.GetComponentInParent<FishObject>();
        if (fishObject != null && Fisher.IsFullFish() == false)
        {
            int indexInFishList;
            Fisher.AddFishList(fishObject, out indexInFishList);
            HookUpDo(fishObject, indexInFishList);
        }
    }

    private void HookUpDo(FishObject fishObject, int index)
    {
        fishObject.HookUp(index);
        // Calls HookUp with the index the Fisher assigned, reparents the fish while keeping its
        // world position, then DOTween slides it to the group's origin in 0.1 s.
        fishObject.transform.SetParent(TransformGetFishGroup, true);
        fishObject.transform.DOLocalMove(Vector3.zero, 0.1f);
    }
}
