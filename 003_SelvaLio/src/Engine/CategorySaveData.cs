/*
 * Carries a category id and its m_Cuid, without the name that Category holds.
 */
namespace SelvaLio.Engine
{
    public struct CategorySaveData
    {
        public int m_IdCategory;

        public int m_Cuid;
    }
}
