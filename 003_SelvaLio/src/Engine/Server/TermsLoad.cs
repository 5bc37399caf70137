/*
 * Keeps a process-wide list of filter terms, uses it to test text, and rewrites search-engine
 * URLs. Start loads terms from the local store, or from categories.xml when the library has no
 * GetTerms entry point, then starts a timer whose LoadData callback fetches newer terms from the
 * server under a named mutex. FixTerms replaces the shared arrays under a write lock.
 * IsContainsTerm and ReplaceTerm read them under a read lock with a short timeout, and report no
 * match or no change when that lock is not obtained. ForceSafeSearch and ExactMatchSearch add
 * per-engine query parameters and do not depend on the terms.
 */
using Grpc.Core;
using Microsoft.Extensions.Logging;
using SelvaLio.Engine.Server;
using SelvaLio.Helpers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;

namespace SelvaLio.Engine.Server
{
  public static class TermsLoad
  {
    static ILogger? _logger = null;

    /// <summary>
    /// Only the first logger is kept, so later calls, including a second Start, leave the original
    /// logger in place.
    /// </summary>
    public static void SetLogger(ILogger logger)
    {
      if (_logger == null)
      {
        _logger = logger;
      }
    }

    /// <summary>
    /// Lock timeouts in milliseconds: a writer waits up to 60 s and a reader up to 1 s.
    /// </summary>
    static readonly int MAX_TIMEOUT_WRITE = 60000;
    static readonly int MAX_TIMEOUT_READ = 1000;
    /// <summary>
    /// The two arrays are index-aligned. npiTerms holds the raw terms used for URL replacement, and
    /// npiTermsClear holds the same terms with '*' and '!' trimmed from both ends, used for
    /// substring matching.
    /// </summary>
    private struct NPITerms
    {
      public string[]? npiTerms;
      public string[]? npiTermsClear;
    }

    /// <summary>
    /// Null arrays mean nothing has been loaded yet, which LoadData checks before its first server
    /// fetch.
    /// </summary>
    private static NPITerms m_npiTerms;
    private static ReaderWriterLockSlim m_termsLock = new ReaderWriterLockSlim();

    /// <summary>
    /// Loads the terms for "user". A null result or any exception leaves the previously loaded
    /// terms untouched, and exceptions are only logged.
    /// </summary>
    public static void LoadTermsFromDB()
    {
      try
      {
        TermsInfoClass[]? termsInfo = null;
        try
        {
          termsInfo = CategoryData.GetTerms("user");
        }
        catch (EntryPointNotFoundException)
        {
          // Библиотека может быть старой сборкой без метода GetTerms — читаем categories.xml.
          termsInfo = LoadTermsFromCategoriesXmlFallback();
        }
        if (termsInfo != null)
        {
          FixTerms(termsInfo);
          ServiceDebugLog.Print("[LoadTermsFromDB] count: {0}", termsInfo.Length);
          _logger?.LogInformation("[LoadTermsFromDB] count: {0}", termsInfo.Length);
        }
      }
      catch (Exception exp)
      {
        ServiceDebugLog.Print("LoadTermsFromDB: Exception {0}", exp.Message);
        _logger?.LogError("[LoadTermsFromDB] Exception: {0}", exp.Message);
      }
    }

    /// <summary>Чтение терм из categories.xml (если нет метода в библиотеке).</summary>
    private static TermsInfoClass[]? LoadTermsFromCategoriesXmlFallback()
    {
      try
      {
        // Если в текущем каталоге файла нет — ищем рядом со службой.
        string xmlPath = "categories.xml";
        if (!System.IO.File.Exists(xmlPath))
        {
          string beside = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "categories.xml");
          if (System.IO.File.Exists(beside))
            xmlPath = beside;
          else
            return null;
        }
        // Collects the category IDs from the user's policy. A category whose guid is in this set
        // is skipped below, so its terms are not loaded, while categories without a parseable guid
        // are always read.
        var userData = ProfileData.GetPolicyByUser("user");
        var allowedCategoryGuids = new HashSet<int>();
        if (!string.IsNullOrEmpty(userData.guid))
        {
          var listPolicyCategories = CategoryData.GetListPolicyCategories(userData.guid);
          if (listPolicyCategories != null)
          {
            foreach (var cat in listPolicyCategories)
              allowedCategoryGuids.Add(cat.m_Cuid);
          }
        }
        XDocument document = XDocument.Load(xmlPath);
        var termsList = new List<TermsInfoClass>();
        // Descendants finds category elements at any depth, but only direct term children are
        // read, and terms with a missing or empty name are dropped.
        foreach (var categoryNode in document.Descendants("category"))
        {
          var guidAttr = categoryNode.Attribute("guid");
          if (guidAttr != null && int.TryParse(guidAttr.Value, out int categoryGuid))
          {
            if (allowedCategoryGuids.Contains(categoryGuid))
              continue;
          }
          foreach (var termNode in categoryNode.Elements("term"))
          {
            var nameAttr = termNode.Attribute("name")?.Value;
            if (!string.IsNullOrEmpty(nameAttr))
              termsList.Add(new TermsInfoClass { m_term = nameAttr! });
          }
        }
        // When nothing matches this returns an empty array, not null, so FixTerms still runs and
        // clears both arrays to length zero.
        return termsList.ToArray();
      }
      catch (Exception ex)
      {
        _logger?.LogError("[LoadTermsFromCategoriesXmlFallback] Exception: {0}", ex.Message);
        return null;
      }
    }

