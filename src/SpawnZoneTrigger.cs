/// <summary>
/// Spawn zone that keeps spawning until trigger becomes true; Activate clears it on entry.
/// </summary>
public class SpawnZoneTrigger : SpawnZone
{
    public bool trigger;

    protected override void Activate()
    {
        trigger = false;
    }

    public override bool IsCompleted()
    {
        return trigger;
    }

    protected override void OnSpawn()
    {
        
    }
}
