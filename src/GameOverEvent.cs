/// <summary>
/// A data-less event; GetData returns the instance itself.
/// </summary>
public class GameOverEvent : IGameWorldEvent<GameOverEvent>
{
    public GameOverEvent()
    {
    }

    GameOverEvent IGameWorldEvent<GameOverEvent>.GetData()
    {
        return this;
    }
}
