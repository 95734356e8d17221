/*
 * Damages every enemy near a trap's center on request and tracks an activated flag mirrored into
 * the Animator's Active bool. TrapActivator drives it: Activate raises the trap,
 * DamageNearbyEnemies runs once per strike, and Reset lowers it again.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Trap : MonoBehaviour {
	// private
	private readonly string cappedIdTrap = "Trap";
	
	// public
	public bool activated;
	
	// game settings
	public float damage = 50f;
	public float range = 0.75f;
	
	// audio
	public AudioClip soundTrap;
	
	// support
	public Transform center;
	
	// transform
	Transform selfTransform;
	
	Animator anim;

	void Awake() {
		// Damage grows linearly with GameManager.level; Reset repeats this so that a reused trap
		// picks up the current level.
		damage = GameConfig.TrapDamageBase + GameManager.level * GameConfig.TrapDamageIncrement;
		
		selfTransform = transform;
		anim = GetComponent<Animator>();
	}
	
	public void Reset() {
		damage = GameConfig.TrapDamageBase + GameManager.level * GameConfig.TrapDamageIncrement;
		
		activated = false;
		anim.SetBool("Active", activated);
	}

	public void Activate() {
		activated = true;
		anim.SetBool("Active", activated);
	}
	
	public void DamageNearbyEnemies() {
		SoundManager.PlayCappedSFX(soundTrap, cappedIdTrap, SoundManager.Instance.volumeSFX, 1f, selfTransform.position);	
		
		Collider[] colliders = Physics.OverlapSphere(center.position, range, 1 << LayerMask.NameToLayer("Enemies"));
		foreach (Collider collider in colliders) {
			Enemy enemy = collider.GetComponent<Enemy>();
			enemy.ApplyDamage(damage, 1f, 0f);
		}
	}
}
