/*
 * Four update segments: Update, FixedUpdate, LateUpdate, SlowUpdate; Update is default.
 */
namespace MovementEffects
{
    public enum Segment
    {
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate,
    }
}
