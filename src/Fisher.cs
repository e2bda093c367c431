/*
 * Runs a fishing round. It moves the hook from mouse drags, collects caught fish up to a cap, pays
 * them out with an animated tally, and shows depth and catch counters. A FishingStateContext built
 * in Start holds the current state; FixedUpdateDo forwards to it, and StartFishing, SetIdle and
 * the payout coroutines replace it. Each catch is stored twice: as a live FishObject, which
 * TotalMath throws out and clears, and as a GetFishState snapshot, which lasts until the reward
 * display finishes. Album-page flags from PlayerDataSystem pick the fisher rig, boat, hook and
 * cat, and every animation call repeats the same four-way rig test that SwitchPlayer uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;
using System;

public class Fisher : UpdateMono
{
    public FishingNowState NowState;

    public Rigidbody2D Rigidbody2DHook;
    public HingeJoint2D HingeJoint2DHook;

    public Rigidbody2D Rigidbody2DGetFishGroup;
    public Transform TransformGetFishGroup;

    /// <summary>
    /// Five sea layers that MoveSeaBackground scrolls at different rates and SetSeaBackgroundPos
    /// returns to the positions cached in Awake.
    /// </summary>
    public Transform TransformSeaBackground1;
    public Transform TransformSeaBackground2;
    public Transform TransformSeaBackground3;
    public Transform TransformSeaBackground4;
    public Transform TransformSeaBackground5;

    /// <summary>
    /// ShowNowDeep reads its y position, plus 25, as the current depth.
    /// </summary>
    public Transform TransformFishMap;

    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentFisher;
    [SerializeField]
    private GameObject GameObjectHolyFisher;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentFisher1;
    [SerializeField]
    private GameObject GameObjectHolyFisher1;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentFisher2;
    [SerializeField]
    private GameObject GameObjectHolyFisher2;
    [SerializeField]
    private UnityArmatureComponent UnityArmatureComponentFisher3;
    [SerializeField]
    private GameObject GameObjectHolyFisher3;

    /// <summary>
    /// Index 0 is the default art and index 1 is used once album page 2 is done, so each array
    /// needs at least two entries.
    /// </summary>
    [SerializeField]
    private Sprite[] SpritesBoatFront;

    [SerializeField]
    private Sprite[] SpritesBoatBack;

    [SerializeField]
    private SpriteRenderer SpriteRendererBoatFront;

    [SerializeField]
    private SpriteRenderer SpriteRendererBoatBack;

    /// <summary>
    /// Entry 0 is shown by default and entry 1 once album page 5 is done; SwitchPlayer activates
    /// exactly one of them.
    /// </summary>
    [SerializeField]
    private GameObject[] GameObjectsCat;

    /// <summary>
    /// Index 0 is the default hook and index 1 the album page 3 hook.
    /// </summary>
    [SerializeField]
    private Sprite[] SpritesHook;

    [SerializeField]
    private SpriteRenderer SpriteRendererHook;

    /// <summary>
    /// Drag hint and hand trail, hidden for good once TotalMove reaches 16 world units.
    /// </summary>
    public RectTransform RectTransformTipsDragMove;
    public TrailRenderer TrailRendererHand;

    [SerializeField]
    private Transform TransformHookPoint;

    private Vector3 ScreenPoint;
    private Vector3 Offset;

    //Deep
    [SerializeField]
    private Text TextDeep;
    [SerializeField]
    private Image ImageTicks;

    //Reward
    [SerializeField]
    private Text TextReward;

    [SerializeField]
    private GameObject PrefabRewardElement;
    [SerializeField]
    private RectTransform RectTransformMoneyGroup;

    private Vector2 DefaultSeaBackground1Pos;
    private Vector2 DefaultSeaBackground2Pos;
    private Vector2 DefaultSeaBackground3Pos;
    private Vector2 DefaultSeaBackground4Pos;
    private Vector2 DefaultSeaBackground5Pos;

    //Fish
    private List<FishObject> GetFishObjectList = new List<FishObject>();
    /// <summary>
    /// Snapshots of each catch's ID and golden flag. They outlive the fish objects so the reward
    /// tally can run after the fish are thrown out.
    /// </summary>
    private List<GetFishState> GetFishStateList = new List<GetFishState>();

    private FishingStateContext FishingStateContext;

    /// <summary>
    /// World x of the right screen edge, measured once in Awake; CheckHookMove clamps the hook to
    /// these limits.
    /// </summary>
    public float RightLimit
    {
        get; private set;
    }
    public float LeftLimit
    {
        get; private set;
    }

    /// <summary>
    /// Sum of absolute horizontal drag across calls, used only for the first-drag tutorial check.
    /// </summary>
    private float TotalMove;
    private float MoveX;

    private void Awake()
    {
        // The edges come from Camera.main's position at Awake, so the limits do not follow later
        // camera moves.
        RightLimit = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x;
        LeftLimit = Camera.main.ScreenToWorldPoint(Vector3.zero).x;

        // Cached before any scrolling so SetSeaBackgroundPos can restore the scene layout.
        DefaultSeaBackground1Pos = TransformSeaBackground1.position;
        DefaultSeaBackground2Pos = TransformSeaBackground2.position;
        DefaultSeaBackground3Pos = TransformSeaBackground3.position;
        DefaultSeaBackground4Pos = TransformSeaBackground4.position;
        DefaultSeaBackground5Pos = TransformSeaBackground5.position;
    }

    private void Start()
    {
        SwitchPlayer();
        FishingStateContext = new FishingStateContext(this);
        // Registration comes after the context exists, because FixedUpdateDo calls into it on
        // every tick.
        SingletonMono<UpdateManager>.Instance.AddMono(this);
    }

    public override void FixedUpdateDo()
    {
        FishingStateContext.StateWorkFixedUpdate();
    }

    public void StartFishing()
    {
        // Replaces whatever state is current with a fresh throw state; the old state object is
        // dropped, not notified.
        FishingStateContext.SetState(new FishingStateThrow(FishingStateContext, this));
    }

    public void SetIdle()
    {
        FishingStateContext.SetState(new FishingStateIdle(FishingStateContext, this));
    }

    /// <summary>
    /// Drags the hook sideways by mouse movement while the left button is held, clamped between
    /// LeftLimit and RightLimit.
    /// </summary>
    public void CheckHookMove()
    {
        // On the press frame the axis is read and the hook is not moved.
        if (Input.GetMouseButtonDown(0))
        {
            Input.GetAxis("Mouse X");
            return;
        }

        if (Input.GetMouseButton(0))
        {
            float hookX = Rigidbody2DHook.position.x;

            // Frames with a horizontal axis of 10 or more are skipped entirely, so large jumps
            // neither move the hook nor add to TotalMove.
            if (Mathf.Abs(Input.GetAxis("Mouse X")) >= 10f)
            {
                return;
            }
            // With an axis of 2 and a 0.02 s frame, the hook moves 2 × 15 × 0.02 = 0.6 units.
            MoveX = Input.GetAxis("Mouse X") * 15f * Time.deltaTime;
            hookX += MoveX;
            TotalMove += Mathf.Abs(MoveX);

            if (hookX > RightLimit)
            {
                hookX = RightLimit;
            }
            else if (hookX < LeftLimit)
            {
                hookX = LeftLimit;
            }

            // Only x changes; y is taken from the rigidbody's current position.
            Rigidbody2DHook.transform.position = hookX * Vector3.right + Rigidbody2DHook.position.y * Vector3.up;
        }
        // This runs on every call, but TotalMove grows only while dragging, so the tutorial hides
        // after 16 units of drag in total.
        if (PlayerPrefsManager.IsFirstDragMove == false)
        {
            if (TotalMove >= 16f)
            {
                // The hint is pushed off-screen by its anchored position rather than being
                // deactivated.
                RectTransformTipsDragMove.anchoredPosition = Vector2.right * 10000f;
                TrailRendererHand.enabled = false;
                PlayerPrefsManager.IsFirstDragMove = true;
            }
        }
    }

    /// <summary>
    /// Adds a catch and reports its list index. A null fish, a missing ID or a full catch is
    /// rejected silently with index 0, which is also the index the first accepted fish receives.
    /// </summary>
    public void AddFishList(FishObject fishObject, out int index)
    {
        index = 0;

        if (fishObject == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(fishObject.ID))
        {
            return;
        }

        if (IsFullFish())
        {
            return;
        }

        SingletonMono<MusicManager>.Instance.PlaySound(SoundName.HookUp);
        GetFishObjectList.Add(fishObject);
        // The snapshot is added alongside the object, so both lists stay the same length until
        // TotalMath clears the object list.
        GetFishStateList.Add(new GetFishState(fishObject.ID, fishObject.IsGolden));
        ShowNowReward();
        index = GetFishObjectList.Count - 1;
    }

    /// <summary>
    /// Settles the round. It totals the payout, records new and golden species, adds the money,
    /// throws the fish out and then starts either the new-fish popup or the reward tally.
    /// </summary>
    public void TotalMath()
    {
        TextReward.text = string.Empty;
        long sum = 0;
        string id = string.Empty;

        List<string> newFishIDList = new List<string>();
        List<string> cloneList = new List<string>();
        for (int i = 0; i < GetFishObjectList.Count; i++)
        {
            id = GetFishObjectList[i].ID;
            long profit = SingletonTable<FishTable, FishData>.Instance.Profit(id);
            // The two doublings stack: a 50-profit golden fish with always-double on pays 200.
            if (PlayerPrefsManager.IsAlwaysDouble)
            {
                profit *= 2;
            }
            if (GetFishObjectList[i].IsGolden)
            {
                profit *= 2;
            }
            sum += profit;

            // cloneList holds each caught ID once; three fish of one species give one entry.
            if (!cloneList.Contains(id))
            {
                cloneList.Add(id);
            }

            // The species is added to the owned list as soon as it is seen, so a second fish of
            // that species in the same catch is not counted as new again.
            if (Singleton<PlayerDataSystem>.Instance.CheckIsNewFish(id))
            {
                newFishIDList.Add(id);
                Singleton<PlayerDataSystem>.Instance.AddHaveFishList(id);
            }
            if (GetFishObjectList[i].IsGolden && Singleton<PlayerDataSystem>.Instance.CheckIsNewGolden(id))
            {
                Singleton<PlayerDataSystem>.Instance.AddHaveGoldenList(id);
            }
        }

        // Checked after this round's additions, so the catch that completes both Fish3 lists opens
        // the event.
        if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish3")
            && Singleton<PlayerDataSystem>.Instance.GetHaveGoldenList().Contains("Fish3"))
        {
            SingletonMono<GameEventManager>.Instance.OpenGoldenFish3Event();
        }

        SingletonMono<UIManager>.Instance.SwitchGameGroup(false);
        // Money is credited here, before any animation; the later tally only displays the sum.
        SingletonMono<GameSystem>.Instance.RealMoney += sum;

        // The sum and species records must come first, because ThrowOutFish empties
        // GetFishObjectList.
        ThrowOutFish();
        SingletonMono<FishSpawner>.Instance.CloneFishAfterTotal(cloneList);

        if (newFishIDList.Count > 0)
        {
            StartCoroutine(WaitShowNewFish(newFishIDList));
        }
        else
        {
            TotalPlayFishReward();
        }
    }

    /// <summary>
    /// Waits 1 s before showing the new species, then switches to the show-new-fish state.
    /// </summary>
    private IEnumerator WaitShowNewFish(List<string> newFishList)
    {
        yield return new WaitForSeconds(1f);
        SingletonMono<PopupShare>.Instance.ShowPopup(newFishList);
        FishingStateContext.SetState(new FishingStateTotalShowNewFish(FishingStateContext, this));
    }

    /// <summary>
    /// Starts the reward display. It recomputes the same total from the snapshots, because the fish
    /// objects are gone by now.
    /// </summary>
    public void TotalPlayFishReward()
    {
        SingletonMono<UIManager>.Instance.SwitchMoneyGroup(true);
        FishingStateContext.SetState(new FishingStateTotalPlayFishAward(FishingStateContext, this));

        // With no catch, the zero popup shows after 0.84 s and the fisher returns to idle.
        if (GetFishStateList.Count <= 0)
        {
            StartCoroutine(NoGetWait());
            return;
        }

        long sum = 0;
        string id = string.Empty;
        for (int i = 0; i < GetFishStateList.Count; i++)
        {
            id = GetFishStateList[i].ID;
            long profit = SingletonTable<FishTable, FishData>.Instance.Profit(id);
            if (PlayerPrefsManager.IsAlwaysDouble)
            {
                profit *= 2;
            }
            if (GetFishStateList[i].IsGolden)
            {
                profit *= 2;
            }

            sum += profit;
        }

        StartCoroutine(RunRewardFishUI(sum));
    }

    private IEnumerator NoGetWait()
    {
        yield return new WaitForSeconds(0.84f);
        // Owning Fish18 selects PopupTotal; otherwise PopupTotalNoDouble is used.
        if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish18"))
        {
            SingletonMono<PopupTotal>.Instance.ShowPopup(0L);
        }
        else
        {
            SingletonMono<PopupTotalNoDouble>.Instance.ShowPopup(0L);
        }
        FishingStateContext.SetState(new FishingStateIdle(FishingStateContext, this));
    }

    /// <summary>
    /// Spawns one reward element per catch, spaced so the tally fits its tween time, then shows the
    /// total popup.
    /// </summary>
    private IEnumerator RunRewardFishUI(long sum)
    {
        WaitForSeconds waitForSeconds = null;
        float tweenTime = 0f;
        SortGetFishStateList();
        // Under 5 fish the gap is 0.3 s each, so 3 fish give a 1.4 s tween; 5 to 9 fish use 0.2 s,
        // so 7 fish give 1.9 s.
        if (GetFishStateList.Count < 5)
        {
            waitForSeconds = new WaitForSeconds(0.3f);
            tweenTime = 0.3f * GetFishStateList.Count + 0.5f;
        }
        else if (GetFishStateList.Count >= 5 && GetFishStateList.Count < 10)
        {
            waitForSeconds = new WaitForSeconds(0.2f);
            tweenTime = 0.2f * GetFishStateList.Count + 0.5f;
        }
        else
        {
            // From 10 fish on, the spawns share 2 s in total, so 20 fish are 0.1 s apart and the
            // tween is fixed at 2.5 s.
            waitForSeconds = new WaitForSeconds(2f / GetFishStateList.Count);
            tweenTime = 2.5f;
        }
        // The tween is reset, timed and only then given the sum, so each tally starts from zero.
        SingletonMono<TotalTween>.Instance.ResetSum();
        SingletonMono<TotalTween>.Instance.SetTweenTime(tweenTime);
        SingletonMono<TotalTween>.Instance.AddSum(sum);

        string id = string.Empty;
        bool isGolden = false;
        for (int i = 0; i < GetFishStateList.Count; i++)
        {
            id = GetFishStateList[i].ID;
            isGolden = GetFishStateList[i].IsGolden;
            GameObject rewardElement = Instantiate(PrefabRewardElement);
            rewardElement.GetComponent<RewardElement>().SetData(id, isGolden, RectTransformMoneyGroup);
            yield return waitForSeconds;
        }
        // Extra 1.1 s after the last element before the popup; the count is never 0 here, since
        // the empty case returns earlier.
        if (GetFishStateList.Count != 0)
        {
            yield return new WaitForSeconds(1.1f);
        }
        // Clearing here makes the snapshots ready for the next round.
        GetFishStateList.Clear();
        SingletonMono<GameEventManager>.Instance.OpenGoldenEvent(out _);
        
        if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish18"))
        {
            SingletonMono<PopupTotal>.Instance.ShowPopup(sum);
        }
        else
        {
            SingletonMono<PopupTotalNoDouble>.Instance.ShowPopup(sum);
        }
    }

    /// <summary>
    /// Orders the snapshots lowest value first, so the reward elements appear cheapest to most
    /// valuable. Both passes are exchange sorts that swap whenever an earlier entry is larger.
    /// </summary>
    private void SortGetFishStateList()
    {
        GetFishState getFishState1;
        GetFishState getFishState2;
        int rankFish1 = 0;
        int rankFish2 = 0;
        for (int i = 0; i < GetFishStateList.Count; i++)
        {
            for (int j = i + 1; j < GetFishStateList.Count; j++)
            {
                getFishState1 = GetFishStateList[i];
                getFishState2 = GetFishStateList[j];
                // Golden fish rank as 3 regardless of the table rank.
                rankFish1 = getFishState1.IsGolden ? 3 : SingletonTable<FishTable, FishData>.Instance.Rank(getFishState1.ID);
                rankFish2 = getFishState2.IsGolden ? 3 : SingletonTable<FishTable, FishData>.Instance.Rank(getFishState2.ID);
                if (rankFish1 > rankFish2)
                {
                    UsefulMethod.Swap(ref GetFishStateList, i, j);
                }
            }
        }
        // This pass fully reorders the list by profit, with golden fish doubled, so the rank pass
        // above only affects how equal-profit entries end up. Always-double is left out because it
        // scales every entry equally.
        long money1 = 0;
        long money2 = 0;
        for (int i = 0; i < GetFishStateList.Count; i++)
        {
            for (int j = i + 1; j < GetFishStateList.Count; j++)
            {
                getFishState1 = GetFishStateList[i];
                getFishState2 = GetFishStateList[j];
                money1 = getFishState1.IsGolden ? SingletonTable<FishTable, FishData>.Instance.Profit(getFishState1.ID) * 2 
                                : SingletonTable<FishTable, FishData>.Instance.Profit(getFishState1.ID);
                money2 = getFishState2.IsGolden ? SingletonTable<FishTable, FishData>.Instance.Profit(getFishState2.ID) * 2
                                : SingletonTable<FishTable, FishData>.Instance.Profit(getFishState2.ID);
                if (money1 > money2)
                {
                    UsefulMethod.Swap(ref GetFishStateList, i, j);
                }
            }
        }
    }

    /// <summary>
    /// Throws each fish to a point on a line ending at (7.4, 35). With 4 fish the targets are
    /// (1.85, 35.75), (3.7, 35.5), (5.55, 35.25) and (7.4, 35). With no fish the offsets divide by
    /// zero, but the loop never runs.
    /// </summary>
    private void ThrowOutFish()
    {
        float offsetX = 7.4f / GetFishObjectList.Count;
        float offsetY = 1f / GetFishObjectList.Count;
        for (int i = 1; i <= GetFishObjectList.Count; i++)
        {
            GetFishObjectList[i - 1].ThrowOut(new Vector2(i * offsetX, 36f - i * offsetY));
        }

        GetFishObjectList.Clear();
    }

    /// <summary>
    /// Full once the catch reaches GameSystem.Reward; a Reward of 0 or less rejects every fish.
    /// </summary>
    public bool IsFullFish()
    {
        if (GetFishObjectList.Count >= SingletonMono<GameSystem>.Instance.Reward)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A map y of 12.3 gives a depth of 37.3, shown as "-38m". At or above the surface, and while
    /// reeling up, the text and ticks are hidden.
    /// </summary>
    public void ShowNowDeep()
    {
        float deep = TransformFishMap.position.y + 25f;

        if (deep <= 0f || NowState == FishingNowState.GetUp || NowState == FishingNowState.FastUp)
        {
            TextDeep.text = string.Empty;
            ImageTicks.color = Color.clear;
        }
        else
        {
            TextDeep.text = "-" + Mathf.CeilToInt(deep).ToString() + "m";
            ImageTicks.color = Color.white;
        }
    }

    /// <summary>
    /// Shows the catch as count over capacity, for example "3/10".
    /// </summary>
    private void ShowNowReward()
    {
        TextReward.text = GetFishObjectList.Count.ToString() + "/" + SingletonMono<GameSystem>.Instance.Reward.ToString();
    }

    public void ResetTextReward()
    {
        TextReward.text = "0/" + SingletonMono<GameSystem>.Instance.Reward.ToString();
    }

    /// <summary>
    /// Picks the rig the same way SwitchPlayer does: page 1 alone gives rig 1, pages 1 and 3 give
    /// rig 2, and pages 1, 3 and 4 give rig 3. Any other mix, including page 4 without page 3, uses
    /// the default rig. The idle animation runs at half speed.
    /// </summary>
    public void AnimationWait()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher1.animation.Play("fisher_wait", -1);
            UnityArmatureComponentFisher1.animation.timeScale = 0.5f;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher2.animation.Play("fisher_wait", -1);
            UnityArmatureComponentFisher2.animation.timeScale = 0.5f;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher3.animation.Play("fisher_wait", -1);
            UnityArmatureComponentFisher3.animation.timeScale = 0.5f;
        }
        else
        {
            UnityArmatureComponentFisher.animation.Play("fisher_wait", -1);
            UnityArmatureComponentFisher.animation.timeScale = 0.5f;
        }
    }

    /// <summary>
    /// Plays the action once at normal speed on the selected rig.
    /// </summary>
    public void AnimationThrow()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher1.animation.Play("fisher_action", 1);
            UnityArmatureComponentFisher1.animation.timeScale = 1f;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher2.animation.Play("fisher_action", 1);
            UnityArmatureComponentFisher2.animation.timeScale = 1f;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher3.animation.Play("fisher_action", 1);
            UnityArmatureComponentFisher3.animation.timeScale = 1f;
        }
        else
        {
            UnityArmatureComponentFisher.animation.Play("fisher_action", 1);
            UnityArmatureComponentFisher.animation.timeScale = 1f;
        }
    }

    /// <summary>
    /// Replays the throw action with timeScale -1, running it backwards.
    /// </summary>
    public void AnimationGet()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher1.animation.Play("fisher_action", -1);
            UnityArmatureComponentFisher1.animation.timeScale = -1f;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher2.animation.Play("fisher_action", -1);
            UnityArmatureComponentFisher2.animation.timeScale = -1f;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            UnityArmatureComponentFisher3.animation.Play("fisher_action", -1);
            UnityArmatureComponentFisher3.animation.timeScale = -1f;
        }
        else
        {
            UnityArmatureComponentFisher.animation.Play("fisher_action", -1);
            UnityArmatureComponentFisher.animation.timeScale = -1f;
        }
    }

    /// <summary>
    /// Duration of the selected rig's action animation, which callers can use for timing.
    /// </summary>
    public float AnimationFisherActionTime()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            return UnityArmatureComponentFisher1.animation.GetState("fisher_action").totalTime;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            return UnityArmatureComponentFisher2.animation.GetState("fisher_action").totalTime;
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            return UnityArmatureComponentFisher3.animation.GetState("fisher_action").totalTime;
        }
        else
        {
            return UnityArmatureComponentFisher.animation.GetState("fisher_action").totalTime;
        }
    }

    public void SetSeaBackgroundPos()
    {
        TransformSeaBackground1.position = DefaultSeaBackground1Pos;
        TransformSeaBackground2.position = DefaultSeaBackground2Pos;
        TransformSeaBackground3.position = DefaultSeaBackground3Pos;
        TransformSeaBackground4.position = DefaultSeaBackground4Pos;
        TransformSeaBackground5.position = DefaultSeaBackground5Pos;
    }

    /// <summary>
    /// Each layer moves by its own fraction of speed. At speed 10 and a 0.02 s frame, layer 2 rises
    /// 0.04 units and layer 5 rises 0.002.
    /// </summary>
    public void MoveSeaBackground(float speed)
    {
        TransformSeaBackground1.position += speed * 0.1f * Time.deltaTime * Vector3.up;
        TransformSeaBackground2.position += speed * 0.2f * Time.deltaTime * Vector3.up;
        TransformSeaBackground3.position += speed * 0.05f * Time.deltaTime * Vector3.up;
        TransformSeaBackground4.position += speed * 0.1f * Time.deltaTime * Vector3.up;
        TransformSeaBackground5.position += speed * 0.01f * Time.deltaTime * Vector3.up;
    }

    /// <summary>
    /// With album page 2 done, speed grows with both speed and depth as speed × (1 + speed/100 ×
    /// Deep/600). Speed 10 at Deep 600 becomes 11. The float cast keeps Deep/600 from truncating.
    /// </summary>
    public float DeepDifferentSpeed(float speed)
    {
        if (!Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2)
        {
            return speed;
        }

        float increment = speed / 100f;
        float deep = (float)SingletonMono<GameSystem>.Instance.Deep / 600;
        increment *= deep;
        increment += 1;
        return speed * increment;
    }

    /// <summary>
    /// Applies the album-page unlocks. It activates one of the four fisher objects, restarts its
    /// idle animation, and sets the boat, hook and cat art.
    /// </summary>
    public void SwitchPlayer()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            GameObjectHolyFisher.SetActive(false);
            GameObjectHolyFisher1.SetActive(true);
            GameObjectHolyFisher2.SetActive(false);
            GameObjectHolyFisher3.SetActive(false);
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && !Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            GameObjectHolyFisher.SetActive(false);
            GameObjectHolyFisher1.SetActive(false);
            GameObjectHolyFisher2.SetActive(true);
            GameObjectHolyFisher3.SetActive(false);
        }
        else if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1 &&
            Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 && Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4)
        {
            GameObjectHolyFisher.SetActive(false);
            GameObjectHolyFisher1.SetActive(false);
            GameObjectHolyFisher2.SetActive(false);
            GameObjectHolyFisher3.SetActive(true);
        }
        else
        {
            GameObjectHolyFisher.SetActive(true);
            GameObjectHolyFisher1.SetActive(false);
            GameObjectHolyFisher2.SetActive(false);
            GameObjectHolyFisher3.SetActive(false);
        }
        AnimationWait();

        int spritesBoatNum = Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage2 ? 1 : 0;
        SpriteRendererBoatFront.sprite = SpritesBoatFront[spritesBoatNum];
        SpriteRendererBoatBack.sprite = SpritesBoatBack[spritesBoatNum];

        int spriteHookNum = Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3 ? 1 : 0;
        SpriteRendererHook.sprite = SpritesHook[spriteHookNum];
        // The page 3 hook also moves the line attachment point, so the hook sprite and attachment
        // point change together.
        TransformHookPoint.localPosition = Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3
            ? new Vector3(0f, 0.35f) : new Vector3(0.217f, 0.417f);


        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5)
        {
            GameObjectsCat[0].SetActive(false);
            GameObjectsCat[1].SetActive(true);
        }
        else
        {
            GameObjectsCat[0].SetActive(true);
            GameObjectsCat[1].SetActive(false);
        }
    }
}

/// <summary>
/// Copy of a catch's ID and golden flag, kept after the fish object itself is thrown out.
/// </summary>
public struct GetFishState
{
    public string ID;
    public bool IsGolden;

    public GetFishState(string id, bool isGolden)
    {
        ID = id;
        IsGolden = isGolden;
    }
}
