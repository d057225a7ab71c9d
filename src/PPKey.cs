/// <summary>
/// PlayerPrefs key names shared by several scripts.
/// </summary>
public static class PPKey
{
    public static string AMMO_IN_CLIP(string weaponKey)
    {
        return weaponKey + "_ammoinclip";
    }

    public static string AMMO_IN_RESERVE(string weaponKey)
    {
        return weaponKey + "_ammoinreserve";
    }
}
