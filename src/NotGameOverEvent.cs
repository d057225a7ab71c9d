/// <summary>
/// A data-less event; GetData returns the instance itself.
/// </summary>
public class NotGameOverEvent : IGameWorldEvent<NotGameOverEvent>
{
    public NotGameOverEvent()
    {
    }

    NotGameOverEvent IGameWorldEvent<NotGameOverEvent>.GetData()
    {
        return this;
    }
}
