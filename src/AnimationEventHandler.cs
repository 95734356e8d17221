/// <summary>
/// A callback taking one animation event's id string.
/// </summary>
public delegate void AnimationEventHandler(string eventId);
