/*
 * Forwards error text to Unity's Debug.LogError under the benchmark's namespace.
 */
namespace Galbevio.Benchmark
{
    public static class DebugLog
    {
        public static void logError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
