using System.Text.RegularExpressions;

namespace SelvaLio.Engine
{
    /// <summary>
    /// Blocks downloads by the extensions that the default policy blocks.
    /// </summary>
    public static class FileBlockingFilter
    {
        private static readonly object cacheLock = new object();
        private static string cachedPolicyGuid;
        private static HashSet<string> blockedExtensions;

        /// <summary>
        /// The extension (without the dot) of the Content-Disposition file name, else of the URL's
        /// last path segment, when it is blocked.
        /// </summary>
        public static bool IsFileBlocked(Uri url, string contentDisposition, out string extension)
        {
            extension = GetExtension(GetDispositionFileName(contentDisposition) ?? Uri.UnescapeDataString(url.AbsolutePath));
            HashSet<string> blocked = GetBlockedExtensions();
            return extension.Length != 0 && blocked.Contains(extension);
        }

        public static void InvalidateCache()
        {
            lock (cacheLock)
            {
                blockedExtensions = null;
            }
        }

        /// <summary>
        /// The names are read again when the cache was emptied or another policy became the default.
        /// </summary>
        private static HashSet<string> GetBlockedExtensions()
        {
            string guid = ProfileData.GetPolicyDefaultString();
            lock (cacheLock)
            {
                if (blockedExtensions == null || guid != cachedPolicyGuid)
                {
                    string[] names = string.IsNullOrEmpty(guid) ? Array.Empty<string>() : ProfileData.GetPolicyBlockedExtensionNamesList(guid);
                    blockedExtensions = new HashSet<string>(names.Where(n => !string.IsNullOrEmpty(n)).Select(n => n.TrimStart('.')), StringComparer.OrdinalIgnoreCase);
                    cachedPolicyGuid = guid;
                }
                return blockedExtensions;
            }
        }

        /// <summary>
        /// filename* (RFC 5987, UTF-8'' prefixed) wins over filename; null when neither is given.
        /// </summary>
        internal static string GetDispositionFileName(string contentDisposition)
        {
            if (string.IsNullOrEmpty(contentDisposition))
                return null;
            Match extended = Regex.Match(contentDisposition, @"filename\*\s*=\s*(?:[^']*'[^']*')?""?([^"";]+)", RegexOptions.IgnoreCase);
            if (extended.Success)
                return Uri.UnescapeDataString(extended.Groups[1].Value.Trim());
            Match plain = Regex.Match(contentDisposition, @"filename\s*=\s*(?:""([^""]*)""|([^;]+))", RegexOptions.IgnoreCase);
            return plain.Success ? (plain.Groups[1].Success ? plain.Groups[1].Value : plain.Groups[2].Value.Trim()) : null;
        }

        internal static string GetExtension(string fileName)
        {
            string name = fileName.Substring(fileName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            int dot = name.LastIndexOf('.');
            return dot < 0 ? string.Empty : name.Substring(dot + 1).ToLowerInvariant();
        }
    }
}
