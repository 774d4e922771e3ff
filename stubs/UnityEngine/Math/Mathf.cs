// Stand-in for UnityEngine's Mathf (engine math).
namespace UnityEngine
{
    public struct Mathf
    {
        public const float PI = System.MathF.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => System.MathF.Abs(f);
        public static float Sin(float f) => System.MathF.Sin(f);
        public static float Cos(float f) => System.MathF.Cos(f);
        public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);
        public static float Pow(float f, float p) => System.MathF.Pow(f, p);
        public static float Round(float f) => System.MathF.Round(f);
        public static int RoundToInt(float f) => (int)System.MathF.Round(f);
        public static int FloorToInt(float f) => (int)System.MathF.Floor(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);

        public static float DeltaAngle(float current, float target)
        {
            float d = (target - current) % 360f;
            if (d < 0f) d += 360f;
            return d > 180f ? d - 360f : d;
        }

        // Critically damped spring towards target over about smoothTime seconds of Time.deltaTime.
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            target = current + DeltaAngle(current, target);
            float dt = Time.deltaTime;
            float omega = 2f / Max(0.0001f, smoothTime);
            float k = omega * dt;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if (target - current > 0f == output > target)
            {
                output = target;
                currentVelocity = 0f;
            }
            return output;
        }
    }
}
