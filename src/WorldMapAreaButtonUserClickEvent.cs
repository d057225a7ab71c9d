/// <summary>
/// An event with no data of its own; GetData hands back the same instance.
/// </summary>
public class WorldMapAreaButtonUserClickEvent : IGameWorldEvent<WorldMapAreaButtonUserClickEvent>
{
    public WorldMapAreaButtonUserClickEvent()
    {
    }
    WorldMapAreaButtonUserClickEvent IGameWorldEvent<WorldMapAreaButtonUserClickEvent>.GetData()
    {
        return this;
    }
}
