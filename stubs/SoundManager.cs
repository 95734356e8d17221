// Stand-in for the sound manager plug-in (the sound device): volumes are kept and what would be
// played is logged.
using UnityEngine;

public class SoundManager
{
    public static readonly SoundManager Instance = new SoundManager();

    public float volumeSFX = 1f;
    public float volumeMusic = 1f;

    public static void PlaySFX(GameObject source, AudioClip clip, bool loop, float volume)
    {
        if (clip != null) Engine.Log("sound " + clip.name + (loop ? " looping" : string.Empty) + " on " + source.name);
    }

    public static void PlayCappedSFX(AudioClip clip, string cappedId, float volume, float pitch, Vector3 position)
    {
        if (clip != null) Engine.Log("sound " + clip.name);
    }

    public static void PlayMusic(string level, AudioClip[] clips)
    {
        Engine.Log("music " + level + (clips != null && clips.Length > 0 ? " " + clips[0].name : string.Empty));
    }
}
