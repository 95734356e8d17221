/*
 * Runs Endless-mode spawning and hands out pooled zombies, coins, effects, floating text, health
 * bars, minerals and crystals through static methods that go through Instance. Awake collects
 * tagged spawn points only in Endless mode, and Start preloads each prefab pool through
 * CFX_SpawnSystem. Update then spawns waves near the knight at random intervals. activeZombies is
 * shared state: the spawn methods raise it, SpawnDeathEffect lowers it, and Reset zeroes it after
 * deactivating tagged objects. In Endless mode, Reset also respawns the knight, minerals and
 * crystals.
 */
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

public class SpawnManager : Singleton<SpawnManager> 
{
    public KnightController knightController;

    public GameObject[] zombiePrefabs;
    public GameObject coinPrefab;
	public GameObject deathEffectPrefab;
    public GameObject floatingTextPrefab;
    public GameObject healthBarPrefab;
    public GameObject groundHitPrefab;
    public GameObject dustPrefab;

    public GameObject mineral1Prefab;
    public GameObject mineral2Prefab;
    public GameObject crystalPrefab;                        

    /// <summary>
    /// Number of instances preloaded for each zombie prefab, so the pools hold zombieCount times
    /// the number of prefabs.
    /// </summary>
    public int zombieCount = 5;
    /// <summary>
    /// Cap on activeZombies checked by ShouldSpawnZombie. Only the parameterless SpawnZombie
    /// consults it.
    /// </summary>
    public int maxActiveZombies = 20;
    public int coinCount = 30;
    public int deathEffectCount = 15;
	public int floatingTextCount = 15;
    public int healthBarCount = 20;
    public int groundHitCount = 2;
    public int dustCount = 3;
    public int mineral1Count = 8;
    public int mineral2Count = 8;
    /// <summary>
    /// Number of minerals placed around each chosen mineral spawn point. It is also the divisor
    /// that turns a quest's required count into a number of spawn points.
    /// </summary>
    public int mineralsPerSpawnPoint = 4;
    public int crystalCount = 3;
	
    /// <summary>
    /// Bounds in seconds for the random delay between Endless waves. Float Random.Range can return
    /// either end, so waves come 3 to 5 seconds apart.
    /// </summary>
    private float spawnIntervalMin = 3.0f;
    private float spawnIntervalMax = 5.0f;
    
    // Singleton
    public static SpawnManager Instance
    {
        get 
        {
            // Casts the base class's mInstance field to this type.
            return (SpawnManager)mInstance;
        }

        set 
        {
            mInstance = value;
        }
    }

    /// <summary>
    /// Read by Update to allow or block waves. Start and Reset both set it back to true.
    /// </summary>
    public bool spawnEnabled;
    private Transform target;
    private List<Transform> playerSpawnPoints;
    private List<Transform> zombieSpawnPoints;
    private List<Transform> crystalSpawnPoints;      
    private List<Transform> mineralSpawnPoints;
    private float nextSpawnTime;
    /// <summary>
    /// Count of zombies considered alive. The spawn and death methods keep it in step; it is not
    /// taken from the pool's contents.
    /// </summary>
    private int activeZombies;
			
	private void Awake()
	{
        target = knightController.transform;
        // The spawn point lists are built only in Endless mode and stay null otherwise. Methods
        // that walk them therefore depend on Endless mode.
        if(GameManager.gameMode == GameMode.Endless)
        {
            GameObject[] playerSpawnPointObjects = GameObject.FindGameObjectsWithTag("PlayerSpawnPoint");
            playerSpawnPoints = new List<Transform>(playerSpawnPointObjects.Length);
            foreach (var obj in playerSpawnPointObjects)
            {
                playerSpawnPoints.Add(obj.transform);
            }

            GameObject[] zombieSpawnPointObjects = GameObject.FindGameObjectsWithTag("ZombieSpawnPoint");
            zombieSpawnPoints = new List<Transform>(zombieSpawnPointObjects.Length);
            foreach (var obj in zombieSpawnPointObjects)
            {
                zombieSpawnPoints.Add(obj.transform);
            }

            GameObject[] mineralSpawnPointObjects = GameObject.FindGameObjectsWithTag("MineralSpawnPoint");
            mineralSpawnPoints = new List<Transform>(mineralSpawnPointObjects.Length);
            foreach (var obj in mineralSpawnPointObjects)
            {
                mineralSpawnPoints.Add(obj.transform);
            }

            GameObject[] crystalSpawnPointObjects = GameObject.FindGameObjectsWithTag("CrystalSpawnPoint");
            crystalSpawnPoints = new List<Transform>(crystalSpawnPointObjects.Length);
            foreach (var obj in crystalSpawnPointObjects)
            {
                crystalSpawnPoints.Add(obj.transform);
            }
        }
	}

