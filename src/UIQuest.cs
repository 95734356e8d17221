/*
 * Slides the three current quest descriptions in one after another, holds them, then slides them
 * back out and hides them. Start resets the panels and runs Animate once. Restart only resets and
 * sets showRequested, so that run begins on the next OnEnable. Disabling stops the coroutine and
 * all tweens and resets, so re-enabling starts from hidden panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIQuest : MonoBehaviour
{
    public AudioClip audioClipQuest;
    public GameObject questPrimaryObject;
    public GameObject questSecondary1Object;
    public GameObject questSecondary2Object;
    public tk2dTextMesh questTextPrimary;
    public tk2dTextMesh questTextSecondary1;
    public tk2dTextMesh questTextSecondary2;
    
    /// <summary>
    /// Slide-in target x is the left edge of the visible area plus this margin.
    /// </summary>
    public float floatInMargin = 0.1f;
    /// <summary>
    /// Off-screen x used at the start and end of each slide.
    /// </summary>
    public float floatOutPosition = -3f;
    public float floatDuration = 1f;
    public float floatDelayBetweenQuests = 0.25f;
    public float initialDelay = 1.5f;
    public float questDelay = 4f;
    
    private readonly string cappedIdQuest = "Quest";
    private readonly string playerTag = "Player";
    
    private Transform playerTransform;
    
    /// <summary>
    /// Captured in Awake so each slide keeps the panel's original y and z.
    /// </summary>
    private Vector3 questPrimaryPosition;
    private Vector3 questSecondary1Position;
    private Vector3 questSecondary2Position;
    
    private bool showRequested;
    /// <summary>
    /// Set at the end of Start so OnDisable does nothing before the first run has been set up.
    /// </summary>
    private bool initialized;
    private float floatInPosition;

    private void Awake()
    {
        playerTransform = GameObject.FindGameObjectWithTag(playerTag).transform;
        
        questPrimaryPosition = questPrimaryObject.transform.position;
        questSecondary1Position = questSecondary1Object.transform.position;
        questSecondary2Position = questSecondary2Object.transform.position;
    }
    
    private void Start()
    {
        Reset();
        initialized = true;
        StartCoroutine("Animate");
    }
    
    private void OnEnable()
    {
        // On first activation OnEnable runs before Start while showRequested is still false, so
        // Animate is not started twice.
        if (showRequested)
        {
            Reset();
            StartCoroutine("Animate");
        }
    }

    private void OnDisable()
    {
        if (initialized)
        {
            // Stopping by name works because Animate is started by name in both places.
            StopCoroutine("Animate");
            iTween.Stop(gameObject);
            iTween.Stop(questPrimaryObject);
            iTween.Stop(questSecondary1Object);
            iTween.Stop(questSecondary2Object);
            Reset();
        }
    }
    
    public void Restart()
    {
        showRequested = true;
        Reset();
    }
    
    private void Reset()
    {
        // Recomputed on each reset so it follows the current screen extents.
        floatInPosition = tk2dCamera.Instance.ScreenExtents.xMin + floatInMargin;
        
        questPrimaryObject.SetActive(false);
        // Only x changes; y and z keep their layout values.
        questPrimaryObject.transform.localPosition = new Vector3(floatOutPosition, questPrimaryObject.transform.localPosition.y, questPrimaryObject.transform.localPosition.z);
        questTextPrimary.text = GameManager.primaryQuest.GetDescription();

        questSecondary1Object.SetActive(false);
        questSecondary1Object.transform.localPosition = new Vector3(floatOutPosition, questSecondary1Object.transform.localPosition.y, questSecondary1Object.transform.localPosition.z);
        questTextSecondary1.text = GameManager.secondaryQuest1.GetDescription();

        questSecondary2Object.SetActive(false);
        questSecondary2Object.transform.localPosition = new Vector3(floatOutPosition, questSecondary2Object.transform.localPosition.y, questSecondary2Object.transform.localPosition.z);
        questTextSecondary2.text = GameManager.secondaryQuest2.GetDescription();
    }
    
    /// <summary>
    /// With default values the timeline runs as follows. Primary slides in at 1.75 s with the quest
    /// sound, secondary 1 at 2.0 s, secondary 2 at 2.25 s. After a 4 s hold, secondary 2 slides out
    /// at 6.5 s, secondary 1 at 6.75 s, primary at 7.0 s, and the final Reset comes at 8.0 s.
    /// </summary>
    private IEnumerator Animate()
    {
        // Cleared first so a later OnEnable restarts only after another Restart call.
        showRequested = false;
        //delay the position showing for allow the transitions to finish
        yield return new WaitForSeconds(initialDelay);
        
        //delay floating in primary
        yield return new WaitForSeconds(floatDelayBetweenQuests);
        // The capped sound is keyed by cappedIdQuest and played at the player's position.
        SoundManager.PlayCappedSFX(audioClipQuest, cappedIdQuest, SoundManager.Instance.volumeSFX, 1f, playerTransform.position);
        questPrimaryObject.SetActive(true);
        iTween.MoveTo(questPrimaryObject, iTween.Hash("position", new Vector3(floatInPosition, questPrimaryPosition.y, questPrimaryPosition.z), "time", floatDuration, "easetype", iTween.EaseType.easeInExpo));
        
        //delay floatint in secondary 1
        yield return new WaitForSeconds(floatDelayBetweenQuests);
        questSecondary1Object.SetActive(true);
        iTween.MoveTo(questSecondary1Object, iTween.Hash("position", new Vector3(floatInPosition, questSecondary1Position.y, questSecondary1Position.z), "time", floatDuration, "easetype", iTween.EaseType.easeInExpo));

        //delay floating in secondary 2
        yield return new WaitForSeconds(floatDelayBetweenQuests);
        questSecondary2Object.SetActive(true);
        iTween.MoveTo(questSecondary2Object, iTween.Hash("position", new Vector3(floatInPosition, questSecondary2Position.y, questSecondary2Position.z), "time", floatDuration, "easetype", iTween.EaseType.easeInExpo));
        
        //delay floating out all
        yield return new WaitForSeconds(questDelay);
        
        //delay floating out quest 2
        yield return new WaitForSeconds(floatDelayBetweenQuests);
        iTween.MoveTo(questSecondary2Object, iTween.Hash("position", new Vector3(floatOutPosition, questSecondary2Position.y, questSecondary2Position.z), "time", floatDuration, "easetype", iTween.EaseType.easeOutExpo));
        
        //delay floating out quest 1
        yield return new WaitForSeconds(floatDelayBetweenQuests);
        iTween.MoveTo(questSecondary1Object, iTween.Hash("position", new Vector3(floatOutPosition, questSecondary1Position.y, questSecondary1Position.z), "time", floatDuration, "easetype", iTween.EaseType.easeOutExpo));
        
        //delay floating out quest primary
        yield return new WaitForSeconds(floatDelayBetweenQuests);
        iTween.MoveTo(questPrimaryObject, iTween.Hash("position", new Vector3(floatOutPosition, questPrimaryPosition.y, questPrimaryPosition.z), "time", floatDuration, "easetype", iTween.EaseType.easeOutExpo));
        
        //hide all after floating out is done
        yield return new WaitForSeconds(floatDuration);
        // Hides the panels and reloads the quest text, ready for the next run.
        Reset();
    }
}
