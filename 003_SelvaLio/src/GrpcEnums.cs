using Google.Protobuf.Reflection;

namespace SelvaLio
{
    public enum EnumExpirationDateResult
    {
        [OriginalName("Done")] Done,
        [OriginalName("Error")] Error,
        [OriginalName("NoLicense")] NoLicense,
        [OriginalName("NetworkError")] NetworkError
    }

    /// <summary>
    /// Wire values are 0 and 1, not the -1 and 0 of SelvaLio.Engine.EnumURL.
    /// </summary>
    public enum EnumURL
    {
        [OriginalName("UrlInBlackList")] UrlInBlackList,
        [OriginalName("UrlInWhiteList")] UrlInWhiteList,
    }
}
