namespace SelvaLio {

    /// <summary>
    /// Возвращает дату окончания действия лицензии на защиту
    /// </summary>
    public enum EnumExpirationDateResult
    {
        /// <summary>
        /// Get the expirate date
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("Done")] Done = 0,
        /// <summary>
        /// Log in error, account or password are incorrect or the installationid is incorrect
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("Error")] Error = 1,
        /// <summary>
        /// No license on the server for the installation id
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("NoLicense")] NoLicense = 2,
        /// <summary>
        /// Server error
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("NetworkError")] NetworkError = 3,
    }

}
