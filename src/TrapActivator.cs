/*
 * Fires a set of traps when the player enters this trigger, then locks itself for a cooldown.
 * OnTriggerEnter starts the cooldown and the ActivateTraps coroutine. Update counts the cooldown
 * down except while the game is paused or over, and Reset clears the cooldown and resets each
 * trap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BoxCollider))]
public class TrapActivator : MonoBehaviour {
	// private constants
	private readonly string cappedIdTrapActivator = "TrapActivator";
	private readonly string playerTag = "Player";
	private readonly float upTime = 0.2f;
	private readonly float downTime = 2.1f;
	
	// game settings
	public int maxUsesPerActivation = 3;
	
	public float cooldownDuration = 15f;
	
	// private
	private float cooldownTime;
	
	// audio
	public AudioClip audioClipTrapActivator;
	
	// children
	public Trap[] traps;
	
	// transform
	Transform selfTransform;
	
	// components
	Animator anim;
	
	void Awake() {
		selfTransform = transform;
		
		anim = GetComponent<Animator>();
		
		cooldownTime = 0f;
	}
	
	void Update() {
		if (GameManager.gameState == GameState.Paused || GameManager.gameState == GameState.GameOver) {
			return;	
		}
		
		if (!IsReady()) {
			cooldownTime -= Time.deltaTime;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == playerTag && IsReady()) {
			// The cooldown is set before the coroutine starts, so further trigger entries during
			// the sequence are ignored.
			cooldownTime = cooldownDuration;
			StartCoroutine(ActivateTraps(1f));
		}
	}
	
	public bool IsReady() {
		return cooldownTime <= 0f;
	}
	
	public void Reset() {
		cooldownTime = 0f;
		
		foreach (Trap trap in traps) {
			trap.Reset();	
		}
	}

	/// <summary>
	/// Timeline with the defaults: after the 1-second delay, each of the 3 uses waits 0.2 s,
	/// strikes, then waits 2.1 s. The traps are therefore reset about 7.9 s after entry, within the
	/// 15 s cooldown.
	/// </summary>
	IEnumerator ActivateTraps(float delay) {
		SoundManager.PlayCappedSFX(audioClipTrapActivator, cappedIdTrapActivator, SoundManager.Instance.volumeSFX, 1f, selfTransform.position);
		anim.SetTrigger("Activate");

		yield return new WaitForSeconds(delay);
				
		foreach (Trap trap in traps) {
			trap.Activate();
		}
		
		for (int i = 0; i < maxUsesPerActivation; i++) {
			yield return new WaitForSeconds(upTime);
			foreach (Trap trap in traps) {
				trap.DamageNearbyEnemies();
			}
			
			yield return new WaitForSeconds(downTime);
		}
		
		foreach (Trap trap in traps) {
			trap.Reset();
		}
	}
}
