/// <summary>
/// An event with no fields; GetData returns the instance itself.
/// </summary>
public class UpgradeWeaponEvent : IGameWorldEvent<UpgradeWeaponEvent>
{
    public UpgradeWeaponEvent()
    {
    }

    UpgradeWeaponEvent IGameWorldEvent<UpgradeWeaponEvent>.GetData()
    {
        return this;
    }
}
