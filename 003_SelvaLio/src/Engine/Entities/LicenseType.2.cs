namespace SelvaLio.Engine.Entities {

    /// <summary>
    /// Public for policies database
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// Numbering starts at 1; zero is not a defined licence type.
        /// </summary>
        NaturalPerson = 1,
        LegalPerson = 2,
        Science = 3,
    }
}
