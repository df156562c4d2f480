namespace NUtility.Shared
{
    public static class NFloat
    {
        public const float EPSILON = 0.0001f;

        public static bool IsNearZero(float value)
        {
            return System.Math.Abs(value) < EPSILON;
        }

        public static bool NearEquals(float a, float b)
        {
            return IsNearZero(a - b);
        }
    }
}
