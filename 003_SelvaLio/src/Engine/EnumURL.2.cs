/*
 * List selector passed to the engine; values differ from SelvaLio.EnumURL.
 */
namespace SelvaLio.Engine {

    internal enum EnumURL
    {
        UrlInBlackList = -1,
        UrlInWhiteList = 0,
    }
}
