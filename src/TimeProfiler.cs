/*
 * Keeps two stopwatches read in milliseconds. One is restarted by Reset and never stopped, so
 * GetElapsedTime keeps growing. The other is restarted by StartRendering and frozen by
 * StopRendering, so GetRenderingTime gives the last finished pass, or the running one. Both read 0
 * before their first start.
 */
using System.Diagnostics;

namespace Galbevio.Benchmark
{
    /// <summary>
    /// Times the benchmark loop in milliseconds: one rendering pass, and all since Reset.
    /// </summary>
    public class TimeProfiler
    {
        private Stopwatch elapsed = new Stopwatch();
        private Stopwatch rendering = new Stopwatch();

        public void Reset()
        {
            elapsed.Restart();
        }

        public void StartRendering()
        {
            rendering.Restart();
        }

        public void StopRendering()
        {
            rendering.Stop();
        }

        public float GetRenderingTime()
        {
            return (float)rendering.Elapsed.TotalMilliseconds;
        }

        public float GetElapsedTime()
        {
            return (float)elapsed.Elapsed.TotalMilliseconds;
        }
    }
}
