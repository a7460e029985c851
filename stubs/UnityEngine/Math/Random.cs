// Stand-in for the engine's Random (UnityEngine): a seeded System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        // A seed pinned by the host (EngineHost.Reset) wins, so a game that seeds from the clock
        // still replays the same run here.
        public static void InitState(int seed) => rng = new System.Random(EngineHost.PinnedSeed ?? seed);

        // In [0, 1], both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        // Max excluded; when max < min the result lies in (max, min], as in the engine.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive)
            : minInclusive > maxExclusive ? minInclusive - rng.Next(0, minInclusive - maxExclusive) : minInclusive;

        // Max included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    }
}
