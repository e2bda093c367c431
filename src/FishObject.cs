/*
 * Places a fish in the fish map, loads its DragonBones visual from Resources, and drives it
 * through a small state machine. A numbered fish gets its depth from table data, and a special
 * fish gets a depth passed in by the caller. UpdateManager calls FixedUpdateDo, which runs the
 * current state's StateWork. The two move states call MoveLeft or MoveRight, and these swap to the
 * opposite move state at the screen bounds. Pause stores NowState in PrefState so that ReStartMove
 * can resume. HookUp turns off physics. ThrowOut records the catch, frees the fish's FishSpawner
 * slot, launches it, then shrinks and destroys it.
 */
using DG.Tweening;

using DragonBones;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FishObject : UpdateMono
{
    public string ID = string.Empty;
    public int Index = -1;

    public FishObjectState NowState;
    public Rigidbody2D Rigidbody2DFish;
    public Transform TransformFish;
    public Transform TransformCloneFish;
    public UnityArmatureComponent UnityArmatureComponentFish;

    [SerializeField]
    private GameObject PrefabGoldenEffect;

    /// <summary>
    /// Created in Awake and starts in the Idle state, so FixedUpdateDo is safe to call before any
    /// movement begins.
    /// </summary>
    private FishObjectStateContext FishObjectStateContext;
    private float Speed;

    public bool IsGolden;
    private float MaxLeft;
    private float MaxRight;

    private GameObject CloneGoldenEffect;

    public FishObjectState PrefState;

    //初始化
    private void Awake()
    {
        FishObjectStateContext = new FishObjectStateContext(this);

        Camera camera = Camera.main;
        // The bounds are inset 0.5 world units from the screen edges. MoveLeft and MoveRight turn
        // the fish around at these bounds.
        MaxLeft = camera.ScreenToWorldPoint(Vector3.zero).x + 0.5f;
        MaxRight = camera.ScreenToWorldPoint(Vector3.right * Screen.width).x - 0.5f;
    }

    private void Start()
    {
        SingletonMono<UpdateManager>.Instance.AddMono(this);
    }

    public override void FixedUpdateDo()
    {
        FishObjectStateContext.StateWork();
    }

    //設置魚
    public void SetData(string id, int index)
    {
        ID = id;
        Index = index;
        // A newly placed fish is recorded as jump in the player's saved state. This happens only
        // for rare and epic ranks with a non-negative index.
        SetSaveState(ID, Index, (int)FishGetState.jump);


        Speed = SingletonTable<FishTable, FishData>.Instance.Speed(ID);

        TransformFish.SetParent(SingletonMono<GameSystem>.Instance.TransformFishMap);

        //設置深度
        float levelDeep = (SingletonTable<FishTable, FishData>.Instance.DeepMax(ID) - SingletonTable<FishTable, FishData>.Instance.DeepMin(ID)) / (SingletonTable<FishTable, FishData>.Instance.MaxCount(ID) - 1);
        float fishDeep = 0;

        if (Index == 0)
        {
            // Index 0 picks any depth in the table's range. Other indexes are spread across it in
            // levels.
            fishDeep = UnityEngine.Random.Range(SingletonTable<FishTable, FishData>.Instance.DeepMin(ID), SingletonTable<FishTable, FishData>.Instance.DeepMax(ID));
        }
        else
        {
            // Worked example: with DeepMin 10, DeepMax 50 and MaxCount 5, levelDeep is 40 / 4 =
            // 10. Index 3 then sits at 10 + 10 × 2 plus a random 0 to 2, so 30 to 32 below the map
            // origin.
            fishDeep = SingletonTable<FishTable, FishData>.Instance.DeepMin(ID) + levelDeep * (Index - 1) + UnityEngine.Random.Range(0f, 2f);
        }

        
        TransformFish.localPosition = Vector3.right * UnityEngine.Random.Range(MaxLeft, MaxRight) + Vector3.down * fishDeep;
        TransformFish.localScale = Vector3.one * SingletonTable<FishTable, FishData>.Instance.GameScale(ID);

        // The visual prefab is loaded from Resources under "Fish/" plus the table's Name for this
        // ID.
        GameObject fishObject = GameObject.Instantiate(Resources.Load<GameObject>("Fish/" + SingletonTable<FishTable, FishData>.Instance.Name(ID)));

        TransformCloneFish = fishObject.transform;
        TransformCloneFish.SetParent(TransformFish, false);
        // The pivot offset moves the visual inside the holder. This is why the bound checks and
        // the golden effect use TransformCloneFish or the same offset, not TransformFish.
        TransformCloneFish.localPosition = Vector3.right * SingletonTable<FishTable, FishData>.Instance.PivotX(ID) + Vector3.up * SingletonTable<FishTable, FishData>.Instance.PivotY(ID);
       
        UnityArmatureComponentFish = fishObject.GetComponent<UnityArmatureComponent>();
    }

    //設置特殊魚類
    public void SetDataSpecial(string id, float cloneDeep)
    {
        ID = id;
        // An index of -1 marks a special fish. SetSaveState skips it, ThrowOut leaves the spawner
        // lists alone, and together with ID "Fish37" it freezes movement and hides the fish while
        // paused.
        Index = -1;

        if (ID == "Fish37")
        {
            Speed = 0;
        }
        else
        {
            Speed = SingletonTable<FishTable, FishData>.Instance.Speed(ID);
        }


        TransformFish.SetParent(SingletonMono<GameSystem>.Instance.TransformFishMap);

        // The x position is left as it was before the reparent; only depth is set here.
        TransformFish.localPosition = Vector3.down * cloneDeep;

        TransformFish.localScale = Vector3.one * SingletonTable<FishTable, FishData>.Instance.GameScale(ID);

        GameObject fishObject = GameObject.Instantiate(Resources.Load<GameObject>("Fish/" + SingletonTable<FishTable, FishData>.Instance.Name(ID)));

        TransformCloneFish = fishObject.transform;
        TransformCloneFish.SetParent(TransformFish, false);
        TransformCloneFish.localPosition = Vector3.right * SingletonTable<FishTable, FishData>.Instance.PivotX(ID) + Vector3.up * SingletonTable<FishTable, FishData>.Instance.PivotY(ID);

        UnityArmatureComponentFish = fishObject.GetComponent<UnityArmatureComponent>();
    }

    private void SetSaveState(string id, int index, int state)
    {
        // Special fish, with index -1, are never written to player data.
        if(index < 0)
        {
            return;
        }

        // Only the rare and epic ranks are saved. Any other rank falls through the switch without
        // a save.
        switch (SingletonTable<FishTable, FishData>.Instance.Rank(id))
        {
            case (int)Rank.稀有:
                Singleton<PlayerDataSystem>.Instance.SetRareState(id, index, state);
                break;
            case (int)Rank.史詩:
                Singleton<PlayerDataSystem>.Instance.SetEpicState(id, index, state);
                break;
        }
    }

    //設置成金色魚
    public void SetGolden()
    {
        // Tints only the first MeshRenderer found among the children, through its material
        // instance.
        MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
        meshRenderer.material.color = Color.yellow;

        CloneGoldenEffect = GameObject.Instantiate(PrefabGoldenEffect);
        Transform transformGolden = CloneGoldenEffect.transform;
        transformGolden.SetParent(TransformFish, false);
        transformGolden.localPosition = Vector3.right * SingletonTable<FishTable, FishData>.Instance.PivotX(ID) + Vector3.up * SingletonTable<FishTable, FishData>.Instance.PivotY(ID);

        IsGolden = true;

        // The golden state is saved for rare and epic ranks only, like every other save here.
        SetSaveState(ID, Index, (int)FishGetState.golden);
    }

    public void MoveLeft()
    {
        // The special Fish37 never moves, so both move steps return early for it.
        if (ID == "Fish37" && Index == -1)
        {
            return;
        }

        if(UnityArmatureComponentFish != null)
        {
            UnityArmatureComponentFish.armature.flipX = false;
        }

        // Moves the body by Speed times the frame delta, so speed is in world units per second.
        Rigidbody2DFish.position += Vector2.left * (Speed * Time.deltaTime);

        // Uses the visual's world x, which includes the pivot offset. When it reaches MaxLeft, the
        // state flips to MoveRight, and that state's constructor updates NowState.
        if (TransformCloneFish.position.x <= MaxLeft)
        {
            FishObjectStateContext.SetState(new FishObjectStateMoveRight(FishObjectStateContext, this));
        }

        
    }

    public void MoveRight()
    {
        if (ID == "Fish37" && Index == -1)
        {
            return;
        }

        if (UnityArmatureComponentFish != null)
        {
            UnityArmatureComponentFish.armature.flipX = true;
        }

        Rigidbody2DFish.position += Vector2.right * (Speed * Time.deltaTime);

        // Mirror of the left bound check: reaching MaxRight flips the state to MoveLeft.
        if (TransformCloneFish.position.x >= MaxRight)
        {
            FishObjectStateContext.SetState(new FishObjectStateMoveLeft(FishObjectStateContext, this));
        }

        
    }

    public void StartMove()
    {
        // A value of 50 or less goes left, so the two directions are roughly equally likely.
        float value = UnityEngine.Random.Range(0f, 100f);

        if (value <= 50)
        {
            FishObjectStateContext.SetState(new FishObjectStateMoveLeft(FishObjectStateContext, this));
        }
        else
        {
            FishObjectStateContext.SetState(new FishObjectStateMoveRight(FishObjectStateContext, this));
        }
    }

    public void Stop()
    {
        FishObjectStateContext.SetState(new FishObjectStateIdle(FishObjectStateContext, this));
    }

    //暫停移動
    public void Pause()
    {
        // PrefState must be captured before SetState. Creating the Pause state overwrites NowState
        // in its constructor.
        PrefState = NowState;
        UnityArmatureComponentFish.animation.timeScale = 0;
        FishObjectStateContext.SetState(new FishObjectStatePause(FishObjectStateContext, this));

        if(ID == "Fish37" && Index == -1)
        {
            this.gameObject.SetActive(false);
        }
    }

    //重新啟動移動
    public void ReStartMove()
    {
        UnityArmatureComponentFish.animation.timeScale = 1;

        if (ID == "Fish37" && Index == -1)
        {
            this.gameObject.SetActive(true);
        }

        // Only the two move states are resumed. If PrefState was anything else, the fish stays in
        // Pause.
        if (PrefState == FishObjectState.MoveLeft)
        {
            FishObjectStateContext.SetState(new FishObjectStateMoveLeft(FishObjectStateContext, this));
        }
        else if (PrefState == FishObjectState.MoveRight)
        {
            FishObjectStateContext.SetState(new FishObjectStateMoveRight(FishObjectStateContext, this));
        }
    }

    //魚被鉤住移動
    public void HookUp(int index)
    {
        if(UnityArmatureComponentFish != null)
        {
            // The caller's index becomes the armature's sorting order, which sets how the hooked
            // fish draws against other sprites.
            UnityArmatureComponentFish.sortingOrder = index;
        }

        FishObjectStateContext.SetState(new FishObjectStateHookUp(FishObjectStateContext, this));
    }

    //魚被拉出海面
    public void ThrowOut(Vector2 force)
    {
        // Special fish are not saved and never sit in the spawner lists, so they skip this block.
        if(Index != -1)
        {
            SetSaveState(ID, Index, (int)FishGetState.throwOut);

            switch (SingletonTable<FishTable, FishData>.Instance.Rank(ID))
            {
                case (int)Rank.平民:
                    // The slot is set to null, not removed, so the list keeps its length and the
                    // other fish keep their positions.
                    SingletonMono<FishSpawner>.Instance.FishObjectsCommon[SingletonMono<FishSpawner>.Instance.FishObjectsCommon.IndexOf(this)] = null;
                    break;
                case (int)Rank.稀有:
                    SingletonMono<FishSpawner>.Instance.FishObjectsRare[SingletonMono<FishSpawner>.Instance.FishObjectsRare.IndexOf(this)] = null;
                    break;
                case (int)Rank.史詩:
                    SingletonMono<FishSpawner>.Instance.FishObjectsEpic[SingletonMono<FishSpawner>.Instance.FishObjectsEpic.IndexOf(this)] = null;
                    break;
            }
        }

        FishObjectStateContext.SetState(new FishObjectStateThrowOut(FishObjectStateContext, this, force));
    }
}

