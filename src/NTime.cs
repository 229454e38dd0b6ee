/// <summary>
/// The benchmark's own clock. It moves only when the loop ticks it.
/// </summary>
public static class NTime
{
    public static float time { get; private set; }

    public static void ManualTick(float deltaTime)
    {
        time += deltaTime;
    }
}
