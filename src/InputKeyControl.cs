/*
 * Turns the Escape key into back actions chosen by the Fisher's NowState. In Idle,
 * TotalShowNewFish and TotalPlayFishAward, each handler does nothing while an ad is loading.
 * Otherwise it closes the first open popup in a fixed order and stops, so one press closes one
 * popup. Only the Idle handler falls through to a final action, opening the quit popup; every
 * other state ignores Escape.
 */
using UnityEngine;

/// <summary>
/// 管理鍵盤輸入
/// </summary>
public class InputKeyControl : UpdateMono
{
    /// <summary>
    /// Its NowState decides which handler runs.
    /// </summary>
    [SerializeField]
    private Fisher Fisher = null;

    private void Start()
    {//註冊
        SingletonMono<UpdateManager>.Instance.AddMono(this);
    }

    public override void UpdateDo()
    {
        // GetKeyDown is true only in the frame the key goes down, so holding Escape acts once.
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {//按下ESC
            if (Fisher.NowState == FishingNowState.Idle)
            {//海平面釣完魚
                CloseAppIdle();
            }
            else if (Fisher.NowState == FishingNowState.TotalShowNewFish)
            {
                ClosePopupTotalShowNewFish();
            }
            else if (Fisher.NowState == FishingNowState.TotalPlayFishAward)
            {
                ClosePopupTotalPlayFishAward();
            }
        }
    }

    /// <summary>
    /// 收回海平面時按ESC
    /// </summary>
    private void CloseAppIdle()
    {
        // Returning here means Escape has no effect until IsLoading turns false.
        if (SingletonMono<AdsManager>.Instance.IsLoading == true)
        {//正在讀取廣告
            return;
        }

        if (SingletonMono<PopupRate>.Instance.IsOpen == true)
        {//關閉評分視窗
            SingletonMono<PopupRate>.Instance.EscapeDo();
            return;
        }
        
        if (SingletonMono<PopupOffline>.Instance.IsOpen == true)
        {//關閉離線獎勵視窗
            SingletonMono<PopupOffline>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupSetting>.Instance.IsOpen == true)
        {//關閉設定視窗
            SingletonMono<PopupSetting>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupOpenGift>.Instance.IsOpen == true)
        {//關閉開禮物視窗
            SingletonMono<PopupOpenGift>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupShare>.Instance.IsOpen == true)
        {//關閉分享視窗
            SingletonMono<PopupShare>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupAlbum>.Instance.IsOpen == true)
        {//關閉圖鑑視窗
            SingletonMono<PopupAlbum>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupTipsTime>.Instance.IsOpen == true)
        {//關閉時段說明視窗
            SingletonMono<PopupTipsTime>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupIAP>.Instance.IsOpen == true)
        {//關閉商店視窗
            SingletonMono<PopupIAP>.Instance.EscapeDo();
            return;
        }

        // The quit popup is checked last, so pressing Escape while only it is open closes it
        // instead of opening it again.
        if (SingletonMono<PopupQuit>.Instance.IsOpen == true)
        {//關閉離開視窗
            SingletonMono<PopupQuit>.Instance.EscapeDo();
            return;
        }
        //打開離開視窗
        SingletonMono<PopupQuit>.Instance.ShowPopup();
    }

    /// <summary>
    /// While the new-fish view is up, Escape can only close the share popup; with nothing open it
    /// does nothing.
    /// </summary>
    private void ClosePopupTotalShowNewFish()
    {//看到圖鑑
        if (SingletonMono<AdsManager>.Instance.IsLoading == true)
        {//正在讀取廣告
            return;
        }

        if (SingletonMono<PopupShare>.Instance.IsOpen == true)
        {//關閉分享視窗
            SingletonMono<PopupShare>.Instance.EscapeDo();
            return;
        }
    }

    /// <summary>
    /// The rate popup is closed before the two total popups, and with none of them open Escape does
    /// nothing.
    /// </summary>
    private void ClosePopupTotalPlayFishAward()
    {//看到魚的獎勵
        if (SingletonMono<AdsManager>.Instance.IsLoading == true)
        {//正在讀取廣告
            return;
        }

        if (SingletonMono<PopupRate>.Instance.IsOpen == true)
        {//關閉評分視窗
            SingletonMono<PopupRate>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupTotalNoDouble>.Instance.IsOpen == true)
        {//關閉漁獲成果獎勵不顯示雙倍視窗
            SingletonMono<PopupTotalNoDouble>.Instance.EscapeDo();
            return;
        }

        if (SingletonMono<PopupTotal>.Instance.IsOpen == true)
        {//關閉漁獲成果視窗
            SingletonMono<PopupTotal>.Instance.EscapeDo();
            return;
        }
    }

    private bool HavePopupOpen()
    {
        return false;
    }
}
