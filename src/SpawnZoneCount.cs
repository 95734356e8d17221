/// <summary>
/// Spawn zone that finishes after zombiesPerDifficulty × difficulty spawns, for example 2 × 3 = 6.
/// The total is computed on first use and cached while it is nonzero.
/// </summary>
public class SpawnZoneCount : SpawnZone
{
    public int spawnedZombies;
    public int zombiesPerDifficulty = 2;

    private int zombiesToSpawn;

    protected override void Activate()
    {
        spawnedZombies = 0;
    }

    public override bool IsCompleted()
    {
        return spawnedZombies >= GetZombiesToSpawn();
    }

    protected override void OnSpawn()
    {
        spawnedZombies++;
    }

    private int GetZombiesToSpawn()
    {
        if (zombiesToSpawn == 0)
        {
            zombiesToSpawn = zombiesPerDifficulty * (int)GameManager.gameDifficulty;
        }

        return zombiesToSpawn;
    }
}