    private void Start()
    {
        // Preload objects
        foreach(GameObject zombiePrefab in zombiePrefabs)
        {
            CFX_SpawnSystem.PreloadObject(zombiePrefab, zombieCount);
        }
        CFX_SpawnSystem.PreloadObject(coinPrefab, coinCount);
        CFX_SpawnSystem.PreloadObject(deathEffectPrefab, deathEffectCount);
        CFX_SpawnSystem.PreloadObject(floatingTextPrefab, floatingTextCount);
        CFX_SpawnSystem.PreloadObject(healthBarPrefab, healthBarCount);
        CFX_SpawnSystem.PreloadObject(groundHitPrefab, groundHitCount);
        CFX_SpawnSystem.PreloadObject(dustPrefab, dustCount);
        CFX_SpawnSystem.PreloadObject(mineral1Prefab, mineral1Count);
        CFX_SpawnSystem.PreloadObject(mineral2Prefab, mineral2Count);
        CFX_SpawnSystem.PreloadObject(crystalPrefab, crystalCount);
        activeZombies = 0;
        spawnEnabled = true;

        // Set next spawn time only when endless mode
        if(GameManager.gameMode == GameMode.Endless)
        {
            // Schedules the first wave, places the knight at a random player spawn point and lays
            // out quest objects. Reset repeats these same steps.
            nextSpawnTime = Time.time + Random.Range(spawnIntervalMin, spawnIntervalMax);
            knightController.Reset(GetRandomPlayerSpawnPoint());
            SpawnMinerals();
            SpawnCrystals();
        }
    }
		
	private void Update()
	{
        // Waves spawn only while playing in Endless mode with spawnEnabled set. nextSpawnTime
        // keeps its value while any check fails, so a wave that fell due meanwhile fires on the
        // first frame the checks pass.
        if(GameManager.gameState != GameState.Playing)
        {
            return;
        }

        if(GameManager.gameMode != GameMode.Endless)
        {
            // Do not spawn automaticly on Chapters mode
            return;
        }

        if (!spawnEnabled)
        {
            return;
        }

        float time = Time.time;
        if(time >= nextSpawnTime)
		{
            // Spawn zombies and schedule next spawn			
            int zombiesToSpawn = Random.Range(1, GameManager.level <= 10 ? 3 : 4);
            // Integer Random.Range excludes the maximum, so up to level 10 a wave has 1 or 2
            // zombies and after that 1 to 3. Each SpawnZombie call still stops at
            // maxActiveZombies.
            for(int i = 0; i < zombiesToSpawn; i++)
            {
                SpawnZombie();
            }

			// The next interval counts from this frame's time, not from the old schedule, so late
			// frames do not trigger catch-up waves.
			nextSpawnTime = time + Random.Range(spawnIntervalMin, spawnIntervalMax);
        }
    }

    public static bool ShouldSpawnZombie()
    {
        // The comparison is strictly less than, so with maxActiveZombies at 20 the twentieth
        // zombie can spawn and the twenty-first cannot.
        return Instance.activeZombies < Instance.maxActiveZombies;
    }

    public static int GetActiveZombies()
    {
        return Instance.activeZombies;
    }
	
	public static void SpawnZombie()
	{
        if (!ShouldSpawnZombie())
        {
            return;
        }

        // Find closest zombie spawn point to target
        float minDistance = int.MaxValue;
        Transform minSpawnPoint = null;
        foreach(Transform spawnPoint in Instance.zombieSpawnPoints)
        {
            Vector3 targetPosition = spawnPoint.position;

            // Measures distance to the knight's current position. Any real distance beats the
            // starting int.MaxValue, so the first point becomes the candidate and later points
            // replace it only when closer.
            float dist = (targetPosition - Instance.target.position).magnitude;
            if(dist < minDistance)
            {
                minDistance = dist;
                minSpawnPoint = spawnPoint;
            }
        }

        // Spawn a random zombie
        Vector3 spawnPosition = RandomizePosition(minSpawnPoint.position, -2, 2, -2, 2);
        // The position above is jittered by up to 2 units in X and Z. Here integer Random.Range
        // picks any prefab index from 0 to Length minus 1 with equal chance.
        int spawnIndex = Random.Range(0, Instance.zombiePrefabs.Length);
        GameObject zombiePrefab = Instance.zombiePrefabs[spawnIndex];
        GameObject zombieObject = CFX_SpawnSystem.GetNextObject(zombiePrefab);
        Enemy zombie = zombieObject.GetComponent<Enemy>();

        // Reset the spawned object
        zombie.Reset(spawnPosition, Instance.target);
        // Counted on every call, whether or not the pooled object was already active. The
        // positioned overload counts only objects that were inactive.
        Instance.activeZombies++;

        // Spawn a dust object
        GameObject dustObject = CFX_SpawnSystem.GetNextObject(Instance.dustPrefab);
        dustObject.transform.position = spawnPosition + new Vector3(0, 0.5f, 0);
        dustObject.SetActive(true);
    }
		