    /// <summary>
    /// Timer callback. WaitOne(0) does not wait, so if another holder of the same named mutex is
    /// running, this tick is skipped rather than queued.
    /// </summary>
    public static void LoadData(object? state = null)
    {
      try
      {
        using (Mutex mutex = new Mutex(false, "TermsLoad_Mutex"))
        {
          if (mutex.WaitOne(0) == false)
          {
            // Another instance is already running
            return;
          }

          try
          {
            // When nothing is loaded yet, the local terms are read first so filtering works even
            // if the server fetch below fails.
            if (m_npiTerms.npiTerms == null) { LoadTermsFromDB(); }

            if (LocalDB.Load() == false) { return; }

            string guidInstall = FilterData.GetGuidInstallationString();
            if (FilterData.IsValidGuidInstallation(guidInstall) == false)
            {
              _logger?.LogError("[IsValidGuidInstallation] GUIDInstall: {0}", guidInstall);
              return;
            }

            // The stored version is sent to the server. newVer is saved only when terms arrive, so
            // after a null response the next tick asks again with the same version.
            long lastVer = LocalDB.GetTermsVersion();

            ServiceDebugLog.Print("[GetTermsFromOSF] guidInstall: {0}", guidInstall);
            _logger?.LogInformation("[GetTermsFromOSF] guidInstall: {0}", guidInstall);

            TermsInfoClass[]? termsInfo = CategoryData.GetTermsFromOSF(guidInstall, lastVer, out long newVer);

            if (termsInfo != null)
            {
              // FixTerms replaces both arrays whole, so the local store is read first and the
              // server terms are set last.
              LoadTermsFromDB();
              FixTerms(termsInfo);
              LocalDB.SetTermsVersion(newVer);
              LocalDB.Save();

              ServiceDebugLog.Print("[GetTermsFromOSF] count: {0}", termsInfo.Length);
              _logger?.LogInformation("[GetTermsFromOSF] count: {0}", termsInfo.Length);
            }
            else
            {
              _logger?.LogInformation("[GetTermsFromOSF] is empty");
              return;
            }
          }
          finally
          {
            // The release sits in the inner finally, so it also runs on each early return, and it
            // is reached only after WaitOne succeeded, because releasing an unowned mutex throws.
            mutex.ReleaseMutex();
          }
        }

      }
      catch (Exception exp)
      {
        ServiceDebugLog.Print("GetTermsFromOSF: Exception {0}", exp.Message);
        _logger?.LogError("[GetTermsFromOSF] Exception: {0}", exp.Message);
      }
    }

    private static void FixTerms(TermsInfoClass[]? termsInfo)
    {
      // If the write lock is not obtained within 60 s, the incoming terms are dropped and the old
      // arrays stay.
      if (m_termsLock.TryEnterWriteLock(MAX_TIMEOUT_WRITE))
      {
        try
        {
          if (termsInfo != null)
          {
            m_npiTerms.npiTerms = new string[termsInfo.Length];
            m_npiTerms.npiTermsClear = new string[termsInfo.Length];
            int outIndex = 0;
            foreach (var termInfo in termsInfo)
            {
              m_npiTerms.npiTerms[outIndex] = termInfo.m_term;
              // For example "*casino!" becomes "casino". Only the ends are trimmed, so "a*b" stays
              // as it is.
              m_npiTerms.npiTermsClear[outIndex] = termInfo.m_term.Trim(new char[] { '*', '!' });
              outIndex++;
            }
          }
        }
        catch (Exception exp)
        {
          _logger?.LogError("[FixTerms] Exception: {0}", exp.Message);
        }
        finally { m_termsLock.ExitWriteLock(); }
      }
    }

