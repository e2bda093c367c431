/*
 * Registers with the update manager and, in its late-update callback, moves line point 1 onto the
 * hook point each time; point 0 is not touched here.
 */
using UnityEngine;

/// <summary>
/// 釣魚線
/// 由 Fisher 掛上去的
/// </summary>
public class FishingLine : UpdateMono
{
    //線端點
    [SerializeField]
    private LineRenderer LineRendererFishingLine = null;

    //掛鉤點
    [SerializeField]
    private Transform TransformHookPoint = null;

    private void Start()
    {//註冊
        SingletonMono<UpdateManager>.Instance.AddMono(this);
    }

    public override void UpdateDo()
    {
        
    }

    public override void LateUpdateDo()
    {
        LineRendererFishingLine.SetPosition(1, TransformHookPoint.position);
    }
}
