/*
 * Captures Unity log calls and exceptions into a capped in-memory history, and can write that
 * history to a timestamped file. Constructing SbLogHandler installs it as Unity's log handler.
 * Each log or exception first prunes the history, then appends an SbLogEntry built from the
 * message or the exception. Entries exposes the live list and GetLogEntries a copy, while
 * DumpToFile writes each entry's ToString on its own line under the persistent data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Brarator.Unity {
    public class SbLogHandler : ILogHandler {
        public int maxLogHistory = 5000;
        public string logFilePath;
        public int logHistoryCount => _logHistory.Count;
        public IEnumerable<SbLogEntry> Entries => _logHistory;

        private readonly List<SbLogEntry> _logHistory = new List<SbLogEntry>();

        /// <summary>
        /// The previous handler is not stored, so from here on log output goes only into this
        /// history.
        /// </summary>
        public SbLogHandler() {
            // Must set handler into Debug logger to work
            Debug.logger.logHandler = this;
        }

        public IEnumerable<SbLogEntry> GetLogEntries() {
            // Returns a snapshot copy, so callers can iterate while new logs arrive; Entries gives
            // the live list instead.
            return new List<SbLogEntry>(_logHistory).AsEnumerable();
        }

        // This function is called when a log should be emitted.
        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args) {
            Prune();
            _logHistory.Add(new SbLogEntry(logType, format, args));
        }

        // This function is called when an exception should be logged.
        public void LogException(Exception exception, UnityEngine.Object context) {
            Prune();
            _logHistory.Add(new SbLogEntry(exception));
        }

        public string DumpToFile() {
            var now = DateTime.Now;
            // Date and time fields are joined without padding or separators.
            var fileName = $"{now.Year}{now.Month}{now.Day}T{now.Hour}{now.Minute}{now.Second}.log";
            var filePath = string.IsNullOrEmpty(logFilePath)
                ? Application.persistentDataPath + "/" + fileName
                : Application.persistentDataPath + "/" + logFilePath + "/" + fileName;

            // Create folder
            var dirPath = Path.GetDirectoryName(filePath);
            // Creates the optional subfolder when missing; FileMode.Create then replaces any file
            // with the same name.
            if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath)) {
                Directory.CreateDirectory(dirPath);
            }

            using (var fileStream = new FileStream(filePath, FileMode.Create)) {
                using (var streamWriter = new StreamWriter(fileStream)) {
                    foreach (var entry in _logHistory) {
                        streamWriter.WriteLine(entry.ToString());
                    }
                }
            }

            return filePath;
        }

        private void Prune() {
            if (_logHistory.Count < maxLogHistory) {
                return;
            }

            // Toss 10%
            var count = (int)(maxLogHistory * 0.1);
            _logHistory.RemoveRange(0, count);
        }
    }

    public class SbLogEntry {
        public DateTime timeStamp { get; private set; }
        public int frameCount { get; private set; }
        public LogType logType { get; private set; }
        public string message { get; private set; }
        public string stackTrace { get; private set; }

        public SbLogEntry(LogType logType, string format, params object[] args) {
            timeStamp = DateTime.Now;
            this.logType = logType;
            // string.Format throws FormatException if the placeholders in format don't match args.
            message = string.Format(format, args);
        }

        public SbLogEntry(Exception ex) {
            timeStamp = DateTime.Now;
            logType = LogType.Error;
            message = ex.Message;
            stackTrace = ex.StackTrace;
        }

        public SbLogEntry CreateCopy() {
            // A shallow copy is enough because every field is a value type or an immutable string.
            return (SbLogEntry)MemberwiseClone();
        }

        public override string ToString() {
            var log = $"[{timeStamp}:{frameCount}][{logType}] {message}";
            if (!string.IsNullOrEmpty(stackTrace)) {
                log += "\n" + stackTrace;
            }

            return log;
        }
    }
}
