/// <summary>
/// The follower used by world-space info panels (speech bubbles, building info); it follows like
/// BelviriaObjectFollowTargetSimple.
/// </summary>
public class BelviriaObjectFollowTarget : BelviriaObjectFollowTargetSimple
{
}
