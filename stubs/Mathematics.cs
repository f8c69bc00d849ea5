// Stand-in for Unity.Mathematics: the float2 and float2x2 types and math.mul that Rigidbody2DRegister uses.
namespace Unity.Mathematics
{
    public struct float2
    {
        public float x, y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator float2(UnityEngine.Vector2 v) => new float2(v.x, v.y);

        public static implicit operator UnityEngine.Vector2(float2 v) => new UnityEngine.Vector2(v.x, v.y);
    }

    public struct float2x2
    {
        public float2 c0, c1;

        /// <summary>
        /// Values are given row by row.
        /// </summary>
        public float2x2(float m00, float m01, float m10, float m11)
        {
            c0 = new float2(m00, m10);
            c1 = new float2(m01, m11);
        }
    }

    public static class math
    {
        public static float2 mul(float2x2 a, float2 b) => new float2(a.c0.x * b.x + a.c1.x * b.y, a.c0.y * b.x + a.c1.y * b.y);

        public static float2 mul(float2 a, float2x2 b) => new float2(a.x * b.c0.x + a.y * b.c0.y, a.x * b.c1.x + a.y * b.c1.y);
    }
}
