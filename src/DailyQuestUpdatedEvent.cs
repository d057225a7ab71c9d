/// <summary>
/// An event with no data; GetData hands back the instance itself.
/// </summary>
public class DailyQuestUpdatedEvent : IGameWorldEvent<DailyQuestUpdatedEvent>
{
    public DailyQuestUpdatedEvent()
    {
    }

    DailyQuestUpdatedEvent IGameWorldEvent<DailyQuestUpdatedEvent>.GetData()
    {
        return this;
    }
}
