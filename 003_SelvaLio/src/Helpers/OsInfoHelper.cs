using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SelvaLio.Helpers
{
    /// <summary>
    /// The operating system's description as it is sent to the servers.
    /// </summary>
    public static class OsInfoHelper
    {
        public static string GetOsInfo()
        {
            return NormalizeOsInfo(RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture);
        }

        /// <summary>
        /// One line, single spaces, no leading or trailing blanks; "Unknown" when nothing is left.
        /// </summary>
        public static string NormalizeOsInfo(string os)
        {
            string normalized = Regex.Replace(os ?? string.Empty, @"\s+", " ").Trim();
            return normalized.Length == 0 ? "Unknown" : normalized;
        }
    }
}
