/*
 * Declares an internal list-membership enum with explicit values, and the ordered set of standard
 * categories.
 */
namespace SelvaLio.Engine
{
    /// <summary>
    /// Values are -1 and 0 here; SelvaLio.EnumURL uses 0 and 1, so casting between them
    /// mismatches.
    /// </summary>
    enum EnumURL
    {
        UrlInBlackList = -1,
        UrlInWhiteList = 0,
    }

    /// <summary>
    /// No values are given, so the members count up from 0 (Porno) to 28 (Harmful) in the order
    /// declared. Inserting, removing or reordering a member shifts the number of every member after
    /// it.
    /// </summary>
    public enum StandartCategories
    {
        Porno,
        SocialNet,
        IMS,
        Warez,
        FouLanguage,
        Slang,
        Game,
        Casino,
        Alcohol,
        Tabacco,
        Referats,
        Underwear,
        Anonymous,
        Work,
        Chat,
        Advertising,
        Drugs,
        MedicineMinus,
        Private,
        HumorMinus,
        DatingSites,
        Forums,
        Murder,
        Terrorism,
        Mail,
        Federal,
        RosReestr,
        WhiteListRBOC,
        Harmful
    };
}
