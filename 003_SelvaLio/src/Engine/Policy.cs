/*
 * Mirrors the engine's policy record field for field, marshalled sequentially with ANSI strings.
 * Field order and the ByValTStr sizes must match the native layout, or every later field is read
 * at the wrong offset. The copy constructor copies each field by hand, so a new field must be
 * added there as well.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    /// <summary>
    /// A filtering policy (profile) as the engine returns it. The action and flag fields hold the
    /// engine's numbers: 0 off, otherwise on; the actions 1 and 2 let a page through, 4 blocks it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class Policy
    {
        public int id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string guid;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string name;

        public int is_standart;
        public int m_IdActionKnown;
        public int m_IdActionUnknown;
        public int m_IdActionIndefinite;
        public int m_AllowCookies;
        public int m_bSafeSearchRedirect;
        public int m_ContentFiltering;
        public int m_DenyBanner;
        public int m_DynamicFiltration;
        public int m_PostQuery;
        public int m_ProcessingURL;
        public int m_StealthMode;
        public int m_ViewHTMLInfo;

        public Policy()
        {
        }

        /// <summary>
        /// Strings are immutable, so copying their references gives an independent copy.
        /// </summary>
        public Policy(Policy other)
        {
            id = other.id;
            guid = other.guid;
            name = other.name;
            is_standart = other.is_standart;
            m_IdActionKnown = other.m_IdActionKnown;
            m_IdActionUnknown = other.m_IdActionUnknown;
            m_IdActionIndefinite = other.m_IdActionIndefinite;
            m_AllowCookies = other.m_AllowCookies;
            m_bSafeSearchRedirect = other.m_bSafeSearchRedirect;
            m_ContentFiltering = other.m_ContentFiltering;
            m_DenyBanner = other.m_DenyBanner;
            m_DynamicFiltration = other.m_DynamicFiltration;
            m_PostQuery = other.m_PostQuery;
            m_ProcessingURL = other.m_ProcessingURL;
            m_StealthMode = other.m_StealthMode;
            m_ViewHTMLInfo = other.m_ViewHTMLInfo;
        }
    }
}
