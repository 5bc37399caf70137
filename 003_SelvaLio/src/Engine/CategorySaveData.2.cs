/*
 * Id pair per category, sent to SavePolicyCategories as an array.
 */
namespace SelvaLio.Engine {

    public struct CategorySaveData
    {
        public long m_IdCategory;
        public long m_Cuid;
    }
}
