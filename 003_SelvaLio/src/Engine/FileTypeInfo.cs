/*
 * Managed counterpart to NativeFileTypeInfo: an id and a string name.
 */
namespace SelvaLio.Engine
{
    public struct FileTypeInfo
    {
        public int m_id;

        public string m_name;
    }
}
