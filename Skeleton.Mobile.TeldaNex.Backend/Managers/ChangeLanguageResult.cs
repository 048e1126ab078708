/*
 * Outcomes of a language change; the last four names are aliases of the first four values, so
 * DataUpdated equals Online.
 */
namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public enum ChangeLanguageResult
    {
        Undefined = 0,
        Online = 1,
        OfflineRequested = 2,
        OfflineLastSaved = 3,
        NotAvaliable = Undefined,
        DataUpdated = Online,
        OfflineNoData = OfflineRequested,
        OfflineLastDataCached = OfflineLastSaved
    }

}
