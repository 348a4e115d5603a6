/*
 * Appends timestamped debug entries to one text log file under Plugins/ZENDATRA_Logs and lets
 * callers clear the file or read its bytes. The path is resolved once into a static field, and a
 * static one-slot semaphore serialises writing, clearing and reading across all instances. Writing
 * happens only when the instance was built with showDebugInfo set, and failures while writing,
 * clearing or reading are swallowed instead of thrown.
 */
using Nop.Core;
using Nop.Core.Infrastructure;

namespace MelveVo.Plugin.Misc.PhoneNumberMask.Logger
{
    public class ZENDATRALogger
    {
        /// <summary>
        /// The limit is 10,485,760 bytes; once the file is larger, the next write deletes it and
        /// starts a fresh file.
        /// </summary>
        const long maxLogFileSize = 1024 * 1024 * 10; // 10 MB
        private readonly bool _showDebugInfo;
        private static readonly SemaphoreSlim LogWriteSemaphore = new(1, 1);
        private static string _localLogFilePath;

        public ZENDATRALogger(bool showDebugInfo = false)
        {
            _showDebugInfo = showDebugInfo;
        }

        /// <summary>
        /// Builds the path on first use: the namespace prefix is stripped from the system name, so
        /// MelveVo.Plugin.Misc.PhoneNumberMask gives PhoneNumberMask_log.txt, and a name that is
        /// only the prefix gives Any_log.txt.
        /// </summary>
        private static string GetLocalLogFilePath()
        {
            if (_localLogFilePath == null)
            {
                var systemName = PluginLog.SystemName.Replace("MelveVo.Plugin.Misc.", "");
                if (systemName.Length == 0)
                    systemName = "Any";
                var fileProvider = EngineContext.Current.Resolve<INopFileProvider>();
                _localLogFilePath = fileProvider.MapPath("Plugins/ZENDATRA_Logs/" + systemName + "_log.txt");
            }
            return _localLogFilePath;
        }
        public async Task LogMessageAsync(string message)
        {
            try
            {
                if (!_showDebugInfo)
                    return;

                // Each entry is the local time in bracketed dd/MM/yyyy HH:mm:ss.fff zzz form, then
                // the message, a blank line and a dashed separator.
                message = $"[{DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff zzz")}]{Environment.NewLine}{message}{Environment.NewLine}{Environment.NewLine}---------------{Environment.NewLine}";

                await LogWriteSemaphore.WaitAsync();
                try
                {
                    var fi = new FileInfo(GetLocalLogFilePath());
                    // The file is deleted only when it is strictly larger than the limit, so a
                    // file of exactly 10 MB is still appended to.
                    if (fi.Exists && fi.Length > maxLogFileSize)
                        fi.Delete();
                    fi.Directory.Create();
                    using var fs = new FileStream(fi.FullName, FileMode.Append, FileAccess.Write, FileShare.Read);
                    using var sw = new StreamWriter(fs);
                    await sw.WriteLineAsync(message);
                }
                finally
                {
                    LogWriteSemaphore.Release();
                }
            }
            catch { }
        }

        public void ClearLogFile()
        {
            // This uses a blocking Wait, unlike the async methods, so the calling thread is held
            // until any write or read in progress finishes.
            LogWriteSemaphore.Wait();
            try
            {
                var fi = new FileInfo(GetLocalLogFilePath());
                if (fi.Exists)
                    fi.Delete();
            }
            catch { }
            finally
            {
                LogWriteSemaphore.Release();
            }
        }

        public string GetFileName() => Path.GetFileName(GetLocalLogFilePath());
        public string GetLogFilePath() => GetLocalLogFilePath();

        public async Task<byte[]> ReadAllBytesAsync()
        {
            await LogWriteSemaphore.WaitAsync();
            try
            {
                var filePath = GetLocalLogFilePath();
                // A missing file yields null, the same result as any read error, so callers cannot
                // tell the two apart.
                if (!File.Exists(filePath))
                    return null;

                return await File.ReadAllBytesAsync(filePath);
            }
            catch { return null; }
            finally
            {
                LogWriteSemaphore.Release();
            }
        }
    }
}
