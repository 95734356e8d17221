/*
 * Plays one clip on every object carrying a chosen tag, at the sound effects volume. Awake gathers
 * the tagged objects once, so the tag must be set before then, and Start plays the clip on each.
 */
using UnityEngine;

public class BackgroundSoundController : MonoBehaviour
{
    public AudioClip audioClip;
    public string audioSourceTag;

    private GameObject[] audioSourceObjects;

    private void Awake()
    {
        audioSourceObjects = GameObject.FindGameObjectsWithTag(audioSourceTag);
    }

	// Use this for initialization
	private void Start () 
    {
        foreach (var audioSourceObject in audioSourceObjects)
        {
            SoundManager.PlaySFX(audioSourceObject, audioClip, true, SoundManager.Instance.volumeSFX);        
        }
	}
}
