using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public static class SetPropertyUtility
    {
        /// <summary>
        /// Returns true only when a channel changed, so the caller can skip marking the graphic
        /// dirty.
        /// </summary>
        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            if (
                currentValue.r == newValue.r &&
                currentValue.g == newValue.g &&
                currentValue.b == newValue.b &&
                currentValue.a == newValue.a)

                return false;

            currentValue = newValue;

            return true;

        }

        // Custom struct setter
        public static bool SetStruct<T>(ref T s, T val)
        {
            // SetStruct throws if s is null. When T is a value type, Equals boxes its argument.
            if (!s.Equals(val))
            {
                s = val;

                return true;
            }

            return false;
        }

        // Another Custom Setter (but .Equals() will be boxed!)
        public static bool SetClass<T>(ref T s, T val)
        {
            // A current value of null is compared without calling Equals on it.
            if (s == null ? val != null : !s.Equals(val))
            {
                s = val;

                return true;
            }

            return false;
        }
    }
}
