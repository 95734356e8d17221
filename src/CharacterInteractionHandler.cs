/*
 * Lets the player turn a character model by keyboard, mouse drag or touch drag, and plays attack,
 * defend, leap and whirlwind animations with sounds when asked. Update reads input each frame and
 * passes it to RotateCharacter, which turns the transform in its own local space. The Play methods
 * share the animating flag. Defend and whirlwind set it and start DelayedAnimationStop, which
 * clears the flag and the Animator bool after the given delay. While the flag is set, every Play
 * method returns at once.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CharacterInteractionHandler : MonoBehaviour 
{
	/// <summary>
	/// Scales mouse axis deltas in RotateCharacter. touchSensitivity scales touch pixel deltas and
	/// also keyboard input, because the keyboard path passes true.
	/// </summary>
	public float mouseSensitivity = 10f;
	public float touchSensitivity = 1f;
	public bool horizontalOnly = true;

	public AudioClip audioClipAttack = null;
	public AudioClip audioClipDefend = null;
	public AudioClip audioClipLeap = null;
    public AudioClip audioClipWhirlwind = null;

	private Transform selfTransform = null;
	private Camera worldCam = null;

	// Animation related variables
	private Animator anim = null;
	private bool animating = false;
	private readonly string cappedIdAttack = "CharacterAttack";
	private readonly string cappedIdDefend = "CharacterDefend";
	private readonly string cappedIdLeap = "CharacterLeap";
    private readonly string cappedIdWhirlwind = "CharacterWhirlwind";

    private int victoryState = Animator.StringToHash("Victory");

	private void Awake()
	{
		selfTransform = transform;
        worldCam = Camera.main;
		anim = GetComponent<Animator>();
	}

	private void Update()
	{
		// Input handling Ray
		RaycastHit hit;

		// Input handling Keyboard
		float inputX = -Input.GetAxis("Horizontal");
		// Both axes are negated, so their signs are flipped before rotating. Rotation happens only
		// when horizontal input is non-zero, so vertical input alone does nothing.
		float inputY = -Input.GetAxis("Vertical");

		// Check whether there is horizontal keyboard input
		if (inputX < 0 || inputX > 0)
		{
			RotateCharacter(new Vector2(inputX, inputY), true);
		}

		// Input handling Mouse
		if (Input.GetMouseButton(0) && Physics.Raycast(worldCam.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.name == name)
		{
			// Reached only while the left button is held and the cursor ray hits an object named
			// like this one. The check compares names, so another object with the same name also
			// qualifies.
			inputX = -Input.GetAxis("Mouse X");
			inputY = -Input.GetAxis("Mouse Y");

			if (inputX < 0 || inputX > 0)
			{
				RotateCharacter(new Vector2(inputX, inputY), false);
			}
		}

		// Transform movement on touches
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Moved && Physics.Raycast(worldCam.ScreenPointToRay(touch.position), out hit) && hit.transform.name == name)
			{
				// The touch delta is in pixels and is negated like the other inputs. Only the
				// first touch rotates, and only in its Moved phase.
				RotateCharacter(-touch.deltaPosition, true);
			}
		}
    }

	public void PlayAttackAnimation()
	{
		if (animating)
		{
			return;
		}

		// Integer Random.Range excludes the upper bound, so this yields 0, 1 or 2, and each attack
		// trigger has an equal chance.
		int animationChooser = Random.Range(0, 3);
		if(animationChooser == 0)
		{
			anim.SetTrigger("AttackSingle");
		}
		else if(animationChooser == 1)
		{
			anim.SetTrigger("AttackCleave");
		}
		else
		{
			anim.SetTrigger("AttackSwipe");
		}
		SoundManager.PlayCappedSFX(audioClipAttack, cappedIdAttack, SoundManager.Instance.volumeSFX, 1f, selfTransform.position);
	}

	public void PlayDefendAnimation(float delay)
	{
        // Prevent spamming
        if (animating)
		{
			return;
		}

        StopCoroutine("DelayedAnimationStop");
        anim.SetBool("Defend", true);
		animating = true;

        SoundManager.PlayCappedSFX(audioClipDefend, cappedIdDefend, SoundManager.Instance.volumeSFX, 1f, selfTransform.position);
        StartCoroutine(DelayedAnimationStop(delay, "Defend"));
	}

	public void PlayLeapAnimation()
	{
        // Prevent spamming
        if (animating)
		{
			return;
		}

		anim.SetTrigger("Leap");
		SoundManager.PlayCappedSFX(audioClipLeap, cappedIdLeap, SoundManager.Instance.volumeSFX, 1f, selfTransform.position);
	}

    public void PlayWhirlwindAnimation(float delay)
    {
        // Prevent spamming
        if (animating)
        {
            return;
        }

        StopCoroutine("DelayedAnimationStop");
        anim.SetBool("Whirlwind", true);
        animating = true;

        SoundManager.PlayCappedSFX(audioClipWhirlwind, cappedIdWhirlwind, SoundManager.Instance.volumeSFX, 1f, selfTransform.position);
        StartCoroutine(DelayedAnimationStop(delay, "Whirlwind"));
    }
	#region Screen control and interaction
	private void RotateCharacter(Vector2 rot, bool touch)
	{
        // Post-multiplying applies the turn in local space. For example, a mouse X axis of 0.5
        // becomes -0.5, and with sensitivity 10 it adds a -5 degree turn about the character's own
        // up axis.
        selfTransform.rotation *= Quaternion.AngleAxis(rot.x * (touch ? touchSensitivity : mouseSensitivity), Vector3.up);
        if (!horizontalOnly)
		{
            selfTransform.rotation *= Quaternion.AngleAxis(rot.y * (touch ? touchSensitivity : mouseSensitivity), Vector3.right);
        }
	}
    #endregion

    #region Animation and Defend methods
    private System.Collections.IEnumerator DelayedAnimationStop(float delay, string animationName)
    {
        yield return new WaitForSeconds(delay);
        anim.SetBool(animationName, false);
        animating = false;
    }

    private void AnimateCharacter()
	{
		if(anim.GetCurrentAnimatorStateInfo(0).nameHash != victoryState)
		{
			anim.SetTrigger("Victory");
		}
	}
	#endregion
}
