/*
 * Four coroutine states; Ready is zero, so it is the enum's default value.
 */
namespace LORRIFEN
{
    public enum CoroutineState
    {
        Ready,
        Running,
        Paused,
        Finished,
    }
}