#region FishObjectState
public class FishObjectStateContext
{
    /// <summary>
    /// The current state. Each state's constructor writes FishObject.NowState as soon as it is
    /// built.
    /// </summary>
    private IFishObjectState FishObjectState;

    public FishObjectStateContext(FishObject fishObject)
    {
        FishObjectState = new FishObjectStateIdle(this, fishObject);
    }

    public void SetState(IFishObjectState fishObjectState)
    {
        this.FishObjectState = fishObjectState;
    }

    public void StateWork()
    {
        FishObjectState.StateWork();
    }
}

public abstract class IFishObjectState
{
    protected FishObjectStateContext FishObjectStateContext;
    protected FishObject FishObject;

    public abstract void StateWork();

    public IFishObjectState(FishObjectStateContext fishObjectStateContext, FishObject fishObject)
    {
        FishObjectStateContext = fishObjectStateContext;
        FishObject = fishObject;
    }
}

public class FishObjectStateIdle : IFishObjectState
{
    public FishObjectStateIdle(FishObjectStateContext fishObjectStateContext, FishObject fishObject) : base(fishObjectStateContext, fishObject)
    {
        FishObject.NowState = FishObjectState.Idle;
    }
    public override void StateWork()
    {
    }
}


public class FishObjectStateMoveLeft : IFishObjectState
{
    public FishObjectStateMoveLeft(FishObjectStateContext fishObjectStateContext, FishObject fishObject) : base(fishObjectStateContext, fishObject)
    {
        FishObject.NowState = FishObjectState.MoveLeft;
    }

