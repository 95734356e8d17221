/*
 * Makes the main camera follow the knight from a fixed offset scaled by zoom while the game is
 * Playing, and suspends the follow while a scripted camera animation runs. Awake stores the main
 * camera's starting pose, which Reset restores. PlayAnimation sets the animating flag, and
 * AnimationEvent clears it when an event id contains Completed or Stopped; AnimationEvent also
 * forwards every id to OnAnimationEvent subscribers. Transition is a coroutine that blends this
 * object's own transform toward a target.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class TopDownCamera : MonoBehaviour 
{
	//Fields
	public Vector3 offset = new Vector3(3.25762f, 6.500612f, -3.257621f);
    public float zoom = 1.0f;
    public float smooth = 3.0f;
    public bool animating = false;
    public KnightController knightController;
    public event AnimationEventHandler OnAnimationEvent;
    
    private Vector3 initialPosition;
    private Quaternion initialRotation;
    private Transform target;
    private Transform cameraTransform;
    private Animation anim;

    private string currentAnimName;

    //Game loop
    void Awake() 
    {
        // If no camera is tagged main when Awake runs, cameraTransform and the stored initial pose
        // stay unset.
        if (!cameraTransform && Camera.main)
        {
            cameraTransform = Camera.main.transform;
            initialPosition = cameraTransform.position;
            initialRotation = cameraTransform.rotation;
        }

        // knightController must already be assigned before Awake, since both the follow target and
        // the jump check in Update come from it.
        target = knightController.transform;
        anim = GetComponent<Animation>();
    }

    void Update()
    {
        //Update camera position
        if (GameManager.gameState == GameState.Playing && !this.animating)
        {
            // X and z track the target exactly, while y eases toward the target height by a Lerp
            // factor of deltaTime times smooth. For example, with camera y at 10, target y at 0,
            // offset y of 6.5, zoom 1, deltaTime 0.02 and smooth 3, the factor is 0.06 and y
            // becomes 9.79. While the knight is jumping, y is held where it is.
            this.cameraTransform.position = new Vector3(this.target.position.x + this.offset.x * this.zoom, this.knightController.IsJumping() ? this.cameraTransform.position.y : Mathf.Lerp(this.cameraTransform.position.y, this.target.position.y + this.offset.y * this.zoom, Time.deltaTime * this.smooth), this.target.position.z + this.offset.z * this.zoom);
        }
    }

    public void Reset()
    {
        this.zoom = 1.0f;
        this.smooth = 3.0f;
        this.cameraTransform.position = this.initialPosition;
        this.cameraTransform.rotation = this.initialRotation;
    }

    //Transition to a level
    public IEnumerator Transition(Transform transitionTarget, float transitionDuration, float delay)
    {
        yield return new WaitForSeconds(delay);

        float t = 0f;

        Vector3 startingPos = transform.position;
        Quaternion startingRot = transform.rotation;

        while(t < 1f)
        {
            // For example, with a duration of 2 and a timeScale of 1, t grows by 0.5 per second,
            // so the blend takes about 2 seconds. Because Lerp clamps t at 1, the last step lands
            // exactly on the target.
            t += Time.deltaTime * (Time.timeScale / transitionDuration);

            transform.position = Vector3.Lerp(startingPos, transitionTarget.position, t);
            transform.rotation = Quaternion.Lerp(startingRot, transitionTarget.rotation, t);

            yield return 0;
        }
    }

    public void PlayAnimation(string animationName)
    {
        // A null or empty name is ignored and leaves animating unchanged.
        if (!string.IsNullOrEmpty(animationName))
        {
            this.animating = true;
            this.anim.Play(animationName);
            this.currentAnimName = animationName;
        }
    }

    public void StopAnimation()
    {
        // Fires the current name plus "Stopped", for example "IntroStopped", before stopping. This
        // routes through AnimationEvent so the animating flag is cleared and subscribers are told.
        this.AnimationEvent(this.currentAnimName + "Stopped");

        this.anim.Stop();
        this.currentAnimName = string.Empty;
    }

    public void AnimationEvent(string eventId)
    {
        //Reset the flag on completion
        if (eventId.Contains("Completed") || eventId.Contains("Stopped"))
        {
            this.animating = false;
            this.knightController.ResetJoystick();
        }

        //Notify subscribers
        if (OnAnimationEvent != null)
        {
            OnAnimationEvent(eventId);
        }
    }
}
