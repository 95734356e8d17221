/*
 * Base class for pickups the player walks into. Reset moves the item, reactivates it and runs the
 * subclass's OnInstantiate. The first trigger contact from a Player-tagged collider plays the
 * collect sound and calls OnCollect. The collected flag blocks any later contact until the next
 * Reset.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public abstract class CollectibleItem : MonoBehaviour {

	
	/// <summary>
	/// Id under which collect sounds are capped, shared by every collectible.
	/// </summary>
	private readonly string cappedIdCollect = "Collect";

    private readonly string playerTag = "Player";

    public AudioClip soundCollect;

    public float collectAnimationTime = 0.75f;

    protected GameObject selfObject;
    protected Transform selfTransform;
    protected bool collected;

    protected abstract void OnInstantiate();
    protected abstract void OnCollect();
    protected abstract void OnCollectAnimationCompleted(System.Object param);

    private void Awake()
    {
        selfObject = gameObject;
        selfTransform = transform;

        collected = false;
    }

	public void Reset(Vector3 position)
    {
        selfTransform.position = position;

        collected = false;
        selfObject.SetActive(true);

        OnInstantiate();
    }

    private void OnTriggerEnter(Collider collider)
    {
        // if this is the player
        if (collider.tag == playerTag && !collected)
        {
			SoundManager.PlayCappedSFX(soundCollect, cappedIdCollect, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position); 
            collected = true;
            OnCollect();
        }
    }
}
