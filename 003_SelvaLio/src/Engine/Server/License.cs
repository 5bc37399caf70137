/*
 * Queries a remote licensing service over SOAP (WCF BasicHttpBinding) and turns its answers into a
 * result code that drives the filter state. Start creates a timer whose first tick comes after one
 * minute and later ticks an hour apart. Each tick hands off to CheckLicenseAsync, which skips
 * itself when a check is already running in this process or in another one. Otherwise it reads the
 * installation GUID, calls GetExpirationDate and stops the filter only on a confirmed NoLicense.
 * GetExpirationDate and UnlinkLicense each build their own client per call and close or abort it
 * in finally, and all methods share the logger set by Start, which may be null.
 */
using Microsoft.Extensions.Logging;
using SelvaLio.Helpers;
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.ServiceModel;
using System.Threading;

namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// License checking and management functionality
    /// </summary>
    internal class License
    {
        // Flag to prevent multiple threads from executing CheckLicense simultaneously
        private static int m_isChecking = 0;

        // Timer for periodic license checking
        private static Timer m_timerCheckLicense;

        /// <summary>
        /// Read from the environment on every access, so a change to the variable takes effect on
        /// the next call; when the variable is unset the built-in default endpoint is used.
        /// </summary>
        private static string LicenseServerAddress =>
            Environment.GetEnvironmentVariable("DRAROVIA_LICENSE_SERVER_URL") ?? "http://ls.licensing.example/LSPublic.svc";

        /**********************************************************************
        * Логгер Microsoft.Extensions
        ***********************************************************************/
        private static ILogger _logger = null;

        /// <summary>
        /// Check expiration date result codes
        /// </summary>
        public enum EnumExpirationDateResult
        {
            /// <summary>
            /// Check has no errors
            /// </summary>
            Done = 0,

            /// <summary>
            /// Error occured while checking
            /// </summary>
            Error = 1,

            /// <summary>
            /// Server have no client with guid
            /// </summary>
            WrongGuid = 2,

            /// <summary>
            /// Server has s client, but it is deleted.
            /// </summary>
            ClientDeleted = 3,

            /// <summary>
            /// Installation has no active license
            /// </summary>
            NoLicense = 4,

            /// <summary>
            /// Server is temporarily unreachable (network/timeout issues)
            /// No changes in status
            /// </summary>
            NetworkError = 5,
        }

        /// <summary>
        /// Check result data
        /// </summary>
        public class GetExpirationDateResult
        {
            /// <summary>
            /// Error code
            /// </summary>
            public EnumExpirationDateResult result { get; set; }

            /// <summary>
            /// Work days to end of service
            /// </summary>
            public int restWorkDays { get; set; }

            /// <summary>
            ///  The service is in the test mode
            /// </summary>
            public bool isTrial { get; set; }

            /// <summary>
            /// Client id
            /// </summary>
            public int Number { get; set; }
        }

        /// <summary>
        /// Get license expiration date from license server
        /// 
        /// guid Guid installation
        /// </summary>
        /// <returns>Checking result data</returns>
        public static async System.Threading.Tasks.Task<GetExpirationDateResult> GetExpirationDate(String guid)
        {
            // These are the values the caller sees on every path that does not overwrite them:
            // Error, zero days, trial, number 0. A NetworkError result, for example, still reports
            // isTrial true and restWorkDays 0.
            GetExpirationDateResult result = new GetExpirationDateResult();
            result.result = EnumExpirationDateResult.Error;
            result.restWorkDays = 0;
            result.isTrial = true;
            result.Number = 0;

            // Declared outside try so finally can close or abort the client however the calls end.
            ls.PublicLicensingServer1Client lsv3 = null;

            try
            {
                // Quotas are raised to their maxima so large responses are not rejected; timeouts
                // are left at the binding defaults, unlike UnlinkLicense, which sets short ones.
                System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding
                {
                    MaxBufferSize = int.MaxValue,
                    ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max,
                    MaxReceivedMessageSize = 2147483647L,
                    AllowCookies = true
                };

                System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(LicenseServerAddress);

                // The GUID string is parsed on the next line; a string that new Guid cannot parse
                // throws there, and the general catch returns Error.
                lsv3 = new ls.PublicLicensingServer1Client(binding, address);

                // Вместо сервера трафика используем гет лицензию по гуиду
                ls.GetLicenseByInstallationIDRequest1 req1 = new ls.GetLicenseByInstallationIDRequest1(new Guid(guid));

                // This is a two-step lookup: first the license linked to the installation GUID,
                // then that license's status by its id.
                ls.GetLicenseByInstallationIDResponse1 resultInstall = await lsv3.GetLicenseByInstallationIDAsync(req1);
                ls.License license = resultInstall.license;

                // The status check runs only when the lookup returned code 0 and a license with an
                // id; otherwise control falls through to the NoLicense branch below.
                if (resultInstall.GetLicenseByInstallationIDResult.Code == 0 &&
                    license != null &&
                    license.Id != null)
                {
                    ls.CheckLicenseResponse1 resultCheck = await lsv3.CheckLicenseAsync(new ls.CheckLicenseRequest1(license.Id.Value));

                    // A non-zero code from CheckLicense also falls through and is reported as
                    // NoLicense, not Error.
                    if (resultCheck.CheckLicenseResult.Code == 0)
                    {
                        result.isTrial = license.Default;
                        // A missing day count becomes 0. VisibleNumber is read with .Value, so a
                        // null there throws InvalidOperationException, which the general catch
                        // maps to Error.
                        result.restWorkDays = resultCheck.restWorkDays.GetValueOrDefault();
                        result.Number = license.VisibleNumber.Value;

                        ServiceDebugLog.Print("CheckLicense: Id = {3}, STATUS = {0}, RestWorkDays = {1}, isTrial = {2}",
                            resultCheck.status.Name, result.restWorkDays, result.isTrial, license.Id);
                        _logger?.LogInformation("[CheckLicense] Id = {Id}, STATUS = {Status}, RestWorkDays = {RestWorkDays}, isTrial = {IsTrial}",
                            license.Id, resultCheck.status.Name, result.restWorkDays, result.isTrial);

                        // Only status id 3 yields Done; any other status from a successful check
                        // yields NoLicense, with the trial flag, days and number already filled
                        // in.
                        if (resultCheck.status.Id == 3)
                        {
                            result.result = EnumExpirationDateResult.Done;
                            return result;
                        }

                        result.result = EnumExpirationDateResult.NoLicense;
                        return result;
                    }
                }

                // Reached when the lookup failed, returned no license or id, or the status check
                // returned a non-zero code; the logged code is the lookup's, which is 0 in that
                // last case.
                ServiceDebugLog.Print("CheckLicense: License doesn't exist. Code = " + resultInstall.GetLicenseByInstallationIDResult.Code, EventLogEntryType.Information);
                _logger?.LogWarning("[CheckLicense] License doesn't exist. Code = {Code}", resultInstall.GetLicenseByInstallationIDResult.Code);

                result.result = EnumExpirationDateResult.NoLicense;
            }
            catch (System.Net.WebException ex)
            {
                // This catch and the next three map transport failures to NetworkError, so the
                // caller keeps the current filter state; all of them sit before the general
                // Exception catch, which would otherwise take them.
                ServiceDebugLog.Print("CheckLicense: WebException {0}", ex.Message);
                _logger?.LogWarning("[CheckLicense] WebException: {Message}", ex.Message);
                result.result = EnumExpirationDateResult.NetworkError;
            }
            catch (CommunicationException ex)
            {
                // CommunicationException also covers its WCF subclasses, including
                // endpoint-not-found and SOAP faults, so a fault returned by the server is
                // reported as NetworkError too.
                ServiceDebugLog.Print("CheckLicense: CommunicationException {0}", ex.Message);
                _logger?.LogWarning("[CheckLicense] CommunicationException: {Message}", ex.Message);
                result.result = EnumExpirationDateResult.NetworkError;
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                ServiceDebugLog.Print("CheckLicense: HttpRequestException {0}", ex.Message);
                _logger?.LogWarning("[CheckLicense] HttpRequestException: {Message}", ex.Message);
                result.result = EnumExpirationDateResult.NetworkError;
            }
            catch (TimeoutException ex)
            {
                ServiceDebugLog.Print("CheckLicense: TimeoutException {0}", ex.Message);
                _logger?.LogWarning("[CheckLicense] TimeoutException: {Message}", ex.Message);
                result.result = EnumExpirationDateResult.NetworkError;
            }
            catch (Exception ex)
            {
                ServiceDebugLog.Print("CheckLicense: Exception {0}", ex.Message);
                _logger?.LogError(ex, "[CheckLicense] Exception: {Message}", ex.Message);
                // Anything not caught above is reported as Error; CheckLicenseAsync treats Error
                // like NetworkError and leaves the filter state unchanged.
                result.result = EnumExpirationDateResult.Error;
            }
            finally
            {
                if (lsv3 != null)
                {
                    try
                    {
                        // Closing a faulted WCF client throws, so a faulted one is aborted
                        // instead; if a graceful close fails for any other reason, the catch
                        // aborts it so the channel is still torn down.
                        if (lsv3.State == CommunicationState.Faulted)
                            lsv3.Abort();
                        else
                            await lsv3.CloseAsync();
                    }
                    catch
                    {
                        lsv3.Abort();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unlinks current license/installation from the License Server.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> UnlinkLicense(String guid = null)
        {
            // An empty string is treated the same as null and replaced by the stored installation
            // GUID.
            if (string.IsNullOrEmpty(guid))
            {
                // Используем Installation GUID, который сервер связывает с лицензией
                guid = FilterData.GetGuidInstallationString();
            }

            // An invalid GUID returns false without contacting the server.
            if (!FilterData.IsValidGuidInstallation(guid))
            {
                ServiceDebugLog.Print("UnlinkLicense: Invalid or missing installation GUID: '{0}'", guid);
                _logger?.LogWarning("[UnlinkLicense] Invalid or missing installation GUID: '{Guid}'", guid);
                return false;
            }

            ls.PublicLicensingServer1Client lsv3 = null;

            try
            {
                // Short timeouts bound how long an unlink can take: 5 s to open or close the
                // channel and 10 s each for sending and receiving.
                System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding
                {
                    MaxBufferSize = int.MaxValue,
                    ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max,
                    MaxReceivedMessageSize = 2147483647L,
                    AllowCookies = true,
                    SendTimeout = System.TimeSpan.FromSeconds(10),
                    ReceiveTimeout = System.TimeSpan.FromSeconds(10),
                    OpenTimeout = System.TimeSpan.FromSeconds(5),
                    CloseTimeout = System.TimeSpan.FromSeconds(5)
                };

                System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(LicenseServerAddress);

                lsv3 = new ls.PublicLicensingServer1Client(binding, address);

                // Привязка к инсталляции, снимаем все связи лицензий и этой инсталляции
                ls.RemoveInstallationAndLicenseLinkRequest1 request = new ls.RemoveInstallationAndLicenseLinkRequest1(new Guid(guid));
                ls.RemoveInstallationAndLicenseLinkResponse1 response = await lsv3.RemoveInstallationAndLicenseLinkAsync(request);

                // A null response or null result collapses to -1, which the return below counts as
                // failure.
                int code = response?.RemoveInstallationAndLicenseLinkResult?.Code ?? -1;
                string message = response?.RemoveInstallationAndLicenseLinkResult?.Message;

                // Codes 0 and 2 are both treated as success by the return below; every other code,
                // including -1, returns false.
                ServiceDebugLog.Print("UnlinkLicense: Guid = {0}, Code = {1}, Message = {2}", guid, code, message);
                _logger?.LogInformation("[UnlinkLicense] Unlinked installation {Guid}: Code={Code}, Message={Message}", guid, code, message);

                // Успешно, если удалось отвязать
                return code == 0 || code == 2;
            }
            catch (Exception ex)
            {
                // Every exception, network or otherwise, returns false; unlike GetExpirationDate,
                // this method has no separate network outcome.
                ServiceDebugLog.Print("UnlinkLicense: Exception {0}", ex.Message);
                _logger?.LogWarning(ex, "[UnlinkLicense] Exception while unlinking: {Message}", ex.Message);
                return false;
            }
            finally
            {
                if (lsv3 != null)
                {
                    try
                    {
                        // Uses the same close-or-abort handling as GetExpirationDate.
                        if (lsv3.State == CommunicationState.Faulted) lsv3.Abort(); else await lsv3.CloseAsync();
                    }
                    catch
                    {
                        lsv3.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Check license status
        /// </summary>
        /// <param name="state">Timer data</param>
        private static void CheckLicense(Object state)
        {
            // Fire and forget
            _ = CheckLicenseAsync();
        }

        /// <summary>
        /// The method is guarded twice: the static flag stops overlapping timer ticks in this
        /// process, and the named mutex stops a concurrent run in another process. Exceptions are
        /// caught inside because the timer callback discards the returned task.
        /// </summary>
        private static async System.Threading.Tasks.Task CheckLicenseAsync()
        {
            // Prevent multiple simultaneous executions
            if (Interlocked.Exchange(ref m_isChecking, 1) == 1)
            {
                // Exchange stores 1 and returns the previous value, so seeing 1 means another run
                // holds the flag; this return happens before the try, so it does not clear the
                // flag that the other run owns.
                return;
            }

            Mutex mutex = null;
            bool hasMutex = false;

            try
            {
                // Prevent multiple simultaneous executions between processes
                mutex = new Mutex(false, "CheckLicense_Mutex");
                try
                {
                    // A timeout of 0 makes this a non-blocking probe: if another process holds the
                    // mutex, the check is skipped until the next tick instead of waiting.
                    hasMutex = mutex.WaitOne(0, false);
                }
                catch (AbandonedMutexException)
                {
                    // An abandoned mutex is still acquired by this thread, so the run proceeds.
                    hasMutex = true;
                }

                if (!hasMutex)
                {
                    // Returning here still runs finally, which disposes the handle and clears the
                    // flag but does not release a mutex this run never got.
                    return;
                }

                String guidInstall = FilterData.GetGuidInstallationString();

                // An invalid installation GUID ends the run with no server call and no status
                // change.
                if (FilterData.IsValidGuidInstallation(guidInstall))
                {
                    GetExpirationDateResult result = await GetExpirationDate(guidInstall);
                    _logger?.LogInformation("[CheckLicense] License verification result: {Result}", result.result);

                    // Stop only when license is confirmed absent. For network/server/client errors
                    // keep the current filter state and retry on the next hourly check.
                    if (result.result == EnumExpirationDateResult.NoLicense)
                    {
                        _logger?.LogWarning("[CheckLicense] No active license found on server. Stopping filter.");
                        FilterStatusManager.SetStatus(FilterData.StatusFilter.Stop);
                    }
                    else if (result.result != EnumExpirationDateResult.Done)
                    {
                        // Error and NetworkError land here, as would WrongGuid and ClientDeleted,
                        // which GetExpirationDate does not produce.
                        _logger?.LogWarning("[CheckLicense] License check incomplete ({Result}). Preserving current filter status.", result.result);
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceDebugLog.Print("CheckLicense: Exception {0}", ex.Message);
                _logger?.LogError(ex, "[CheckLicense] CheckLicenseAsync exception: {Message}", ex.Message);
            }
            finally
            {
                if (hasMutex && mutex != null)
                {
                    // ReleaseMutex throws ApplicationException when the calling thread does not
                    // own the mutex; it is ignored so Dispose and the flag reset still run.
                    try { mutex.ReleaseMutex(); } catch (ApplicationException) { }
                }
                mutex?.Dispose();

                // The in-process flag is cleared last, after the mutex is released, so a new tick
                // cannot start while this run still holds the mutex.
                Interlocked.Exchange(ref m_isChecking, 0);
            }
        }

        /// <summary>
        /// Start license checking
        /// </summary>
        // Logger instance for .NET Core Web host
        public static void Start(Microsoft.Extensions.Logging.ILogger logger = null)
        {
            // Replaces the logger shared by every method here; passing null turns logging off
            // without affecting the checks.
            _logger = logger;

            // The first check comes 60 000 ms (one minute) after Start, then one every 3 600 000
            // ms (one hour).
            m_timerCheckLicense = new Timer(CheckLicense, null, 60 * 1000, 60 * 60 * 1000);
        }

        /// <summary>
        /// Stop license checking
        /// </summary>
        public static void Stop()
        {
            // Changing to Infinite only halts future ticks: a check already running completes, and
            // the timer object stays, so a later Start creates a new timer rather than resuming
            // this one.
            if (m_timerCheckLicense != null)
                m_timerCheckLicense.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