    public override void StateWork()
    {
        FishObject.MoveLeft();
    }
}

public class FishObjectStateMoveRight : IFishObjectState
{
    public FishObjectStateMoveRight(FishObjectStateContext fishObjectStateContext, FishObject fishObject) : base(fishObjectStateContext, fishObject)
    {
        FishObject.NowState = FishObjectState.MoveRight;
    }

    public override void StateWork()
    {
        FishObject.MoveRight();
    }
}

public class FishObjectStatePause : IFishObjectState
{
    public FishObjectStatePause(FishObjectStateContext fishObjectStateContext, FishObject fishObject) : base(fishObjectStateContext, fishObject)
    {
        FishObject.NowState = FishObjectState.Pause;
    }

    public override void StateWork()
    {
    }
}

public class FishObjectStateHookUp : IFishObjectState
{
    public FishObjectStateHookUp(FishObjectStateContext fishObjectStateContext, FishObject fishObject) : base(fishObjectStateContext, fishObject)
    {
        FishObject.NowState = FishObjectState.HookUp;

        // Tilts the fish by the table's hook-up angle, plus a random jitter of up to 10 degrees
        // either way.
        FishObject.TransformFish.localRotation = Quaternion.Euler(0,0,SingletonTable<FishTable, FishData>.Instance.HookUpAngle(FishObject.ID) + UnityEngine.Random.Range(-10f,10f));

        // Turning off simulation stops physics from moving the fish while it is hooked.
        FishObject.Rigidbody2DFish.simulated = false;

        if(FishObject.UnityArmatureComponentFish != null)
        {
            FishObject.UnityArmatureComponentFish.armature.flipX = false;
        }
    }

