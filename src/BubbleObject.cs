/*
 * Moves a bubble upward at 20 units per second on each fixed step once a Fisher is set, and holds
 * it still while the Fisher waits for a double tap.
 */
using UnityEngine;

public class BubbleObject : UpdateMono
{
    [SerializeField]
    private Transform TransformThis = null;
    private Fisher Fisher = null;

    private void Start()
    {
        SingletonMono<UpdateManager>.Instance.AddMono(this);//註冊
    }

    public void SetFisher(Fisher fisher) 
    {//後續被賦予
        Fisher = fisher;
    }

    public override void FixedUpdateDo()
    {//固定更新
        if (Fisher == null) 
        {//系統起始還沒跟Fisher連起來
            return;
        }

        if (Fisher.NowState != FishingNowState.ReadyDoubleClick) 
        {//準備雙擊狀態不升
            TransformThis.position += Vector3.up * (20 * Time.deltaTime);
        }
        // The removal check runs even while the bubble is held, and it unregisters from the update
        // manager before destroying the object.
        if (TransformThis.position.y >= -10)
        {
            SingletonMono<UpdateManager>.Instance.RemoveMono(this);
            Destroy(gameObject);
        }
    }
}
