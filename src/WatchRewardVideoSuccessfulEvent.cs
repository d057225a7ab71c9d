/// <summary>
/// An event with no payload fields; GetData returns the very instance it is called on.
/// </summary>
public class WatchRewardVideoSuccessfulEvent : IGameWorldEvent<WatchRewardVideoSuccessfulEvent>
{
    public WatchRewardVideoSuccessfulEvent()
    {
    }

    WatchRewardVideoSuccessfulEvent IGameWorldEvent<WatchRewardVideoSuccessfulEvent>.GetData()
    {
        return this;
    }
}
