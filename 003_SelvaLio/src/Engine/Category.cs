/*
 * Holds a category's id, its m_Cuid and a name marshalled as an inline 512-character string.
 */
using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    public struct Category
    {
        public int m_IdCategory;

        public int m_Cuid;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_NameCategory;
    }
}
