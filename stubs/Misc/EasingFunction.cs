// Stand-in for the easing-functions helper script: only the linear ease the score counter calls.
public static class EasingFunction
{
    public static float Linear(float start, float end, float value) => start + (end - start) * value;
}
