/*
 * A Singleton whose Instance casts the base mInstance to this type. It also exposes a static
 * delegate field that can be assigned a handler taking a level name, a level number and a coin
 * count.
 */
using UnityEngine;


public class TileUpdater : Singleton<TileUpdater> 
{
    public static TileUpdater Instance
    {
        get
        {
            return (TileUpdater)mInstance;
        }

        set
        {
            mInstance = value;
        }
    }

    public delegate void UpdateTileEventHandler(string levelName, int level, int coins);
    public static UpdateTileEventHandler OnUpdateTile = null;

    public void UpdateTile(GameMode gameMode, string uniqueId, int order)
    {
    }

    public void UpdateTileRandomly()
    {
    }
}
