using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using SelvaLio.Engine.Entities;
using SelvaLio.Helpers;

namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// Monitoring of updates
    /// </summary>
    public static class Updater
    {
        private const int CHECK_UPDATE_INTERVAL_MIN = 60; // min
        private const int FIRST_CHECK_DELAY_SEC = 120; // sec
        private const int TRAY_EXIT_DELAY_SEC = 5; // sec

        private const string UPDATE_FILENAME_PREFIX = "upd";
        private const string UPDATE_FILENAME_SEPARATOR = "_";

        private static string UpdatesDir =>
            Path.Combine(AppContext.BaseDirectory, "Updates");

        private static string StateFile =>
            Path.Combine(UpdatesDir, "update.xml");

        // SOAP action for OSF web service (SelvaLio.OSF)
        private const string SoapActionGetUpdates =
            "http://gate.example/OSF/WebOSF/GetUpdates";

        private static readonly object _lock = new object();
        private static Microsoft.Extensions.Logging.ILogger? _logger = null;
        private static Timer? _timer = null;

        private static UpdateStateData _data = new UpdateStateData();
        private static int _progress = -1;   // -1 - no progress, 0..100 - percentage


        /// <summary>
        /// Current state
        /// </summary>
        public static UpdateState State
        {
            get { lock (_lock) return _data.State; }
        }

        /// <summary>
        /// Update info
        /// </summary>
        public static UpdateStateData Current
        {
            get
            {
                // This returns a copy, so callers cannot change the shared state.
                lock (_lock)
                    return new UpdateStateData
                    {
                        Version = _data.Version,
                        IsCritical = _data.IsCritical,
                        DownloadLink = _data.DownloadLink,
                        State = _data.State,
                        FileName = _data.FileName
                    };
            }
        }

        /// <summary>
        /// Download progress: -1 - no progress, 0..100 - percentage
        /// </summary>
        public static int Progress => _progress;

        /// <summary>
        /// Start monitoring
        /// </summary>
        public static void Start(Microsoft.Extensions.Logging.ILogger logger)
        {
            // Only the first logger passed in is kept.
            if (_logger == null)
                _logger = logger;

            try
            {
                Directory.CreateDirectory(UpdatesDir);
                Load();
                // This must run after Load, since it acts on the state read from disk.
                RecoverAfterRestart();
            }
            catch (Exception ex)
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Error,
                    "[Updater.Start] Exception: {0}", ex.Message);
            }

            // The timer is created even if the setup above failed. First check after 120 * 1000
            // ms, then every 60 * 60 * 1000 = 3,600,000 ms.
            _timer = new Timer(OnTimer, null, FIRST_CHECK_DELAY_SEC * 1000,
                CHECK_UPDATE_INTERVAL_MIN * 60 * 1000);
        }

        /// <summary>
        /// Stop monitoring
        /// </summary>
        public static void Stop()
        {
            // This only pauses the timer. A download or install task that is already running
            // carries on.
            if (_timer != null)
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Convert raw integer version to a readable string looks like "12.0.2806.25"
        /// </summary>
        /// <param name="rawVersion"></param>
        /// <returns></returns>
        public static string FormatVersion(int rawVersion)
        {
            // Zero or a negative value gives an empty string.
            if (rawVersion <= 0)
                return string.Empty;

            var cv = new ClientVersion(rawVersion);

            if (cv.OldStyle)
                return cv.ToString();

            return $"{cv.Major}.{cv.Minor}.{cv.Revision}.{cv.Build}";
        }

        private static int GetFullVersion(out int typeCF)
        {
            FilterData.GetVersionDraroVia(out int version, out typeCF);

            // If DisplayVersion contains build number then fill the lowest byte of version from it
            string? display = FilterData.GetVersionDisplayDraroViaString();
            int dot = display?.LastIndexOf('.') ?? -1;

            // Example: a raw version of 0x12345600 with a display value ending in ".25" becomes
            // 0x12345619. A missing dot, a non-numeric tail or a tail above 255 fails
            // byte.TryParse, which leaves the version unchanged and logs a warning.
            if (dot >= 0 && byte.TryParse(display!.Substring(dot + 1), out byte build))
                version = (version & ~0xFF) | build;
            else
                Log(Microsoft.Extensions.Logging.LogLevel.Warning,
                    "[Updater] Не удалось получить номер сборки из версии '{0}'", display);

            return version;
        }

        /// <summary>
        /// Request update information from the server.
        /// force = true: user requested the check manually
        /// force = false: the check ran automatically
        /// </summary>
        /// <returns>true: there is an update on the server or it is already downloading/downloaded/awaiting confirmation</returns>
        public static bool CheckForUpdates(bool force)
        {
            var state = State;

            // If update is already downloading/downloaded, do not start it again
            // If installing is in progress, do not interrupt it
            if (IsInProgress(state))
                return state != UpdateState.Installing;

            int version = GetFullVersion(out int typeCF);

            var reply = GetLastUpdate(typeCF, version);

            if (reply == null)
                return false;

            var onServer = new ClientVersion(reply.Version);
            var current = new ClientVersion(version);

            // A reply without UpdateInfo has an empty link, so it always ends here.
            if (onServer <= current || string.IsNullOrEmpty(reply.DownloadLink))
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Information,
                    "[CheckForUpdates] Обновлений нет (текущая: {0}, на сервере: {1})",
                    version, reply.Version);
                return false;
            }

            // The state was read without holding the lock and the server call took time, so the
            // checks are repeated here under the lock before anything is overwritten.
            lock (_lock)
            {
                // Re-check that the update is not already in progress (race condition)
                if (IsInProgress(_data.State))
                    return true;

                // If the user is already waiting for confirmation, do not change the state
                // (user confirmation for the update already received, anyway)
                if (_data.State == UpdateState.Confirmation &&
                    !reply.IsCritical && // If the update is critical, we still need to save the state as Downloading
                    reply.Version <= _data.Version) // If the update version stay the same, we keep the state as Confirmation
                    return true;

                // If the update is not forced, we keep the previous state.
                // Server can temporarily return 'no updates' until failed update is removed,
                // while in reality IIS update is not installed yet (e.g after an application server crash)
                if (!force && 
                    !reply.IsCritical && // If the update is critical, we keep the previous state.
                    _data.State == UpdateState.Cancelled && // The update was previously cancelled
                    reply.Version <= _data.Version) // The update version is the same as previously seen
                    return true;

                Log(Microsoft.Extensions.Logging.LogLevel.Information,
                    "[CheckForUpdates] Найдено обновление {0}, критическое: {1}",
                    reply.Version, reply.IsCritical);

                // A critical update goes straight to Downloading and starts below. A non-critical
                // one waits at Confirmation until Confirm(true) is called.
                SetState(reply, reply.IsCritical ? UpdateState.Downloading : UpdateState.Confirmation);
            }

            // If the update is critical, then download and install it automatically even in the case of the new automatic update checks
            if (reply.IsCritical)
                Task.Run(() => DownloadAndInstall());

            return true;
        }

        private static bool IsInProgress(UpdateState state) =>
            state == UpdateState.Downloading ||
            state == UpdateState.Downloaded ||
            state == UpdateState.Installing;

        /// <summary>
        /// Confirm or cancel update in process (when user is asked for confirmation)
        /// </summary>
        /// <param name="accept">true - download the update, false - cancel the update</param>
        public static void Confirm(bool accept)
        {
            lock (_lock)
            {
                if (_data.State != UpdateState.Confirmation)
                    return;

                // The state is saved inside the lock, so the file matches memory before the
                // download task starts.
                _data.State = accept ? UpdateState.Downloading : UpdateState.Cancelled;
                Save();
            }

            Log(Microsoft.Extensions.Logging.LogLevel.Information,
                "[ConfirmUpdate] accept: {0}", accept);

            if (accept)
                Task.Run(() => DownloadAndInstall());
        }

        private static void OnTimer(object? state)
        {
            try
            {
                CheckForUpdates(force: false);
            }
            catch (Exception ex)
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Error,
                    "[Updater.OnTimer] Exception: {0}", ex.Message);
            }
        }

        private static void RecoverAfterRestart()
        {
            // Current is a copy, so the SetState calls below do not change this snapshot.
            var state = Current;

            // State.Version - update version (what we intend to install), not current version
            int version = GetFullVersion(out _);

            // States without a case here, such as Confirmation, Error and DownloadError, stay as
            // loaded.
            switch (state.State)
            {
                case UpdateState.Installing:
                    // If the installed version matches the update version, the update is installed successfully
                    // Otherwise, the update is not installed successfully or not installed at all
                    if (new ClientVersion(version) >= new ClientVersion(state.Version))
                    {
                        Log(Microsoft.Extensions.Logging.LogLevel.Information,
                            "[Updater] Обновление {0} установлено", state.Version);
                        DeleteUpdateFiles();
                        // An empty UpdateStateData clears the version, link and file name, so the
                        // next check starts from scratch.
                        SetState(new UpdateStateData(), UpdateState.Cancelled);
                    }
                    else
                    {
                        Log(Microsoft.Extensions.Logging.LogLevel.Error,
                            "[Updater] Обновление {0} не установлено, текущая версия {1}",
                            state.Version, version);
                        SetState(state, UpdateState.Error);
                    }
                    StartTray();
                    break;

                case UpdateState.Downloading:
                    // The download was interrupted by a restart
                    SetState(new UpdateStateData(), UpdateState.Cancelled);
                    break;

                case UpdateState.Downloaded:
                    // We have the update file downloaded; if it was critical, install it now.
                    // Otherwise, we still have confirmation which needs to be asked from the user after restart
                    if (state.IsCritical)
                        Task.Run(() => Install());
                    else
                        SetState(state, UpdateState.Confirmation);
                    break;

                case UpdateState.Cancelled:
                    // Clean up critical update state if it was cancelled (e.g. by service restart)
                    if (state.IsCritical)
                        SetState(new UpdateStateData(), UpdateState.Cancelled);
                    break;
            }
        }

        private static UpdateStateData? GetLastUpdate(int clientType, int clientVersion)
        {
            XElement? info = null;

            try
            {
                // A missing child gives an empty string. A missing Version then parses to 0 and a
                // missing Critical means non-critical.
                static string GetVal(string name, ref XElement info) =>
                    info.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value?.Trim() ?? string.Empty;

                // clientType and clientVersion are ints, so interpolating them needs no XML
                // escaping.
                string request =
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                    "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                    "<soap:Body>" +
                    "<GetUpdates xmlns=\"http://gate.example/OSF\">" +
                    $"<clientType>{clientType}</clientType>" +
                    $"<clientVersion>{clientVersion}</clientVersion>" +
                    "</GetUpdates>" +
                    "</soap:Body>" +
                    "</soap:Envelope>";

                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
                using var content = new StringContent(request, Encoding.UTF8, "text/xml");

                content.Headers.Add("SOAPAction", SoapActionGetUpdates);

                // This blocks the calling thread for up to the 60-second timeout.
                using var reply = client.PostAsync(ActivityReporter.OsfServiceUrl, content)
                    .GetAwaiter().GetResult();

                // A non-success status throws, and the catch below turns that into null.
                reply.EnsureSuccessStatusCode();

                string body = reply.Content.ReadAsStringAsync()
                    .GetAwaiter().GetResult();

                var doc = XDocument.Parse(body);

                // <GetUpdatesResult> contains a return code of the operation (0 = success)
                var result = doc.Descendants()
                    .FirstOrDefault(e => e.Name.LocalName == "GetUpdatesResult");

                // A missing result element or any text other than "0" is treated as failure and
                // gives null, so nothing changes.
                if (result == null || result.Value.Trim() != "0")
                {
                    Log(Microsoft.Extensions.Logging.LogLevel.Warning,
                        "[GetLastUpdate] GetUpdatesResult: {0}", result?.Value ?? "<нет>");
                    return null;
                }

                // <UpdateInfo> xml node  with update info; child element missing/empty = no new updates
                info = doc.Descendants()
                    .FirstOrDefault(e => e.Name.LocalName == "UpdateInfo");

                // Version 0 with an empty link is what CheckForUpdates treats as "no update".
                if (info == null)
                    return new UpdateStateData { Version = 0 };

                _ = int.TryParse(GetVal("Version", ref info), out int version);

                return new UpdateStateData
                {
                    Version = version,
                    IsCritical = GetVal("Critical", ref info).Equals("true", StringComparison.OrdinalIgnoreCase),
                    DownloadLink = GetVal("FileLink", ref info)
                };
            }
            catch (Exception ex)
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Error,
                    "[GetLastUpdate] Exception: {0}", ex.Message);
                return null;
            }
        }


        private static void DownloadAndInstall()
        {
            if (Download())
                Install();
        }

        /// <summary>
        /// Download update file from the server and save to Updates directory
        /// </summary>
        private static bool Download()
        {
            var state = Current;
            // The temporary name never matches the upd_* pattern. The file gets its final name
            // only after its type is known, so a partial or rejected download is never installed
            // or cleaned up as an update.
            string path = Path.Combine(UpdatesDir, "download.tmp");

            try
            {
                // This is saved before any network I/O, so a restart mid-download shows up in
                // RecoverAfterRestart as an interrupted download.
                SetState(state, UpdateState.Downloading);
                _progress = 0;
                Directory.CreateDirectory(UpdatesDir);

                using var client = new HttpClient { Timeout = TimeSpan.FromMinutes(30) };

                string? extension;
                string contentType;

                // ResponseHeadersRead lets the headers be checked first and the body be streamed
                // to disk without buffering the whole installer in memory.
                using (var reply = client.GetAsync(state.DownloadLink, HttpCompletionOption.ResponseHeadersRead)
                    .GetAwaiter().GetResult())
                {
                    reply.EnsureSuccessStatusCode();

                    // Server can return an error (HTML, XML, JSON...) with a wrong HTTP code
                    // and without a file name. Such file must not be downloaded .
                    contentType = reply.Content.Headers.ContentType?.MediaType ?? string.Empty;
                    if (contentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
                    {
                        string error = reply.Content
                            .ReadAsStringAsync()
                            .GetAwaiter().GetResult().Trim();

                        throw new InvalidDataException(error.Length > 500 ? error.Substring(0, 500) : error);
                    }

                    // File type determined from the name of the file or the link
                    // Supported installers ".msi" and ".exe" only
                    extension = GetExtension(reply, state.DownloadLink);

                    // A missing Content-Length gives 0, and progress then stays at -1 for the
                    // whole download.
                    long contentLength = reply.Content.Headers.ContentLength ?? 0;

                    using (var src = reply.Content.ReadAsStream())
                    using (var dst = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        var buffer = new byte[81920];
                        long total = 0;
                        int bytes;

                        while ((bytes = src.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            dst.Write(buffer, 0, bytes);
                            total += bytes;
                            // Example: 40,960,000 of 81,920,000 bytes gives 50. The product total
                            // * 100 is computed as a long, so it does not overflow.
                            _progress = contentLength > 0 ? (int)(total * 100 / contentLength) : -1;
                        }
                    }
                }

                // If we cannot determine the file type - then try to detect it from the content
                extension ??= DetectExtension(path);

                if (extension == null)
                    throw new InvalidDataException(
                        $"Неподдерживаемый тип файла обновления (Content-Type: {(string.IsNullOrEmpty(contentType) ? "<нет>" : contentType)}, ссылка: {state.DownloadLink})");

                string file =
                    Path.Combine(UpdatesDir, UPDATE_FILENAME_PREFIX + UPDATE_FILENAME_SEPARATOR +
                    state.Version + extension);

                // Overwriting replaces a file left over from an earlier download of the same
                // version.
                File.Move(path, file, true);

                lock (_lock)
                {
                    _data.FileName = file;
                }

                // Current now includes the FileName set just above, so the file name is saved
                // together with Downloaded.
                SetState(Current, UpdateState.Downloaded);

                Log(Microsoft.Extensions.Logging.LogLevel.Information,
                    "[DownloadUpdate] Загружено: {0}", file);

                return true;
            }
            catch (Exception ex)
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Error,
                    "[DownloadUpdate] Exception: {0}", ex.Message);

                // Errors here are ignored so that DownloadError is still recorded.
                try { File.Delete(path); } catch { }

                SetState(state, UpdateState.DownloadError);

                return false;
            }
            finally
            {
                // Progress is reset to -1 on both success and failure.
                _progress = -1;
            }
        }

        /// <summary>
        /// Install update
        /// </summary>
        private static void Install()
        {
            var state = Current;

            try
            {
                // The file is checked before the state becomes Installing, so a missing file ends
                // in Error rather than in a lasting Installing state.
                if (string.IsNullOrEmpty(state.FileName) || !File.Exists(state.FileName))
                    throw new FileNotFoundException("Файл обновления не найден", state.FileName);

                // Installing is saved before the installer starts. If the service restarts during
                // the install, RecoverAfterRestart decides the outcome by comparing versions.
                SetState(state, UpdateState.Installing);

                // This waits 5 seconds after Installing is saved and before the installer is
                // launched.
                Thread.Sleep(TRAY_EXIT_DELAY_SEC * 1000);

                var psi = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                if (Path.GetExtension(state.FileName).Equals(".msi", StringComparison.OrdinalIgnoreCase))
                {
                    string log = Path.ChangeExtension(state.FileName, ".log");

                    psi.FileName = "msiexec.exe";
                    // /qn runs without UI and /norestart suppresses a reboot. The verbose log sits
                    // next to the package, e.g. upd_123.msi gives upd_123.log, which
                    // DeleteUpdateFiles also removes later.
                    psi.Arguments = $"/i \"{state.FileName}\" /qn /norestart /l*v \"{log}\"";
                }
                else
                {
                    psi.FileName = state.FileName;
                    psi.Arguments = "/s";
                }

                Log(Microsoft.Extensions.Logging.LogLevel.Information,
                    "[RunUpdate] {0} {1}", psi.FileName, psi.Arguments);

                using var process = Process.Start(psi)!;

                // This blocks the current thread until the installer exits.
                process.WaitForExit();

                int exitCode = process.ExitCode;

                Log(Microsoft.Extensions.Logging.LogLevel.Information,
                    "[RunUpdate] Установщик завершился с кодом {0}", exitCode);

                // 0 – success, 3010 – restart required
                if (exitCode == 0 || exitCode == 3010)
                    SetState(state, UpdateState.Cancelled);
                else
                    SetState(state, UpdateState.Error);

                StartTray();
            }
            catch (Exception ex)
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Error,
                    "[RunUpdate] Exception: {0}", ex.Message);

                SetState(state, UpdateState.Error);

                StartTray();
            }
        }

        private static void StartTray()
        {
            if (OperatingSystem.IsWindows())
                UserSessionProcess.StartTrayInActiveSession(_logger);
        }

        private static string? GetExtension(HttpResponseMessage reply, string link)
        {
            // The RFC 5987 filename* value is preferred over the plain filename. Surrounding
            // quotes are trimmed before the extension is taken.
            string? fileName = reply.Content.Headers.ContentDisposition?.FileNameStar
                ?? reply.Content.Headers.ContentDisposition?.FileName;

            string? ext = NormalizeExtension(string.IsNullOrEmpty(fileName) ? null : Path.GetExtension(fileName.Trim('"')));

            // The link is used only if it is an absolute URI. AbsolutePath leaves out the query
            // string.
            if (ext == null && Uri.TryCreate(link, UriKind.Absolute, out var uri))
                ext = NormalizeExtension(Path.GetExtension(uri.AbsolutePath));

            return ext;
        }

        private static string? NormalizeExtension(string? extension)
        {
            extension = extension?.ToLowerInvariant();
            // Any extension other than .msi or .exe gives null, which makes the caller sniff the
            // content.
            return extension == ".msi" || extension == ".exe" ? extension : null;
        }

        private static string? DetectExtension(string fileName)
        {
            var header = new byte[8];
            int read;

            using (var stream = new FileStream(fileName, FileMode.Open,
                FileAccess.Read, FileShare.Read))
            {
                read = stream.Read(header, 0, header.Length);
            }

            // MSI: compound document signature
            var msiHeader = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

            // All 8 bytes must have been read, so a shorter file never counts as MSI.
            if (read == msiHeader.Length && header.SequenceEqual(msiHeader))
                return ".msi";

            // EXE: file begins with MZ
            if (read >= 2 && header[0] == 0x4D && header[1] == 0x5A)
                return ".exe";

            return null;
        }

        private static void DeleteUpdateFiles()
        {
            try
            {
                // Only upd_* files are removed; download.tmp and update.xml are kept.
                foreach (var file in Directory.GetFiles(UpdatesDir, UPDATE_FILENAME_PREFIX + UPDATE_FILENAME_SEPARATOR + "*"))
                {
                    try { File.Delete(file); } catch { }
                }
            }
            catch (Exception ex)
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Warning,
                    "[Updater] Не удалось удалить файлы обновления: {0}", ex.Message);
            }
        }

        private static void SetState(UpdateStateData update, UpdateState state)
        {
            lock (_lock)
            {
                // A new object replaces _data instead of being modified in place, so copies
                // returned by Current are not affected.
                _data = new UpdateStateData
                {
                    Version = update.Version,
                    IsCritical = update.IsCritical,
                    DownloadLink = update.DownloadLink,
                    FileName= update.FileName,
                    State = state
                };
                Save();
            }
        }

        private static void Load()
        {
            lock (_lock)
            {
                if (!File.Exists(StateFile))
                    return;

                try
                {
                    using var file = new FileStream(StateFile, FileMode.Open, FileAccess.Read);
                    var serializer = new XmlSerializer(typeof(UpdateStateData));
                    // A null result or a corrupt file falls back to defaults. The bad file stays
                    // on disk until the next Save overwrites it.
                    _data = (UpdateStateData?)serializer.Deserialize(file) ?? new UpdateStateData();
                }
                catch (Exception ex)
                {
                    Log(Microsoft.Extensions.Logging.LogLevel.Warning,
                        "[Updater.Load] Exception: {0}", ex.Message);
                    _data = new UpdateStateData();
                }
            }
        }

        /// <summary>
        /// Save takes no lock. Every caller shown holds _lock, so the write never races with a
        /// state change.
        /// </summary>
        private static void Save()
        {
            try
            {
                Directory.CreateDirectory(UpdatesDir);

                // FileMode.Create truncates the file, so every save fully rewrites it.
                using var file = new FileStream(StateFile, FileMode.Create, FileAccess.Write);
                var serializer = new XmlSerializer(typeof(UpdateStateData));
                serializer.Serialize(file, _data);
            }
            catch (Exception ex)
            {
                Log(Microsoft.Extensions.Logging.LogLevel.Warning,
                    "[Updater.Save] Exception: {0}", ex.Message);
            }
        }

        private static void Log(Microsoft.Extensions.Logging.LogLevel level, string format, params object[] args)
        {
            // The debug log always gets the message. The ILogger gets it only once Start has set
            // it.
            ServiceDebugLog.Print(format, args);

            if (_logger != null)
                _logger.Log(level, format, args);
        }
    }
}
