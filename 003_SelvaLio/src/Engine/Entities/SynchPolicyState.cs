namespace SelvaLio.Engine.Entities {

    /// <summary>
    /// Public for policies database
    /// </summary>
    public enum SynchPolicyState
    {
        /// <summary>
        /// Values are stored in the policies database, so existing numbers must not change.
        /// </summary>
        None = 0,
        New = 1,
        Deleted = 2,
        Changed = 3,
    }
}
