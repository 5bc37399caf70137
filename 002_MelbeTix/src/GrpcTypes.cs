/*
 * Declares two protobuf-backed enums in C#. Each OriginalName attribute records the proto name of
 * its value, next to its numeric value.
 */
using System.Text.Encodings.Web;

namespace MelbeTix
{
    public enum EnumExpirationDateResult
    {
        [Google.Protobuf.Reflection.OriginalName("Done")] Done = 0,
        [Google.Protobuf.Reflection.OriginalName("Error")] Error = 1,
        [Google.Protobuf.Reflection.OriginalName("NoLicense")] NoLicense = 2,
        [Google.Protobuf.Reflection.OriginalName("NetworkError")] NetworkError = 3, 
    }

    /// <summary>
    /// HostController sends UrlInWhiteList to allow a host and UrlInBlackList to disallow it.
    /// </summary>
    public enum EnumURL
    {
        [Google.Protobuf.Reflection.OriginalName("UrlInBlackList")] UrlInBlackList = 0,
        [Google.Protobuf.Reflection.OriginalName("UrlInWhiteList")] UrlInWhiteList = 1,
    }
}
