// Stand-in for the Unity engine: number formatting shared by the math types' ToString (Mono style, no "-0.0").
using System.Globalization;

namespace UnityEngine
{
    internal static class MathFormat
    {
        internal static string F(float value, string format)
        {
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.Length > 1 && s[0] == '-')
            {
                bool allZero = true;
                for (int i = 1; i < s.Length && allZero; i++)
                    if (s[i] != '0' && s[i] != '.') allZero = false;
                if (allZero) s = s.Substring(1);
            }
            return s;
        }
    }
}