	/// <summary>
	/// Spawns at a caller-given position, jittered by up to randomSpread.x in X and randomSpread.y
	/// in Z. It skips the maxActiveZombies check and the nearest-point search, so it never touches
	/// the spawn point lists.
	/// </summary>
	public static void SpawnZombie(Vector3 position, Vector2 randomSpread)
    {
        Vector3 targetPosition = RandomizePosition(position, -randomSpread.x, randomSpread.x, -randomSpread.y, randomSpread.y);

        // Spawn a random zombie
        int spawnIndex = Random.Range(0, Instance.zombiePrefabs.Length);
        GameObject zombiePrefab = Instance.zombiePrefabs[spawnIndex];
        GameObject zombieObject = CFX_SpawnSystem.GetNextObject(zombiePrefab);

        // If the object is not active, it is the first time it's reactivated, need to update the count
        if (!zombieObject.activeSelf)
        {
            Instance.activeZombies++;
        }

        Enemy zombie = zombieObject.GetComponent<Enemy>();
        // Reset the spawned object
        zombie.Reset(targetPosition, Instance.target);

        // Spawn a dust object
        GameObject dustObject = CFX_SpawnSystem.GetNextObject(Instance.dustPrefab);
        dustObject.transform.position = targetPosition + new Vector3(0, 0.5f, 0);
        dustObject.SetActive(true);
    }

    public static void SpawnCoin(Vector3 position)
    {
        GameObject coinObject = CFX_SpawnSystem.GetNextObject(Instance.coinPrefab);
        Coin coin = coinObject.GetComponent<Coin>();

        // Reset the spawned object
        coin.Reset(position);
    }

    public static void SpawnDeathEffect(Vector3 position)
    {
        // Deduct a zombie
        if (Instance.activeZombies > 0)
        {
            // Clamped at zero, so a death effect spawned while no zombie is counted leaves the
            // count at zero.
            Instance.activeZombies--;
        }

        GameObject deathEffectObject = CFX_SpawnSystem.GetNextObject(Instance.deathEffectPrefab);
        deathEffectObject.transform.position = position;
        deathEffectObject.SetActive(true);
    }

	public static void SpawnFloatingText(Vector3 worldPosition, Color color, float floatHeight, float duration, string text)
	{
        GameObject floatingTextObject = CFX_SpawnSystem.GetNextObject(Instance.floatingTextPrefab);
        floatingTextObject.SetActive(true);
        UIFloatingText floatingText = floatingTextObject.GetComponent<UIFloatingText>();
        floatingText.Reset(worldPosition, color, floatHeight, duration, text);
	}

    public static UIHealthBar SpawnHealthBar()
    {
        // Passes true as the second argument to GetNextObject, unlike the other spawners. It does
        // not call SetActive itself and returns the UIHealthBar for the caller to set up.
        GameObject healthbarObject = CFX_SpawnSystem.GetNextObject(Instance.healthBarPrefab, true);
        return healthbarObject.GetComponent<UIHealthBar>();
    }

    public static void SpawnGroundHit(Vector3 position)
    {
        GameObject groundHitObject = CFX_SpawnSystem.GetNextObject(Instance.groundHitPrefab);
        groundHitObject.transform.position = position;
        groundHitObject.SetActive(true);
    }

    public static void Reset()
    {
        // Disable all spawnable objects
        foreach (var mineral in GameObject.FindGameObjectsWithTag("Coin"))
        {
            mineral.SetActive(false);
        }

        foreach (var zombie in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            zombie.SetActive(false);
        }

        foreach (var floatingText in GameObject.FindGameObjectsWithTag("FloatingText"))
        {
            floatingText.SetActive(false);
        }

        foreach (var healthBar in GameObject.FindGameObjectsWithTag("HealthBar"))
        {
            healthBar.SetActive(false);
        }

        foreach (var mineral in GameObject.FindGameObjectsWithTag("Mineral"))
        {
            mineral.SetActive(false);
        }

        foreach (var mineral in GameObject.FindGameObjectsWithTag("Crystal"))
        {
            mineral.SetActive(false);
        }

        // Reset variables
        Instance.activeZombies = 0;
        // activeZombies is zeroed to match the deactivated Enemy objects. Spawning is re-enabled
        // even if a caller had turned it off.
        Instance.spawnEnabled = true;

        // Set next spawn time only when endless mode
        if(GameManager.gameMode == GameMode.Endless)
        {
            Instance.nextSpawnTime = Time.time + Random.Range(Instance.spawnIntervalMin, Instance.spawnIntervalMax);
            Instance.knightController.Reset(GetRandomPlayerSpawnPoint());
            SpawnMinerals();
            SpawnCrystals();
        }
    }

