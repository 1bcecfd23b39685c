// Stand-in for the ZalneLix licence client library (the maker's own, not obtainable).
// Replaces the client's LicService.InstallationStatus enum, the answers of the maker's licence
// server. That server can't be had, so only the names the module uses are given here.
namespace ZalneLix.Fusion.LS.Client.LicService
{
    public enum InstallationStatus
    {
        NotRegistered,
        LocationInvalid,
        InstallationIsValid,
        InstallationIsExpired,
        InstallationIsInvalid,
        Pending,
        REGISTERED
    }
}
