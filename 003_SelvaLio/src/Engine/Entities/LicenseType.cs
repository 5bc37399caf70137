/*
 * Defines a four-state sync marker and license kinds numbered from 1, so a LicenseType of 0 (its
 * default) matches no member.
 */
namespace SelvaLio.Engine.Entities
{
    public enum SynchPolicyState
    {
        None,
        New,
        Deleted,
        Changed
    }

    public enum LicenseType
    {
        NaturalPerson = 1,
        LegalPerson = 2,
        Science = 3
    }
}
