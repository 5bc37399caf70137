using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    /// <summary>
    /// An entry of a policy's black or white list; the same layout as StructListURL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class ListURL
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_url;

        public long m_startTime;

        public long m_stopTime;
    }
}
