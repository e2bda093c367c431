/*
 * Runs game milestone checks based on GameSystem.Deep and on PlayerDataSystem flags and fish
 * lists. Most events fire once, using a PlayerDataSystem flag as the guard. The methods with an
 * out isDo report true only when they acted, by showing a popup or making a time skip. Every50Deep
 * repeats at each multiple of 50 from depth 200 on.
 */
using UnityEngine;

public class GameEventManager : SingletonMono<GameEventManager>
{
    private void Start()
    {

    }

    public void OpenTimeSystemEvent(out bool isDo)
    {
        // isDo is true only on the first call at depth 200 or more; after that the flag keeps it
        // false.
        isDo = false;

        if (SingletonMono<GameSystem>.Instance.Deep < 200)
            return;

        if (!Singleton<PlayerDataSystem>.Instance.IsOpenTimeSystem)
        {
            SingletonMono<PopupTipsTime>.Instance.ShowPopup();
            Singleton<PlayerDataSystem>.Instance.IsOpenTimeSystem = true;

            isDo = true;
        }
    }

    public void CheckTimeSkip(out bool isDo)
    {
        isDo = false;

        if (!Singleton<PlayerDataSystem>.Instance.IsOpenTimeSystem)
            return;

        // The skip check runs only after the time system has been opened, and BackgroundControl
        // decides isDo.
        SingletonMono<BackgroundControl>.Instance.DoTimeCheckSkip(out isDo);
    }

    public void Every50Deep()
    {
        bool isDeep200 = SingletonMono<GameSystem>.Instance.Deep >= 200;
        bool isEvery50 = SingletonMono<GameSystem>.Instance.Deep % 50 == 0;
        // EveryDeep50 stores Deep minus 4. At Deep 250 the popup shows and 246 is stored, so a
        // second call at 250 compares 246 with 246 and skips. At 300 it compares 296 with 246 and
        // shows the popup again.
        bool isNotShownAtThisDeep = SingletonMono<GameSystem>.Instance.Deep - 4 != Singleton<PlayerDataSystem>.Instance.EveryDeep50;
        bool haveFish18 = Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish18");

        if (!isDeep200 || !isEvery50 || !isNotShownAtThisDeep || !haveFish18)
            return;

        SingletonMono<PopupRate>.Instance.ShowPopup();
        Singleton<PlayerDataSystem>.Instance.EveryDeep50 = SingletonMono<GameSystem>.Instance.Deep - 4;
    }

    public void OpenGoldenFish3Event()
    {
        bool haveFish3 = Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish3");
        bool isFish3Golden = Singleton<PlayerDataSystem>.Instance.GetHaveGoldenList().Contains("Fish3");

        // The flag is set only when Fish3 is in both the owned list and the golden list.
        if (!haveFish3 || !isFish3Golden)
            return;

        if (!Singleton<PlayerDataSystem>.Instance.IsOpenGoldenFish3)
        {
            Singleton<PlayerDataSystem>.Instance.IsOpenGoldenFish3 = true;
        }
    }

    public void OpenGoldenEvent(out bool isDo)
    {
        isDo = false;

        bool haveFish18 = Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish18");
        if (!haveFish18)
            return;

        if (!Singleton<PlayerDataSystem>.Instance.IsOpenGolden)
        {
            Singleton<PlayerDataSystem>.Instance.IsOpenGolden = true;
            SingletonMono<PopupRate>.Instance.ShowPopup();

            isDo = true;
        }
    }

    public void OpenDoubleClickEvent()
    {
        if (!Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick)
        {
            Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick = true;
        }
    }
}
