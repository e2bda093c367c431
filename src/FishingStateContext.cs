/*
 * Holds the single current fishing state and forwards each fixed-update tick to it; SetState swaps
 * it outright. The context starts idle, and each state keeps both the context and the Fisher so it
 * can call SetState and drive the fisher.
 */
using UnityEngine;

public class FishingStateContext
{
    private IFishingState FishingState;

    public FishingStateContext(Fisher fisher)
    {
        FishingState = new FishingStateIdle(this, fisher);
    }

    public void SetState(IFishingState fishingState)
    {
        FishingState = fishingState;
    }

    public void StateWorkFixedUpdate()
    {
        FishingState.StateWorkFixedUpdate();
    }
}

public abstract class IFishingState
{
    protected FishingStateContext FishingStateContext;
    protected Fisher Fisher;

    public abstract void StateWorkFixedUpdate();

    public IFishingState(FishingStateContext fishingStateContext, Fisher fisher)
    {
        FishingStateContext = fishingStateContext;
        Fisher = fisher;
    }
}
