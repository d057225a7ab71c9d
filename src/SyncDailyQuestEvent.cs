/// <summary>
/// A data-less event whose GetData returns the instance itself.
/// </summary>
public class SyncDailyQuestEvent : IGameWorldEvent<SyncDailyQuestEvent>
{
    public SyncDailyQuestEvent()
    {
    }

    SyncDailyQuestEvent IGameWorldEvent<SyncDailyQuestEvent>.GetData()
    {
        return this;
    }
}
