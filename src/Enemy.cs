/*
 * Drives one reusable enemy. Reset scales health, damage and attack interval by GameManager.level
 * and aims the enemy at a target that carries a KnightController. During play, each Update feeds
 * the Animator, repaths the NavMeshAgent every quarter second and attacks the knight on a timer
 * when within stopping distance. ApplyDamage, ApplyImpact and ApplySlow are the entry points for
 * damage and effects. A death awards quest progress, kill streak, experience and a chance of a
 * coin, then hides the object after 1.5 seconds.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
public class Enemy : MonoBehaviour
{    
	private readonly string cappedIdAttack = "EnemyAttack";
	private readonly string cappedIdHit = "EnemyHit";
	private readonly string cappedIdDie = "EnemyDie";
    private readonly string cappedIdSpawn = "EnemySpawn";


    /// <summary>
    /// hit, die and attack are copied into Animator parameters each Update. hit is cleared right
    /// after being sent, so it lasts one update.
    /// </summary>
    public bool hit;
    public bool die;
    public bool attack;
    public bool knockback;
    /// <summary>
    /// Recomputed each Update from whether the Animator is in the Spawn state.
    /// </summary>
    public bool spawning = true;
    public float currentHealth = 100.0f;
    public float maxHealth = 100.0f;
    public float speed = 1.0f;            
    public float attackDamage = 1.0f;
    public float attackSpeed = 1.0f;
    public float attackInterval = 2.0f;
    public float lootDropChance = 0.5f;
    public float animSpeed = 1.0f;

    public bool useIdle1 = true;
    public bool useMotion1 = true;
    public bool useAttack1 = true;

    public AudioClip audioClipAttack;
    public AudioClip audioClipHit;
    public AudioClip audioClipDie;
    public AudioClip audioClipSpawn;

    private Transform selfTransform;
    private NavMeshAgent agent;
    private NavMeshPath cachedPath;
    private Transform target;
    private KnightController knight;
    private Collider capsuleCollider;
    /// <summary>
    /// Agent speed captured in Awake and used to restore speed after slows and on Reset.
    /// </summary>
    private float movementSpeed;
    /// <summary>
    /// Time.time from which the next path update is allowed.
    /// </summary>
    private float nextRepathTime = 0.0f;
    private UIHealthBar healthBar;
    private bool showHealthBar;
    private Animator anim;
    private AnimatorStateInfo currentMotionState;
    /// <summary>
    /// Seconds spent in range since the last attack. An attack fires once this passes
    /// attackInterval.
    /// </summary>
    private float timeBetweenAttacks;

    private float repathInterval = 0.25f;

    #region Animation Keys
    // get current state
    private static int spawnState = Animator.StringToHash("MotionLayer.Spawn");
    /// <summary>
    /// These hashes are compared with the layer 0 state's nameHash to pick the Animator speed and
    /// to detect spawning.
    /// </summary>
    private static int motion1State = Animator.StringToHash("MotionLayer.Motion1");
    private static int motion2State = Animator.StringToHash("MotionLayer.Motion2");
    private static int attack1State = Animator.StringToHash("MotionLayer.Attack1");
    private static int attack2State = Animator.StringToHash("MotionLayer.Attack2");
    #endregion

    private void Awake()
    {
        selfTransform = gameObject.transform;
        agent = selfTransform.GetComponent<NavMeshAgent>();
        capsuleCollider = collider;
        anim = GetComponent<Animator>();

        // The Use flags are read only here, so later changes to those fields do not reach the
        // Animator.
        anim.SetBool("UseIdle1", useIdle1);
        anim.SetBool("UseMotion1", useMotion1);
        anim.SetBool("UseAttack1", useAttack1);

        timeBetweenAttacks = 0.0f;
        movementSpeed = agent.speed;
        cachedPath = new NavMeshPath();
    }

    private void Update()
    {
        if (GameManager.gameState != GameState.Playing)
        {
            return;
        }

        // While the camera animates, only the health bar is refreshed. Movement, attacks and
        // Animator parameters stay frozen.
        if (knight.IsCameraAnimating())
        {
            if (showHealthBar)
            {
                healthBar.UpdateValue(selfTransform.position + new Vector3(0, 2, 0), currentHealth / maxHealth);
            }
            return;
        }

        currentMotionState = anim.GetCurrentAnimatorStateInfo(0);

        // Speed is normalised: an agent moving at half its set speed sends 0.5.
        anim.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
        anim.SetBool("Hit", hit);
        anim.SetBool("Die", die);
        anim.SetBool("Attack", attack);

        // A dying enemy stops here, so it neither moves nor attacks while it waits to be
        // deactivated.
        if (die)
        {
            return;
        }
        else if (hit)
        {
            hit = false;
        }

        // The Spawn animation state decides whether the enemy is spawning. The agent stays off
        // until it finishes, and while a knockback tween moves the enemy.
        spawning = (currentMotionState.nameHash == spawnState);
        agent.enabled = !spawning && !knockback;

        // if not knocked back and not spawning, tell the agent to move
        if (!knockback && !spawning)
        {
            var currentTime = Time.time;
            if (currentTime >= nextRepathTime)
            {
                // The path computed at the previous repath (or in Reset) is applied first, and
                // SetDestination is used only if the agent rejects it. A new path to the target's
                // current position is then calculated for the next repath. The agent therefore
                // normally follows a path about a quarter second old.
                if (!agent.SetPath(cachedPath))
                {
                    agent.SetDestination(target.position);
                }
                agent.CalculatePath(target.position, cachedPath);

                nextRepathTime = currentTime + repathInterval;
                
            }
            
            
        }

        // check if we are in range to attack
        float sqrDistance = (target.position - selfTransform.position).magnitude;
        // The straight distance to the target is compared with the agent's stopping distance.
        bool inRange = sqrDistance <= agent.stoppingDistance;

        // While in range, frame time accumulates. Once it passes attackInterval, the next frame
        // plays the attack, sets the attack flag and resets the timer. With a 2 s interval,
        // attacks land roughly every two seconds. Leaving range resets the timer, so every
        // approach waits a full interval.
        if (inRange && timeBetweenAttacks <= attackInterval)
        {
            timeBetweenAttacks += Time.deltaTime;
            attack = false;

            // make sure we' still facing our target
            Vector3 lookRotation = target.position - selfTransform.position;
            // Keeps the enemy facing the knight during the wait between attacks.
            Quaternion rotation = Quaternion.LookRotation(lookRotation);
            transform.rotation = rotation;

        } else if (inRange && timeBetweenAttacks > attackInterval)
        {
			SoundManager.PlayCappedSFX(audioClipAttack, cappedIdAttack, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position); 
            timeBetweenAttacks = 0.0f;
            attack = true;
            // only damage knight if he's still alive
            if (knight.IsAlive())
            {
                // The attack sound and animation still play against a dead knight; only the damage
                // is skipped.
                knight.ApplyDamage(attackDamage, this);
            }
        } else if (!inRange)
        {
            timeBetweenAttacks = 0.0f;
            attack = false;
        }

        // The Animator speed follows the current state: attackSpeed in attack states, speed in
        // motion states, animSpeed otherwise.
        if (currentMotionState.nameHash == attack1State || currentMotionState.nameHash == attack2State)
        {
            anim.speed = attackSpeed;
        }
        else if (currentMotionState.nameHash == motion1State || currentMotionState.nameHash == motion2State)
        {
            anim.speed = speed;
        }
        else
        {
            anim.speed = animSpeed;
        }
        

        // update health bar value
        if (showHealthBar)
        {
            healthBar.UpdateValue(selfTransform.position + new Vector3(0, 2, 0), currentHealth / maxHealth);
        }
    }

    public bool IsAlive()
    {
        return currentHealth > 0.0f;
    }

    public void Reset(Vector3 position, Transform target)
    {
        hit = false;
        die = false;
        attack = false;
        showHealthBar = false;
        spawning = true;

        // set stats baed on level
        maxHealth = GameConfig.ZombieHealthBase + (GameManager.level * GameConfig.ZombieHealthIncrement);
        currentHealth = maxHealth;
        attackDamage = GameConfig.ZombieAttackDamageBase + (GameManager.level * GameConfig.ZombieAttackDamageIncrement);
        attackSpeed = 1.0f;
        // The interval is drawn between the min and max bases, both lowered by level times the
        // decrement, so enemies on higher levels attack more often.
        attackInterval = Random.Range(GameConfig.ZombieMinAttackIntervalBase - (GameManager.level * GameConfig.ZombieAttackIntervalDecrement),
            GameConfig.ZombieMaxAttackIntervalBase - (GameManager.level * GameConfig.ZombieAttackIntervalDecrement));
        timeBetweenAttacks = 0.0f;
        // Holds back the first repath for one interval. The path cached at the end of Reset is
        // then applied when it comes.
        nextRepathTime = Time.time + repathInterval;

        this.target = target;
        // target must carry a KnightController, because Update queries it every frame.
        knight = target.GetComponent<KnightController>();
        agent.speed = movementSpeed;
        selfTransform.position = position;
        capsuleCollider.enabled = true;

        gameObject.SetActive(true);
        anim.SetTrigger("Reset");

        // The old bar is released and showHealthBar is already false, so the next hit spawns a
        // fresh bar.
        if (healthBar != null)
        {
            healthBar.Deactivate();
        }

		// cache a path so first update() doesn't do a sync path calculation
		// this should greatly reduce frame spikes with a lot of zombies
		agent.CalculatePath(target.position, cachedPath);

		SoundManager.PlayCappedSFX(audioClipSpawn, cappedIdSpawn, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position); 
        
    }

    /// <summary>
    /// A crit multiplies damage by critDamage when a roll in [0,1] is at or below critChance. With
    /// critChance 0.2 and critDamage 2, 10 damage becomes 20 about one time in five and shows in
    /// yellow. A critChance of 0 skips the roll.
    /// </summary>
    public void ApplyDamage(float damage, float critDamage, float critChance)
    {
        bool crit = false;
        if (critChance > 0)
        {
            float critical = Random.Range(0.0f, 1.0f);

            if (critical <= critChance)
            {
                crit = true;
                damage *= critDamage;
            }
        }
        currentHealth -= damage;

        bool alive = IsAlive();

        // Hits on a dead enemy still lower currentHealth, but the die flag keeps the death rewards
        // from running twice.
        if (alive)
        {
            hit = true;

            SoundManager.PlayCappedSFX(audioClipHit, cappedIdHit, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position); 
            SpawnManager.SpawnFloatingText(selfTransform.position + new Vector3(0, 2, 0), crit ? Color.yellow : Color.white, 1.0f, 0.5f, ((int)damage).ToString()); 

            if (!showHealthBar)
            {
                healthBar = SpawnManager.SpawnHealthBar();
                showHealthBar = true;
            }
        }
        else if (!alive && !die)
        {
            die = true;
            SoundManager.PlayCappedSFX(audioClipDie, cappedIdDie, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position );
            // Turning the collider off stops further contact while the enemy waits to be hidden.
            capsuleCollider.enabled = false;

            StartCoroutine(DelayedDeactivate());

            if (showHealthBar)
            {
                healthBar.Deactivate();
            }            

            // update kill zombies quests
            Quest quest = GameManager.GetQuestForType(QuestType.KillZombies);
            if (quest != null && !quest.IsCompleted())
            {
                quest.AddObjective(1);
            }

            // consecutive kills, increment kill streak
            var currentTime = Time.time;

            // The kill counts toward the streak if it comes within allowedTimeBetweenKills of the
            // last counted kill, or if lastKillTime is negative. A later kill neither counts nor
            // moves lastKillTime.
            if (currentTime <= (GameManager.lastKillTime + GameManager.allowedTimeBetweenKills) || GameManager.lastKillTime < 0.0f)
            {
                GameManager.lastKillTime = currentTime;
                GameManager.currentKillStreak++;
                GameManager.enemyKilled = true;
            }

            GameManager.AddExperience(GameConfig.EnemyExperienceReward);
            SpawnManager.SpawnDeathEffect(selfTransform.position);
            SpawnManager.SpawnFloatingText(selfTransform.position + new Vector3(0, 2, 0), new Color(66 / 255f, 199 / 255f, 1.0f), 1.5f, 1.0f, GameConfig.EnemyExperienceReward.ToString() + "xp");
              
            // A coin drops when the roll is at or below lootDropChance, so 0.5 drops one about
            // half the time.
            float lootDrop = Random.Range(0.0f, 1.0f);
            if (lootDrop <= lootDropChance)
            {
                SpawnManager.SpawnCoin(selfTransform.position + new Vector3(0, 0.5f, 0));
            }
        }
    }

    /// <summary>
    /// Damage falls off with distance as damageModifier × radius / distance, applied with no crit.
    /// For example, modifier 10, radius 5 and distance 2 give 25. A survivor is pushed away from
    /// the impact by half its horizontal offset over 0.5 s, with agent and collider off.
    /// </summary>
    public void ApplyImpact(Vector3 impactPosition, float radius, float damageModifier)
    {        
        Vector3 direction = (impactPosition - selfTransform.position);
        float distance = direction.magnitude;
        direction.y = 0.0f;

        float impactDamage = damageModifier * radius / distance;
        ApplyDamage(impactDamage, 1.0f, 0.0f);

        if (IsAlive())
        {
            // if still alive, knock back character
            knockback = true;
            agent.enabled = false;
            collider.enabled = false;

            // use TWEEN to position enemy
            iTween.MoveTo(gameObject, iTween.Hash("position", selfTransform.position - 0.5f * direction,
                "time", 0.5f,
                "oncomplete", "OnImpactFinished",
                "oncompleteparams", "impactFinished",
                "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.easeOutExpo
            ));
        }


    }        

    /// <summary>
    /// Restores the collider and agent only for a living enemy. A dead one keeps them off, and
    /// DelayedDeactivate clears knockback.
    /// </summary>
    private void OnImpactFinished(System.Object param)
    {
        if (IsAlive())
        {
            collider.enabled = true;
            agent.enabled = true;
            knockback = false;
        }  

    }


    public void ApplySlow(float amount, float duration)
    {
        // amount multiplies the base movement speed, so 0.5 halves it. Full speed returns after
        // duration seconds.
        agent.speed = movementSpeed * amount;
        anim.speed = amount;
        StartCoroutine(DisableSlow(duration));
    }

    private IEnumerator DisableSlow(float duration)
    {
        yield return new WaitForSeconds(duration);

        agent.speed = movementSpeed;
        anim.speed = speed;
    }

    private IEnumerator DelayedDeactivate()
    {
        // Waits 1.5 s after death, during which the Die animation can play, before hiding the
        // object.
        yield return new WaitForSeconds(1.5f);

        // Knockback is cleared so a reused enemy does not start out knocked back.
        if (knockback)
        {
            agent.enabled = true;
            knockback = false;
        }

        gameObject.SetActive(false);
    }
}
