/// <summary>
/// An event with no data of its own; GetData returns the instance itself.
/// </summary>
public class TapjoyRewardSuccessfulEvent : IGameWorldEvent<TapjoyRewardSuccessfulEvent>
{
    public TapjoyRewardSuccessfulEvent()
    {
    }

    TapjoyRewardSuccessfulEvent IGameWorldEvent<TapjoyRewardSuccessfulEvent>.GetData()
    {
        return this;
    }
}
