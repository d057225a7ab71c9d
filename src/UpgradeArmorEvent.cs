/// <summary>
/// A data-less event; GetData returns this same instance.
/// </summary>
public class UpgradeArmorEvent : IGameWorldEvent<UpgradeArmorEvent>
{
    public UpgradeArmorEvent()
    {
    }

    UpgradeArmorEvent IGameWorldEvent<UpgradeArmorEvent>.GetData()
    {
        return this;
    }
}
