using System;

namespace BaseCampCommon
{
    /// <summary>
    /// Tells whether Windows is the 64-bit edition, where 32-bit programs see their registry keys
    /// under Wow6432Node.
    /// </summary>
    public static class Determine64Bit
    {
        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
