// Stands in for the standard assets' cross-platform input: virtual axes and buttons that on-screen controls set.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// The value last set for the axis, 0 when never set.
        /// </summary>
        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out var value) ? value : 0f;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }
    }
}
