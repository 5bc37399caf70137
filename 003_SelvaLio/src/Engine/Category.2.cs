/*
 * Engine category record; field order and the 512-character inline name fix its native layout.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine {

    public struct Category
    {
        public long m_IdCategory;
        public long m_Cuid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_NameCategory;
    }
}
