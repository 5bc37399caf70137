/*
 * Declares one result enum per server operation plus an update-progress state. Every result enum
 * lists Done first, so its default value of 0 reads as success.
 */
namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// The values are implicit: NetworkError is 9 and Error is 10. A code inserted above them would
    /// renumber both.
    /// </summary>
    public enum ActivationRequestResult
    {
        Done,
        WrongNumberPassword,
        CardAlreadyActivated,
        DeletedGuid,
        WrongGuid,
        AnonymousGuid,
        CardForAnotherProductType,
        CardExpired,
        OccupiedGuid,
        NetworkError,
        Error
    }

    /// <summary>
    /// NetworkError gets a different number in each enum: 2 here, 3 in AuthorizationResult, 4 in
    /// RegistrationResult. Because of this, codes cannot be cast from one of these enums to
    /// another.
    /// </summary>
    public enum EnumRequestResult
    {
        Done,
        Error,
        NetworkError
    }

    /// <summary>
    /// This enum has no Done member, and its default value of 0 is Cancelled.
    /// </summary>
    public enum UpdateState
    {
        Cancelled,
        Confirmation,
        Downloading,
        Downloaded,
        DownloadError,
        Error,
        Installing
    }

    public enum AuthorizationResult
    {
        Done,
        Error,
        WrongAccount,
        NetworkError
    }

    public enum RegistrationResult
    {
        Done,
        Error,
        UserExists,
        NickNameExists,
        NetworkError
    }

    public enum ChangePasswordResult
    {
        Done,
        Error,
        OldPasswordWrong,
        NetworkError
    }

    public enum RestorePasswordResult
    {
        Done,
        Error,
        WrongMail,
        NetworkError
    }

    public enum CheckAccountValidationResult
    {
        Done,
        NotConfirmed,
        NotExists,
        Error,
        NetworkError
    }

    /// <summary>
    /// NetworkError is last here, at 6.
    /// </summary>
    public enum SetLicenseResult
    {
        Done,
        Error,
        WrongGuid,
        NoLicense,
        LicenseExpired,
        NoSlots,
        NetworkError
    }

    public enum GetLicenseResult
    {
        Done,
        Error,
        WrongAccount,
        NetworkError
    }

    public enum GetExpirationDateResult
    {
        Done,
        Error,
        WrongGuid,
        ClientDeleted,
        NoLicense,
        NetworkError
    }

    public enum ChangeProductTypeResult
    {
        Done,
        Error,
        WrongGuid,
        ClientDeleted,
        NotSupportedOperation,
        NetworkError
    }
}
