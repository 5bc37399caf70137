/*
 * Protobuf enums whose numbers are the values sent over the wire; OriginalName keeps each schema
 * name for reflection.
 */
using Google.Protobuf.Reflection;

namespace MelbeTix;

public enum EnumExpirationDateResult
{
    [OriginalName("Done")]
    Done = 0,
    [OriginalName("Error")]
    Error = 1,
    [OriginalName("NoLicense")]
    NoLicense = 2,
    [OriginalName("NetworkError")]
    NetworkError = 3,
}

public enum EnumURL
{
    [OriginalName("UrlInBlackList")]
    UrlInBlackList = 0,
    [OriginalName("UrlInWhiteList")]
    UrlInWhiteList = 1,
}
