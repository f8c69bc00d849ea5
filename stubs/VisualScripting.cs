// Stand-in for Unity.VisualScripting: the one helper that Rigidbody2DRegister calls.
namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        /// <summary>
        /// True for an object that existed and has been destroyed.
        /// </summary>
        public static bool IsDestroyed(UnityEngine.Object target) => !ReferenceEquals(target, null) && target == null;
    }
}
