/*
 * Checks the installation's license against the licensing service on a timer and stops the filter
 * when the check does not succeed. Start arms a timer that calls CheckLicense after 5 seconds and
 * then hourly. CheckLicense reads the installation GUID from FilterData and passes it to
 * GetExpirationDate. GetExpirationDate makes two service calls in order, first finding the license
 * bound to the installation and then checking that license, and folds their codes and exceptions
 * into one result object.
 */
using SelvaLio.Engine.Server.ls;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SelvaLio.Engine.Entities
{
    internal class License
    {
        private static Timer? m_timerCheckLicense;

        /// <summary>
        /// restWorkDays, isTrial and Number are filled only when the CheckLicense call itself
        /// returned code 0. Every other path leaves them at 0, true and 0.
        /// </summary>
        public class GetExpirationDateResult
        {
            public EnumExpirationDateResult result { get; set; }
            public int restWorkDays { get; set; }

            public bool isTrial { get; set; }
            public int Number { get; set; }
        }

        public enum EnumExpirationDateResult
        {
            Done,
            Error,
            WrongGuid,
            ClientDeleted,
            NoLicense,
            NetworkError
        };

        public static async Task<GetExpirationDateResult> GetExpirationDate(string guid)
        {
            // Starts pessimistic: any exception that is not a WebException, including Guid.Parse
            // rejecting a malformed guid, returns these values with result Error.
            GetExpirationDateResult result = new GetExpirationDateResult();
            result.result = EnumExpirationDateResult.Error;
            result.restWorkDays = 0;
            result.isTrial = true;
            result.Number = 0;

            try
            {
                PublicLicensingServerClient lsv3 = new PublicLicensingServerClient(PublicLicensingServerClient.EndpointConfiguration.V3);
                GetLicenseByInstallationIDResponse resultInstall = await lsv3.GetLicenseByInstallationIDAsync(new GetLicenseByInstallationIDRequest(Guid.Parse(guid)));
                var license = resultInstall.license;
                // The second call needs both a zero result code and a license with an Id. Any
                // other reply falls through to NoLicense below.
                if (resultInstall.GetLicenseByInstallationIDResult.Code == 0 && license != null && license.Id != null)
                {
                    CheckLicenseResponse resultCheck = await lsv3.CheckLicenseAsync(new CheckLicenseRequest((Guid)license.Id));
                    if (resultCheck.CheckLicenseResult.Code == 0)
                    {
                        result.isTrial = license.Default;
                        result.restWorkDays = resultCheck.restWorkDays ?? 0;
                        result.Number = license.VisibleNumber.Value;
                        // Only status Id 3 counts as Done. Any other status still returns the
                        // license details filled in above, but with result NoLicense.
                        if (resultCheck.status.Id == 0x00000003)
                        {
                            result.result = EnumExpirationDateResult.Done;
                            return result;
                        }
                        else
                        {
                            result.result = EnumExpirationDateResult.NoLicense;
                            return result;
                        }
                    }
                }
                result.result = EnumExpirationDateResult.NoLicense;
            }
            catch (System.Net.WebException)
            {
                result.result = EnumExpirationDateResult.NetworkError;
            }
            catch (Exception)
            {}

            return result;
        }

        private static async void CheckLicense(object? state)
        {
            try
            {
                using (Mutex mutex = new Mutex(true, "CheckLicense_Mutex"))
                {
                    // WaitOne(0) returns at once, so a tick that cannot take this system-wide
                    // named mutex skips the round instead of waiting.
                    if (mutex.WaitOne(0))
                    {
                        string guidInstall = FilterData.GetGuidInstallation();
                        if (FilterData.IsValidGuidInstallation(guidInstall))
                        {
                            GetExpirationDateResult result = await GetExpirationDate(guidInstall);
                            // Any result other than Done, including NetworkError and Error,
                            // switches the filter to Stop.
                            if (result.result != EnumExpirationDateResult.Done)
                            {
                                FilterData.ChangeStatusFilter(FilterData.StatusFilter.Stop, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {}
        }

        public static void Start()
        {
            // The first check runs after 5 * 1000 = 5000 ms, then every 60 * 60 * 1000 = 3,600,000
            // ms (one hour). Stop suspends this timer through Change and keeps it in the field.
            m_timerCheckLicense = new Timer(new TimerCallback(CheckLicense), null, 5 * 1000, 60 * 60 * 1000);
        }

        public static void Stop() => m_timerCheckLicense?.Change(Timeout.Infinite, Timeout.Infinite);
    }
}
