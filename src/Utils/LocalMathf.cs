using System;

namespace Utils
{
    public static class LocalMathf
    {
        /// <summary>Equal within a fixed tolerance, so values near zero count as zero.</summary>
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(a - b) < 1E-06f;
        }
    }
}
