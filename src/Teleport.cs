/*
 * Acts as a trigger volume that, when a collider tagged Player enters, moves that object to the
 * destination's position, keeping its rotation. It then plays the teleport clip at the destination
 * through SoundManager's capped playback under the id "Teleport".
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Teleport : MonoBehaviour
{
    //Fields
    public Transform destination;

    public AudioClip audioClipTeleport;

    private readonly string playerTag = "Player";
    private readonly string cappedIdTeleport = "Teleport";

    //Called when teleporting
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == this.playerTag)
        {
            other.transform.position = this.destination.position;

            SoundManager.PlayCappedSFX(this.audioClipTeleport, this.cappedIdTeleport, SoundManager.Instance.volumeSFX, 1.0f, this.destination.position);
        }
    }
}
