namespace SelvaLio {
    /// <summary>
    /// The public enum numbers the lists 0 and 1, while the engine enum uses -1 and 0, so values
    /// must be mapped, not cast.
    /// </summary>
    public enum EnumURL
    {
        /// <summary>
        /// Адреса из списка запрещенных
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("UrlInBlackList")] UrlInBlackList = 0,
        /// <summary>
        /// Адреса из списка разрешенных
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("UrlInWhiteList")] UrlInWhiteList = 1,
    }
}
