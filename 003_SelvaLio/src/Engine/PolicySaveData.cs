using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    /// <summary>
    /// What SavePolicy writes into the policy with this guid; an empty m_Name keeps its name.
    /// Passed to the engine as a pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class PolicySaveData
    {
        public int id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string guid;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string m_Name;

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
    }
}
