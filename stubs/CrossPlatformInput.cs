// Stands in for the standard assets' cross-platform input: virtual axes and buttons that on-screen controls set.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>();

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

        public static bool GetButton(string name)
        {
            return buttons.Contains(name);
        }

        public static void SetButtonDown(string name)
        {
            buttons.Add(name);
        }

        public static void SetButtonUp(string name)
        {
            buttons.Remove(name);
        }
    }
}