    private static void SpawnMinerals()
    {
        Quest questForMinerals = GameManager.GetQuestForType(QuestType.CollectMinerals);
        if(questForMinerals == null)
        {
            // This is not active quest, return
            return;
        }

        // Shuffle spawn point list, so each game the spawn points and number of object to spawn 
        // based on spawn point will be unique
        ShuffleList(Instance.mineralSpawnPoints);
        // The stack is built from the shuffled list, and each Pop takes a different point, so no
        // two mineral groups share a spawn point.
        Stack<Transform> mineralSpawnPointStack = new Stack<Transform>(Instance.mineralSpawnPoints);

        // Spawn minerals on spawn points
        int spawnPointCount = questForMinerals.requiredObjectives / Instance.mineralsPerSpawnPoint;
        // Integer division drops any remainder: 10 required minerals with 4 per point give 2 spawn
        // points and 8 minerals. There must be at least that many mineral spawn points, because
        // Pop on an empty stack throws.
        for (int i = 0; i < spawnPointCount; i++)
        {
            Transform spawnPoint = mineralSpawnPointStack.Pop();
            for(int j = 0; j < Instance.mineralsPerSpawnPoint; j++)
            {
                GameObject mineralObject;
                // Even j takes mineral1Prefab and odd j takes mineral2Prefab, so 4 per point gives
                // two of each.
                if(j % 2 == 0)
                {
                    mineralObject = CFX_SpawnSystem.GetNextObject(Instance.mineral1Prefab);
                }
                else
                {
                    mineralObject = CFX_SpawnSystem.GetNextObject(Instance.mineral2Prefab);
                }
                Vector3 spawnPosition = RandomizePosition(spawnPoint.position, -2, 2, -2, 2);
                Mineral mineral = mineralObject.GetComponent<Mineral>();
                mineral.Reset(spawnPosition);
            }
        }
    }

    private static void SpawnCrystals()
    {
        Quest questForCrystals = GameManager.GetQuestForType(QuestType.DestroyCrystals);
        if (questForCrystals == null)
        {
            // This is not active quest, return
            return;
        }

        // Shuffle spawn point list, so each game the spawn points and number of object to spawn 
        // based on spawn point will be unique
        ShuffleList(Instance.crystalSpawnPoints);
        Stack<Transform> mineralSpawnPointStack = new Stack<Transform>(Instance.crystalSpawnPoints);

        // Places crystalCount crystals whatever the quest requires, one per shuffled point. There
        // must be at least crystalCount crystal spawn points for every Pop to succeed.
        for (int i = 0; i < Instance.crystalCount; i++)
        {
            Transform spawnPoint = mineralSpawnPointStack.Pop();
            GameObject crystalObject = CFX_SpawnSystem.GetNextObject(Instance.crystalPrefab);
            Crystal crystal = crystalObject.GetComponent<Crystal>();
            crystal.Reset(spawnPoint.position);
        }
    }

    private static Transform GetRandomPlayerSpawnPoint()
    {
        // Integer Random.Range excludes Count, so every index it returns is valid. At least one
        // player spawn point is required.
        return Instance.playerSpawnPoints[Random.Range(0, Instance.playerSpawnPoints.Count)];
    }

    // Random shuffle a list of objects
    private static void ShuffleList<T>(IList<T> list)
    {
        // Fisher–Yates shuffle: k walks down from Count minus 1 to 1, and list[k] is swapped with
        // a random index from 0 to k, which gives every ordering an equal chance. For 3 items, k
        // takes the values 2 then 1.
        int k = list.Count;
        while (k > 1)
        {
            k--;
            int i = Random.Range(0, k + 1);
            T item = list[i];
            list[i] = list[k];
            list[k] = item;
        }
    }

    // Randomize given position
    private static Vector3 RandomizePosition(Vector3 position, float minX, float maxX, float minZ, float maxZ)
    {
        // Float Random.Range includes both ends. Y is left unchanged, so spawned objects keep the
        // spawn point's height.
        float randomX = Random.Range(minX, maxX);
        float randomZ = Random.Range(minZ, maxZ);
        return position + new Vector3(randomX, 0, randomZ);
    }
}