    public override void StateWork()
    {
    }
}

public class FishObjectStateThrowOut : IFishObjectState
{
    public FishObjectStateThrowOut(FishObjectStateContext fishObjectStateContext, FishObject fishObject,Vector2 force) : base(fishObjectStateContext, fishObject)
    {
        FishObject.NowState = FishObjectState.ThrowOut;

        SetPos();

        SetRigidbody();

        AddForce(force);

        // The coroutine runs on the fish's MonoBehaviour, because state objects are plain classes
        // and cannot host coroutines.
        fishObject.StartCoroutine(WaitToDown());
    }

    private void SetPos()
    {
        // Detaches the fish into world space so later physics and position are not tied to the
        // fish map.
        FishObject.TransformFish.SetParent(null);

        FishObject.TransformFish.position = Vector3.right * -4.5f + Vector3.up * FishObject.TransformFish.position.y;

        // Clears the pivot offset on the first child, centring the visual on the body so the
        // torque spins it about its middle.
        FishObject.TransformFish.GetChild(0).localPosition = Vector3.zero;
    }

    private void SetRigidbody()
    {
        FishObject.Rigidbody2DFish.bodyType = RigidbodyType2D.Dynamic;
        // Makes the body dynamic with gravity scale 5, so the launched fish falls back quickly.
        FishObject.Rigidbody2DFish.gravityScale = 5;
        FishObject.Rigidbody2DFish.simulated = true;
    }

    private void AddForce(Vector2 force)
    {
        FishObject.Rigidbody2DFish.AddTorque(5, ForceMode2D.Impulse);
        FishObject.Rigidbody2DFish.AddForce(force, ForceMode2D.Impulse);
    }

    private IEnumerator WaitToDown()
    {
        yield return new WaitForSeconds(1);

        FishObject.TransformFish.DOScale(Vector2.zero, 0.4f);

        // The wait of 0.5 seconds outlasts the 0.4 second shrink tween, so the fish reaches zero
        // scale before it is destroyed.
        yield return new WaitForSeconds(0.5f);

        GameObject.Destroy(FishObject.gameObject);
    }

    public override void StateWork()
    {
    }
}

#endregion
