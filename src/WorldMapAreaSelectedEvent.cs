/*
 * An event carrying one of three world map areas, set at construction. EndlessModeEnvironment maps
 * each area to a level name, and GetData returns the instance itself.
 */
using UnityEngine;

public class WorldMapAreaSelectedEvent : IGameWorldEvent<WorldMapAreaSelectedEvent>
{
    public enum AREA
    {
        CITY_RUIN,
        HOSPITAL,
        CRASH_SITE
    }

    private AREA area_;

    public WorldMapAreaSelectedEvent(AREA area)
    {
        this.area_ = area;
    }

    public AREA Area => area_;

    WorldMapAreaSelectedEvent IGameWorldEvent<WorldMapAreaSelectedEvent>.GetData()
    {
        return this;
    }
}
