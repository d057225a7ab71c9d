/// <summary>
/// An event holding a diamond reward amount set in the constructor; GetData returns the same
/// object.
/// </summary>
public class DiamondRewardEvent : IGameWorldEvent<DiamondRewardEvent>
{
    private int amount_;

    public DiamondRewardEvent(int amount)
    {
        this.amount_ = amount;
    }

    public int Amount => amount_;

    DiamondRewardEvent IGameWorldEvent<DiamondRewardEvent>.GetData()
    {
        return this;
    }
}
