/*
 * Trigger area that spawns zombies after the player enters it. Entry turns spawning on, shortens
 * the spawn interval by difficulty and calls the subclass's Activate. Update then spawns a batch
 * at each random interval until the subclass reports IsCompleted. OnSpawn is called after every
 * zombie so the subclass can count them.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class SpawnZone : MonoBehaviour
{
    private readonly string playerTag = "Player";

    public SpawnStopBehavior spawnStopBehavior;
    public bool spawnEnabled;
    public int spawnCount = 1;
    public float spawnIntervalMin = 2.0f;
    public float spawnIntervalMax = 3.0f;
    public float spawnSpeedPerDifficulty = 0.1f;
    public Vector2 randomSpread = new Vector2(2.0f, 2.0f);

    private Transform selfTransform;
    private float nextSpawnTime = 0.0f;

    private void Awake()
    {
        selfTransform = transform;
        // Zones start idle whatever the Inspector says; only the player entering turns them on.
        spawnEnabled = false;
    }

    private void Update()
    {
        if (GameManager.gameState != GameState.Playing || !spawnEnabled || IsCompleted())
        {
            return;
        }
        
        float currentTime = Time.time;
                
        if (currentTime >= nextSpawnTime) {
            // Spawns up to spawnCount zombies per tick. The batch ends early as soon as the
            // SpawnManager refuses one or the zone completes.
            for (int i = 0; i < spawnCount && !IsCompleted(); i++)
            {
                // Both checks must pass: SpawnManager may refuse a zombie even while its spawning
                // is enabled.
                if (SpawnManager.ShouldSpawnZombie() && SpawnManager.Instance.spawnEnabled)
                {
                    SpawnManager.SpawnZombie(selfTransform.position, randomSpread);
                    OnSpawn();
                } else
                {
                    break;
                }
            }

            // The next batch time is set even when the batch ended early.
            nextSpawnTime = currentTime + Random.Range(spawnIntervalMin, spawnIntervalMax);
        }
    }

    public abstract bool IsCompleted();
    protected abstract void Activate();
    protected abstract void OnSpawn();

    private void OnTriggerEnter(Collider collider)
    {
        // if this is the player and we're not already spawning or completed
        if (!spawnEnabled && !IsCompleted() && collider.tag == playerTag)
        {
            spawnEnabled = true;
            nextSpawnTime = Time.time;

            // Interval scale is 1 − spawnSpeedPerDifficulty × difficulty. With the default 0.1 and
            // difficulty 2 it is 0.8, so the 2–3 s range becomes 1.6–2.4 s.
            float speedBonus = 1.0f - spawnSpeedPerDifficulty * (int)GameManager.gameDifficulty;
            spawnIntervalMin *= speedBonus;
            spawnIntervalMax *= speedBonus;

            Activate();
        }
    }
}
