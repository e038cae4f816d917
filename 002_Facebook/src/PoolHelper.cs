/*
 * A singleton that spawns, checks and despawns tile objects through the pool named Tiles. The pool
 * is looked up by name on every call.
 */
using Fenlera;
using PathologicalGames;
using UnityEngine;

public class PoolHelper : Singleton<PoolHelper>
{
    [SerializeField]
    private GameObject m_tilePrefab = null;


    public GameObject SpawnTile()
    {
        return GetTilePool().Spawn(m_tilePrefab).gameObject;
    }

    public bool IsTileSpawned(GameObject tile)
    {
        return GetTilePool().IsSpawned(tile.transform);
    }

    public void DespawnTile(GameObject tile)
    {
        GetTilePool().Despawn(tile.transform);
    }

    /// <summary>
    /// Despawns only tiles the pool reports as spawned, so a repeat call for the same tile does
    /// nothing.
    /// </summary>
    public void TryDespawnTile(GameObject tile)
    {
        if (IsTileSpawned(tile))
        {
            DespawnTile(tile);
        }
    }

    private SpawnPool GetTilePool()
    {
        return GetPool("Tiles");
    }

    private SpawnPool GetPool(string name)
    {
        return PoolManager.Pools[name];
    }
}
