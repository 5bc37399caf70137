using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    /// <summary>
    /// A search term of the dynamic filter, as the engine returns it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class TermsInfoClass
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string m_term;
    }
}
