/*
 * Managed counterpart to NativeFileExtensionInfo, with strings in place of byte buffers.
 */
namespace SelvaLio.Engine
{
    public struct FileExtensionInfo
    {
        public int m_id;

        public int m_fileTypeId;

        public string m_name;

        public string m_description;
    }
}
