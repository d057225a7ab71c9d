/// <summary>
/// A data-less event; GetData returns the instance itself.
/// </summary>
public class RankUpEvent : IGameWorldEvent<RankUpEvent>
{
    public RankUpEvent()
    {
    }

    RankUpEvent IGameWorldEvent<RankUpEvent>.GetData()
    {
        return this;
    }
}
