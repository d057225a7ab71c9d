/// <summary>
/// An event with no data; GetData returns the same instance.
/// </summary>
public class RepairArmorEvent : IGameWorldEvent<RepairArmorEvent>
{
    public RepairArmorEvent()
    {
    }

    RepairArmorEvent IGameWorldEvent<RepairArmorEvent>.GetData()
    {
        return this;
    }
}
