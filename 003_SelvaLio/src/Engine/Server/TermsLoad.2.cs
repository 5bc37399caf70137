/*
 * Keeps a shared list of terms that a timer refreshes in the background, and uses it to test text
 * and to rewrite query parameters of URLs on a fixed set of search hosts. Start arms the timer,
 * and each tick runs LoadData. LoadData loads the local store, checks the installation identifier,
 * fetches terms through CategoryData and hands them to FixTerms, which swaps them in under the
 * write lock. IsContainsTerm and ReplaceTerm read the same arrays under the read lock and return
 * false if the lock is not taken within one second.
 */
using Microsoft.Extensions.Logging;

namespace SelvaLio.Engine.Server;

public static class TermsLoad
{
    /// <summary>
    /// Set once by SetLogger; while it is null, every log call is skipped through the
    /// null-conditional operator.
    /// </summary>
    private static ILogger? _logger = null;
    private static readonly int MAX_TIMEOUT_WRITE = 60_000;
    private static readonly int MAX_TIMEOUT_READ = 1_000;
    private static ReaderWriterLockSlim m_termsLock = new();
    private static NPITerms m_npiTerms;
    private static string[] hosts = new string[]
	{
		"ya.ru", "yandex.ru", "google.ru", "google.com", "mail.ru", "rambler.ru", "bing.com", "yahoo.com"
	};
    private static System.Threading.Timer? m_timerTermLoad = null;

    public static void SetLogger(ILogger logger)
    {
        if (_logger == null)
            _logger = logger;
    }

    public static void LoadData(object? state)
    {
        try
        {
            using (Mutex multi = new Mutex(false, "TermsLoad_Mutex"))
            {
                // A zero timeout makes the wait non-blocking, so a tick that finds the named mutex
                // held by another thread or process returns at once instead of queueing.
                if (!multi.WaitOne(0))
                {
                    return;
                }

                try
                {
                    if (!LocalDB.Load())
                        return;

                    string? guidInstallation = FilterData.GetGuidInstallation();
                    if (!FilterData.IsValidGuidInstallation(guidInstallation))
                    {
                        _logger?.LogError("[IsValidGuidInstallation] GUIDInstall: {0}", guidInstallation);
                        return;
                    }
                    // Zero is passed on every call, and the version reported back in
                    // termsVersionLoad is what gets stored.
                    Int64 termsVersion = 0;
                    _logger?.LogInformation("[GetTermsFromOSF] guidInstall: {0}", guidInstallation);
                    TermsInfoClass[]? termsInfo = CategoryData.GetTermsFromOSF(guidInstallation, termsVersion, out Int64 termsVersionLoad);
                    if (termsInfo != null)
                    {
                        FixTerms(termsInfo!);
                        LocalDB.SetTermsVersion(termsVersionLoad);
                        LocalDB.Save();
                        _logger?.LogInformation("[GetTermsFromOSF] count: {0}", termsInfo.Length);
                    }
                    else
                    {
                        _logger?.LogError("[GetTermsFromOSF]");
                        return;
                    }
                }
                finally
                {
                    multi.ReleaseMutex();
                }
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError("[GetTermsFromOSF] Exception: {0}", ex.Message);
        }
    }

    private static void FixTerms(TermsInfoClass[] termsInfo)
    {
        if (m_termsLock.TryEnterWriteLock(MAX_TIMEOUT_WRITE))
        {
            try
            {
                // An empty or null result leaves the previously loaded arrays untouched.
                if (termsInfo != null && termsInfo.Length > 0)
                {
                    m_npiTerms.npiTerms = new string[termsInfo.Length];
                    m_npiTerms.npiTermsClear = new string[termsInfo.Length];
                    int i = 0;
                    foreach (var term in termsInfo)
                    {
                        m_npiTerms.npiTerms[i] = term.m_term;
                        // Both ends are stripped of '*' and '!', so "*word!" becomes "word". The
                        // raw form goes to ReplaceParameters and the stripped form to
                        // IsContainsTerm.
                        m_npiTerms.npiTermsClear[i] = term.m_term.Trim(new Char[] { '*', '!' });
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError("[FixTerms] Exception: {0}", ex.Message);
            }
            finally
            {
                m_termsLock.ExitWriteLock();
            }
        }
    }

    public static bool IsContainsTerm(string input)
    {
        if (m_termsLock.TryEnterReadLock(MAX_TIMEOUT_READ))
        {
            try
            {
                if (m_npiTerms.npiTermsClear != null && m_npiTerms.npiTermsClear.Length > 0)
                {
                    foreach (string term in m_npiTerms.npiTermsClear)
                    {
                        // The match is a case-insensitive substring test. An entry that trimmed to
                        // "" matches any input, because IndexOf returns 0 for an empty value.
                        if (input.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            return true;
                        }
                    }
                }
            }
            finally
            {
                // Runs even on the early return true, so the read lock is always released.
                m_termsLock.ExitReadLock();
            }
        }
        return false;
    }

    public static bool ReplaceTerm(ref Uri uri)
    {
        bool isChange = false;
		foreach (string host in hosts)
		{
			if (uri.Host.Contains(host, StringComparison.OrdinalIgnoreCase))
			{
				if (m_termsLock.TryEnterReadLock(MAX_TIMEOUT_READ))
				{
					try
					{
						if (m_npiTerms.npiTerms != null)
						{
							// Replacements go to a copy, and the caller's uri is swapped only when
							// at least one term changed it.
							Uri newUri = new Uri(uri.AbsoluteUri);
                            foreach (string term in m_npiTerms.npiTerms)
							    if (newUri.ReplaceParameters(term, ref newUri))
								    isChange = true;
							if (isChange)
								uri = newUri;
						}
					}
					finally
					{
						m_termsLock.ExitReadLock();
					}
				}
				break;
			}
		}
		return isChange;
    }

    public static void Start(ILogger logger)
    {
        SetLogger(logger);
        // The first load runs after 15 seconds, then once every hour (3,600,000 ms).
        m_timerTermLoad = new Timer(LoadData, null, 15000, 3600000);
    }

    public static void Stop()
    {
        m_timerTermLoad?.Change(Timeout.Infinite, Timeout.Infinite);
    }

    /// <summary>
    /// Holds the two parallel arrays, which share an index: npiTermsClear[i] is npiTerms[i]
    /// trimmed.
    /// </summary>
    private struct NPITerms
    {
        public string[]? npiTerms;
        public string[]? npiTermsClear;
    };
}
