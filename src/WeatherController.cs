/*
 * Fires lightning at random intervals by rotating this light, triggering the Animator and playing
 * a capped sound at the player's position. Start schedules the first strike, and Update
 * reschedules after each one.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Light))]
public class WeatherController : MonoBehaviour {
	// private constants
	private readonly string cappedIdLightning = "Lightning";
	private readonly string playerTag = "Player";
	
	private float nextLightningTime;
	
	// game settings
	public float lightningIntervalMin = 5f;
	public float lightningIntervalMax = 15f;
	
	public AudioClip audioClipLightning;
	
	// transform
	Transform selfTransform;
	Transform cameraTransform;
	
	private Animator anim;
		
	void Awake() {
		selfTransform = transform;
		cameraTransform = GameObject.FindGameObjectWithTag(playerTag).transform;
		
		anim = GetComponent<Animator>();
	}
	
	void Start() {
		nextLightningTime = Time.time + GetNextLightningTime();
	}

	void Update () {
		if (GameManager.gameState == GameState.Paused || GameManager.gameState == GameState.GameOver) {
			return;	
		}
		
		float currentTime = Time.time;
		
		// The random pitch is 30 to 59 degrees and the yaw 0 to 359, since integer Range excludes
		// its upper bound; the sound plays at double the SFX volume.
		if (currentTime >= nextLightningTime) {
			selfTransform.rotation = Quaternion.identity;
			selfTransform.rotation = Quaternion.Euler(UnityEngine.Random.Range(30, 60), UnityEngine.Random.Range(0, 360), 0f);
			
			anim.SetTrigger(cappedIdLightning);
			SoundManager.PlayCappedSFX(audioClipLightning, cappedIdLightning, 2f * SoundManager.Instance.volumeSFX, 1f, cameraTransform.position);
			
			nextLightningTime = currentTime + GetNextLightningTime();
		}
	}

	/// <summary>
	/// Float Range includes both ends, so by default the gaps fall between 5 and 15 seconds.
	/// </summary>
	float GetNextLightningTime() {
		return UnityEngine.Random.Range(lightningIntervalMin, lightningIntervalMax);
	}
}
