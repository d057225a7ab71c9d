/// <summary>
/// An event with no data of its own; GetData returns the instance itself.
/// </summary>
public class AchievementUpdatedEvent : IGameWorldEvent<AchievementUpdatedEvent>
{
    public AchievementUpdatedEvent()
    {
    }

    AchievementUpdatedEvent IGameWorldEvent<AchievementUpdatedEvent>.GetData()
    {
        return this;
    }
}
