/*
 * Standard category codes passed to GetStandartCategory; values run without gaps from 0 to 28, and
 * the enum reaches the engine as its number, so renumbering changes what the engine receives.
 */
namespace SelvaLio.Engine {

    public enum StandartCategories
    {
        Porno = 0,
        SocialNet = 1,
        IMS = 2,
        Warez = 3,
        FouLanguage = 4,
        Slang = 5,
        Game = 6,
        Casino = 7,
        Alcohol = 8,
        Tabacco = 9,
        Referats = 10,
        Underwear = 11,
        Anonymous = 12,
        Work = 13,
        Chat = 14,
        Advertising = 15,
        Drugs = 16,
        MedicineMinus = 17,
        Private = 18,
        HumorMinus = 19,
        DatingSites = 20,
        Forums = 21,
        Murder = 22,
        Terrorism = 23,
        Mail = 24,
        Federal = 25,
        RosReestr = 26,
        WhiteListRBOC = 27,
        Harmful = 28,
    }
}
