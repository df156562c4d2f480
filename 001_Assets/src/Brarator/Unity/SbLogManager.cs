/*
 * Singleton manager that sets up log capture at startup and hands out the shared logger. In a
 * build, or in the editor when useSbLogHandlerInEditor is set, it creates an SbLogHandler sized by
 * logHistorySize that writes into logFileSubFolder. Otherwise no history exists, and Entries and
 * DumpLogToFile return null.
 */
using System.Collections.Generic;
using NUtility.Shared.Logging;
using UnityEngine;

namespace Brarator.Unity {
    public class SbLogManager : SbManager<SbLogManager> {
        public int logHistorySize;
        public bool useSbLogHandlerInEditor;
        public string logFileSubFolder;

        private IBraratorLogger _logger;
        private SbLogHandler _logHandler;

        public IEnumerable<SbLogEntry> Entries => _logHandler == null ? null : _logHandler.Entries;

        protected override void OnManagerAwake() {
            if (!Application.isEditor || useSbLogHandlerInEditor) {
                // Constructing the handler is what routes Unity log calls into its history.
                _logHandler = new SbLogHandler {
                    maxLogHistory = logHistorySize,
                };

                // Set custom log folder
                if (!string.IsNullOrEmpty(logFileSubFolder)) {
                    // When left unset, the dump file goes straight into the persistent data
                    // folder.
                    _logHandler.logFilePath = logFileSubFolder;
                }
            }

            // Created in every case, so GetLogger works even without log capture.
            _logger = new SbUnityLogger();
        }

        protected override void OnManagerStart() { }

        public string DumpLogToFile() {
            return _logHandler == null ? null : _logHandler.DumpToFile();
        }

        protected override void OnManagerDestroy() { }

        protected override void OnManagerUpdate() { }

        private void HandleApplicationLog(string logString, string stackTrace, LogType type) {
            switch (type) {
                case LogType.Assert:
                case LogType.Log: {
                    Debug.Log(logString);
                    break;
                }
                case LogType.Warning: {
                    Debug.LogWarning(logString);
                    break;
                }
                case LogType.Error:
                case LogType.Exception: {
                    Debug.LogError($"{logString}\n{stackTrace}");
                    break;
                }
            }
        }

        public static IBraratorLogger GetLogger() {
            // Returns null before the manager wakes or after it is destroyed.
            return Instance == null ? null : Instance._logger;
        }
    }
}
