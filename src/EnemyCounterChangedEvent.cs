/// <summary>
/// An event carrying an integer counter set at construction; GetData returns the instance itself as
/// payload.
/// </summary>
public class EnemyCounterChangedEvent : IGameWorldEvent<EnemyCounterChangedEvent>
{
    private int counter_;

    public EnemyCounterChangedEvent(int counter)
    {
        this.counter_ = counter;
    }

    public int Counter => counter_;

    EnemyCounterChangedEvent IGameWorldEvent<EnemyCounterChangedEvent>.GetData()
    {
        return this;
    }
}
