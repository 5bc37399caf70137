using System.Runtime.InteropServices;

namespace SelvaLio.Engine
{
    /// <summary>
    /// A category read from the engine's arrays; the same layout as Category.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class CategoryClass
    {
        public int m_IdCategory;

        public int m_Cuid;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string m_NameCategory;
    }

    /// <summary>
    /// Categories are the same when their cuid is.
    /// </summary>
    public class CategoryComparer : IEqualityComparer<CategoryClass>
    {
        public bool Equals(CategoryClass x, CategoryClass y) => x?.m_Cuid == y?.m_Cuid;

        public int GetHashCode(CategoryClass obj) => obj.m_Cuid;
    }

    /// <summary>
    /// Categories of the gRPC contract are the same when their cuid is.
    /// </summary>
    public class CategoryDataComparer : IEqualityComparer<SelvaLio.CategoryData>
    {
        public bool Equals(SelvaLio.CategoryData x, SelvaLio.CategoryData y) => x?.Cuid == y?.Cuid;

        public int GetHashCode(SelvaLio.CategoryData obj) => obj.Cuid;
    }
}
