/*
 * Base class for objects with hit points. ApplyDamage subtracts damage. While hit points stay
 * above zero it plays a hit sound and floats the damage number, and it spawns a health bar on the
 * first hit, which Update then keeps above the object. At zero or below it plays the destroy
 * sound, hides the bar and calls the subclass's OnDestroyed. Both Reset overloads clear the bar
 * and restore full hit points.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class DestroyableItem : MonoBehaviour {

    private readonly string cappedIdDestroy = "CrystalDestroy";
    private readonly string cappedIdHit = "CrystalHit";

    public bool attackable = true;
    public float destroyAnimationTime = 0.75f;
    public float maxHitPoints;
    public float currentHitPoints;
    public AudioClip audioClipDestroy;
    public AudioClip audioClipHit;

    protected GameObject selfObject;
    protected Transform selfTransform;
    protected UIHealthBar healthBar;
    protected bool showHealthBar;

    /// <summary>
    /// Resets in place: unlike Reset(Vector3), it neither moves nor reactivates the object.
    /// </summary>
    public void Reset()
    {
        showHealthBar = false;
        
        if (healthBar != null)
        {
            healthBar.Deactivate();
        }

        OnInstantiate();
        // OnInstantiate runs before hit points are restored, so subclass code there still sees the
        // old value.
        currentHitPoints = maxHitPoints;
    }

    public void Reset(Vector3 position)
    {
        showHealthBar = false;

        if (healthBar != null)
        {
            healthBar.Deactivate();
        }

        selfTransform.position = position;
        selfObject.SetActive(true);
        OnInstantiate();
        currentHitPoints = maxHitPoints;
    }

    private void Awake()
    {
        selfObject = gameObject;
        selfTransform = transform;
    }

    private void Update()
    {
        if (GameManager.gameState != GameState.Playing)
        {
            return;
        }

        if (showHealthBar)
        {
            // The bar shows the fraction left, drawn three units above the object. For example, 30
            // of 120 hit points gives 0.25.
            healthBar.UpdateValue(selfTransform.position + new Vector3(0, 3, 0), currentHitPoints / maxHitPoints);
        }
    }

    public void ApplyDamage(float damage)
    {   
        // Once hit points are at or below zero, further damage is ignored, so the destroy branch
        // runs only once per Reset.
        if (IsDestroyed() || !attackable)
        {
            return;
        }

        currentHitPoints -= damage;

        if (!IsDestroyed())
        {
            SoundManager.PlayCappedSFX(audioClipHit, cappedIdHit, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position); 
            // The damage is truncated for display, so 12.7 shows as 12.
            SpawnManager.SpawnFloatingText(selfTransform.position + new Vector3(0, 2, 0), Color.white, 1.0f, 0.5f, ((int)damage).ToString()); 

            if (!showHealthBar)
            {
                healthBar = SpawnManager.SpawnHealthBar();
                showHealthBar = true;
            }
        }
        else
        {
            SoundManager.PlayCappedSFX(audioClipDestroy, cappedIdDestroy, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);

            if (showHealthBar)
            {
                healthBar.Deactivate();
            }

            OnDestroyed();
        }
    }

    public bool IsDestroyed()
    {
        return currentHitPoints <= 0.0f;
    }

    protected abstract void OnInstantiate();
    protected abstract void OnDestroyed();
    protected abstract void OnDestroyAnimationCompleted(System.Object param);
}