    /// <summary>
    /// Returns true on the first cleaned term found in input. It returns false when there are no
    /// terms or when the read lock is not obtained within 1 s.
    /// </summary>
    public static bool IsContainsTerm(string input)
    {
      if (m_termsLock.TryEnterReadLock(MAX_TIMEOUT_READ))
      {
        try
        {
          if (m_npiTerms.npiTermsClear != null && m_npiTerms.npiTermsClear.Length != 0)
          {
            foreach (var term in m_npiTerms.npiTermsClear)
            {
              // Ordinal and case-insensitive, so "BuyCasinoNow" matches "casino". A term made only
              // of '*' and '!' trims to an empty string, which IndexOf finds at 0, so it matches
              // every input.
              if (input.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
              {
                return true;
              }
            }
          }
        }
        finally { m_termsLock.ExitReadLock(); }
      }

      return false;
    }

    /// <summary>
    /// Hosts are matched by substring, so "mail.ru" also matches "e.mail.ru".
    /// </summary>
    private static string[] hosts = { "ya.ru", "yandex.ru", "google.ru", "google.com", "mail.ru", "rambler.ru", "bing.com", "yahoo.com" };

    // Replace terms in search URLs. Returns true if the URI was changed.
    public static bool ReplaceTerm(ref Uri uri)
    {
      bool changed = false;
      foreach (var host in hosts)
      {
        // Only the first matching host is processed, and the break below ensures the query is
        // rewritten at most once.
        if (uri.Host.Contains(host, StringComparison.OrdinalIgnoreCase))
        {
          if (m_termsLock.TryEnterReadLock(MAX_TIMEOUT_READ))
          {
            try
            {
              // This return still passes through the finally, so the read lock is released.
              if (m_npiTerms.npiTerms == null || m_npiTerms.npiTerms.Length == 0) { return changed; }

              var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
              for (int paramIndex = 0; paramIndex < query.Count; paramIndex++)
              {
                var originalValue = query.Get(paramIndex);
                if (string.IsNullOrEmpty(originalValue))
                  continue;

                string currentValue = originalValue!;
                bool paramChanged = false;

                // Применяем все термы
                foreach (var term in m_npiTerms.npiTerms)
                {
                  // The terms are applied in order to the progressively replaced value, so each
                  // later term sees the result of the earlier replacements.
                  if (UrlExtensions.ReplaceTermInValue(currentValue, term, out string newValue, '*'))
                  {
                    currentValue = newValue;
                    paramChanged = true;
                    changed = true;
                  }
                }

                if (paramChanged)
                {
                  query[query.GetKey(paramIndex)] = currentValue;
                }
              }

              if (changed)
              {
                uri = new Uri(uri.AbsoluteUriExcludingQuery() + "?" + query.ToString());
              }
            }
            finally { m_termsLock.ExitReadLock(); }
          }
          break;
        }
      }
      // Returns false when no host matched, no term applied, or the read lock timed out.
      return changed;
    }
    // Append parameter to query if not already present (case-insensitive value check).
    private static bool AppendParam(ref Uri uri, string param, string value)
    {
      // Returns false when the parameter already has this value in any letter case. A missing or
      // different value is passed to SetParameter.
      var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
      string? cur = query[param];
      if (string.Equals(cur, value, StringComparison.OrdinalIgnoreCase))
        return false;
      uri = uri.SetParameter(param, value);
      return true;
    }

    // Enforce Safe Search for supported search engines.
    public static bool ForceSafeSearch(ref Uri uri)
    {
      string host = uri.Host;
      // Hosts are checked in this order with substring matching, as in ReplaceTerm. Any other host
      // is left unchanged.
      if (host.Contains("yandex.ru", StringComparison.OrdinalIgnoreCase) || host.Contains("ya.ru", StringComparison.OrdinalIgnoreCase))
        return AppendParam(ref uri, "family", "yes");
      else if (host.Contains("google.com", StringComparison.OrdinalIgnoreCase) || host.Contains("google.ru", StringComparison.OrdinalIgnoreCase))
        return AppendParam(ref uri, "safe", "active");
      else if (host.Contains("yahoo.com", StringComparison.OrdinalIgnoreCase))
        return AppendParam(ref uri, "vm", "r");
      else if (host.Contains("bing.com", StringComparison.OrdinalIgnoreCase))
        return AppendParam(ref uri, "adlt", "strict");
      return false;
    }

    // Строгий поиск: не исправлять запрос / точная выдача.
    public static bool ExactMatchSearch(ref Uri uri)
    {
      string host = uri.Host;
      bool anyChanged = false;
      // The non-short-circuit |= makes every AppendParam call run, even after an earlier one
      // reports a change.
      if (host.Contains("yandex.ru", StringComparison.OrdinalIgnoreCase) || host.Contains("ya.ru", StringComparison.OrdinalIgnoreCase))
      {
        anyChanged |= AppendParam(ref uri, "noreask", "1");
        anyChanged |= AppendParam(ref uri, "nomisspell", "1");
      }
      else if (host.Contains("google.com", StringComparison.OrdinalIgnoreCase) || host.Contains("google.ru", StringComparison.OrdinalIgnoreCase))
      {
        var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
        // "safe" is set only when absent, so a safe=active added by ForceSafeSearch is kept.
        if (string.IsNullOrEmpty(query["safe"]))
          anyChanged |= AppendParam(ref uri, "safe", "vss");
        anyChanged |= AppendParam(ref uri, "npfr", "1"); // без исправлений
        anyChanged |= AppendParam(ref uri, "tbs", "li:1"); // точные фразы
      }
      return anyChanged;
    }

    public static void Start(ILogger logger)
    {
      SetLogger(logger);
      LoadTermsFromDB();

      // The first run comes after 60*1000/4 = 15000 ms and then repeats every 3600000 ms, once an
      // hour.
      m_timerTermLoad = new System.Threading.Timer(LoadData, null, 60 * 1000 / 4, 60 * 60 * 1000);
    }

    public static void Stop()
    {
      // The timer is paused, not disposed, so a callback already running still finishes.
      m_timerTermLoad?.Change(Timeout.Infinite, Timeout.Infinite);
    }

    static System.Threading.Timer? m_timerTermLoad = null;
  }
}
