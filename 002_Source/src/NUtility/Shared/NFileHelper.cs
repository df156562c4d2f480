/*
 * Wraps file and folder reads, writes, copies and deletions in a shared retry loop. The loop makes
 * up to MAX_IO_ATTEMPTS tries, sleeps WAIT_BETWEEN_FAIL_MS after each failed try and rethrows the
 * last exception. Each public Try method checks its arguments on the caller's thread. It then
 * either runs the worker directly or starts a new thread whose entry point unpacks an object array
 * in a fixed order and calls the same worker. Both tuning fields are public and static, so
 * changing them affects every later call in the process. The optional logger receives progress,
 * timings and each exception a retry loop catches; a null logger turns logging off.
 */
using System;
using System.IO;
using System.Globalization;
using System.Threading;
using NUtility.Shared.Logging;

namespace NUtility.Shared
{
    public static class NFileHelper
    {
        private const string TAG = "NFileHelper";
        /// <summary>
        /// Read once per call to seed the countdown. With 5, the loop tests 5, 4, 3, 2, 1, so there
        /// are five tries and the fifth failure, which leaves the count at 0, is rethrown. A value
        /// of 0 still gives one try, and a negative value skips the loop body entirely.
        /// </summary>
        public static int MAX_IO_ATTEMPTS = 5;
        /// <summary>
        /// Pause after each failed try except the last. With the defaults, a call that fails every
        /// time sleeps 4 × 133 = 532 ms before it throws.
        /// </summary>
        public static int WAIT_BETWEEN_FAIL_MS = 133;

        // A failure is logged where it happens; on a background thread no caller can take it, so it must not end the process.
        static ParameterizedThreadStart Guarded(ParameterizedThreadStart work)
        {
            return input =>
            {
                try
                {
                    work(input);
                }
                catch (Exception)
                {
                }
            };
        }

        #region Read

        /// <summary>
        /// Returns null when the file does not exist. That check runs on every try, so a file
        /// removed between tries also ends in null rather than another retry. Other failures are
        /// retried and the last one is rethrown to the caller.
        /// </summary>
        public static string[] TryReadAllLines(IBraratorLogger logger, string filePath)
        {
            // Taken before the loop, so the logged duration includes the sleeps of earlier failed
            // tries: a success on the third try reports at least 266 ms.
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            // Post-decrement: the test uses the old value while the body sees the new one, which
            // is why the check below compares against 0.
            while (attempts-- >= 0)
            {
                try
                {
                    if (!File.Exists(filePath))
                    {
                        return null;
                    }

                    if (logger != null) logger.I(TAG, "TryReadAllLines", $"Read file: '{filePath}'");
                    var ret = File.ReadAllLines(filePath);
                    if (logger != null) logger.I(TAG, "TryReadAllLines", $"Read file success: '{filePath}' ({Environment.TickCount - startTime} ms)");
                    return ret;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "TryReadAllLines", ex, true);
                    // The loop test has already decremented attempts, so 0 here means the last
                    // allowed try just failed.
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
            // Reached only when MAX_IO_ATTEMPTS is negative and the loop body never runs.
            return null;
        }

        /// <summary>
        /// Same retry and missing-file rules as TryReadAllLines, returning the raw bytes instead of
        /// lines.
        /// </summary>
        public static byte[] TryReadAllBytes(IBraratorLogger logger, string filePath)
        {
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (!File.Exists(filePath))
                    {
                        return null;
                    }

                    if (logger != null) logger.I(TAG, "TryReadAllBytes", $"Read file: '{filePath}'");
                    var ret = File.ReadAllBytes(filePath);
                    if (logger != null) logger.I(TAG, "TryReadAllBytes", $"Read file success: '{filePath}' ({Environment.TickCount - startTime} ms)");
                    return ret;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "TryReadAllBytes", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
            // Reached only when MAX_IO_ATTEMPTS is negative.
            return null;
        }

        /// <summary>
        /// Same pattern again, returning the whole file as one string.
        /// </summary>
        public static string TryReadAllText(IBraratorLogger logger, string filePath)
        {
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (!File.Exists(filePath))
                    {
                        return null;
                    }

                    if (logger != null) logger.I(TAG, "TryReadAllText", $"Read file: '{filePath}'");
                    var ret = File.ReadAllText(filePath);
                    if (logger != null) logger.I(TAG, "TryReadAllText", $"Read file success: '{filePath}' ({Environment.TickCount - startTime} ms)");
                    return ret;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "TryReadAllText", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
            return null;
        }

        #endregion

        #region Delete File / Folder

        /// <summary>
        /// Rejects a null or empty path on the caller's thread, so that error is thrown even in
        /// async mode. With async the call returns at once, and a final failure is dropped by
        /// Guarded, so the caller cannot tell whether the file was removed.
        /// </summary>
        public static void TryDeleteFile(IBraratorLogger logger, string filePath, bool async = false)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (async)
            {
                var thread = new Thread(Guarded(BeginDeleteFile));
                // Element order must match the casts in BeginDeleteFile: logger first, then path.
                thread.Start(new object[] { logger, filePath });
            }
            else
            {
                DeleteFile(logger, filePath);
            }
        }

        /// <summary>
        /// Same split as TryDeleteFile. recursive is passed on to Directory.Delete, which throws
        /// for a folder that is not empty when it is false.
        /// </summary>
        public static void TryDeleteFolder(IBraratorLogger logger, string targetFolder, bool recursive, bool async)
        {
            if (string.IsNullOrEmpty(targetFolder))
            {
                throw new ArgumentNullException(nameof(targetFolder));
            }

            if (async)
            {
                var thread = new Thread(Guarded(BeginDeleteFolder));
                // Order logger, folder, recursive is what BeginDeleteFolder unpacks; recursive is
                // boxed as a bool to match its unboxing cast.
                thread.Start(new object[] { logger, targetFolder, recursive });
            }
            else
            {
                DeleteFolder(logger, targetFolder, recursive);
            }
        }

        /// <summary>
        /// Thread entry point; the casts throw if the array layout differs from the one
        /// TryDeleteFile builds.
        /// </summary>
        static void BeginDeleteFile(object input)
        {
            var parameters = (object[])input;
            var logger = (IBraratorLogger)parameters[0];
            var filePath = (string)parameters[1];
            DeleteFile(logger, filePath);
        }

        static void BeginDeleteFolder(object input)
        {
            var parameters = (object[])input;
            var logger = (IBraratorLogger)parameters[0];
            var targetFolder = (string)parameters[1];
            var recursive = (bool)parameters[2];
            DeleteFolder(logger, targetFolder, recursive);
        }

        /// <summary>
        /// A missing file counts as success. The existence check sits inside the try, so a file
        /// that disappears between tries also ends the loop quietly.
        /// </summary>
        static void DeleteFile(IBraratorLogger logger, string filePath)
        {
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (File.Exists(filePath))
                    {
                        if (logger != null) logger.I(TAG, "DeleteFile", $"Delete file: '{filePath}'");
                        File.Delete(filePath);
                        if (logger != null) logger.I(TAG, "DeleteFile", $"Delete file success: '{filePath}' ({Environment.TickCount - startTime} ms)");
                    }
                    // Leaves the loop whether the file was deleted or was already missing; only an
                    // exception leads to another try.
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "DeleteFile", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        /// <summary>
        /// Existence is checked once before the loop, not on each try. A missing folder returns
        /// without logging. A folder removed elsewhere between tries makes the next
        /// Directory.Delete throw DirectoryNotFoundException, which is retried.
        /// </summary>
        static void DeleteFolder(IBraratorLogger logger, string targetFolder, bool recursive)
        {
            var startTime = Environment.TickCount;

            if (!Directory.Exists(targetFolder))
            {
                return;
            }

            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (logger != null) logger.I(TAG, "DeleteFolder", $"Delete folder: '{targetFolder}'");
                    // With recursive false, a folder that still has entries throws IOException and
                    // is retried until the tries run out.
                    Directory.Delete(targetFolder, recursive);
                    if (logger != null) logger.I(TAG, "DeleteFolder", $"Delete folder success: '{targetFolder}' ({Environment.TickCount - startTime} ms)");
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "DeleteFolder", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        /// <summary>
        /// Empties the folder but keeps the folder itself. Top-level files are deleted first, then
        /// every subfolder with its whole tree. Both lists are read afresh on each try, so entries
        /// removed by an earlier failed try are not visited again. A missing folder returns without
        /// logging.
        /// </summary>
        public static void DeleteAllFiles(IBraratorLogger logger, string folder)
        {
            var startTime = Environment.TickCount;
            if (!Directory.Exists(folder))
            {
                return;
            }

            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (logger != null) logger.I(TAG, "DeleteAllFiles", $"Delete all files in folder: '{folder}'");
                    DirectoryInfo directory = new DirectoryInfo(folder);

                    foreach (FileInfo file in directory.GetFiles()) file.Delete();
                    // Delete(true) also removes each subfolder's contents, so nothing is left
                    // inside folder when this try succeeds.
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories()) subDirectory.Delete(true);
                    if (logger != null) logger.I(TAG, "DeleteAllFiles", $"Delete all files in folder success: '{folder}' ({Environment.TickCount - startTime} ms)");
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "DeleteAllFiles", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        #endregion

        #region Expire Files

        /// <summary>
        /// Deletes top-level files only, not files in subfolders, that meet two tests: creation
        /// time at or before expireTimeUtc, and a path ending with fileExtension. A missing folder
        /// returns at once.
        /// </summary>
        public static void TryDeleteFilesOlderThan(IBraratorLogger logger, string folder, DateTime expireTimeUtc, string fileExtension)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    // The file list is taken again on each outer try; files deleted by an earlier
                    // try are gone and simply not listed.
                    foreach (var f in Directory.GetFiles(folder))
                    {
                        var fileInfo = new FileInfo(f);
                        // Strict greater-than keeps newer files, so a file created exactly at
                        // expireTimeUtc is deleted.
                        if (fileInfo.CreationTimeUtc > expireTimeUtc) continue;
                        // The suffix test ignores case under the invariant culture, so ".log"
                        // matches "a.LOG". It tests the whole path string, not a parsed extension.
                        if (!f.EndsWith(fileExtension, true, CultureInfo.InvariantCulture)) continue;
                        // DeleteFile has its own retry loop. If it gives up, its exception reaches
                        // the catch below and the whole scan restarts, so with the defaults a file
                        // that cannot be deleted is tried up to 5 × 5 = 25 times.
                        DeleteFile(logger, f);
                    }
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "TryDeleteFilesOlderThan", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        #endregion

        #region Copy

        /// <summary>
        /// Checks both paths on the caller's thread. The source existence check and everything
        /// after it happen in CopyFolder, so in async mode a missing source is only logged.
        /// </summary>
        public static void TryCopyFolder(IBraratorLogger logger, string sourceFolder, string targetFolder, bool deleteTargetFolder, bool recursive, bool overwrite, bool async)
        {
            if (string.IsNullOrEmpty(sourceFolder))
            {
                throw new ArgumentNullException(nameof(sourceFolder));
            }

            if (string.IsNullOrEmpty(targetFolder))
            {
                throw new ArgumentNullException(nameof(targetFolder));
            }

            if (async)
            {
                // CopyFolderFromThread catches and logs failures itself, so it is started without
                // Guarded.
                var thread = new Thread(CopyFolderFromThread);
                // Six entries in the order CopyFolderFromThread unpacks them; the three flags are
                // boxed bools and must stay bools.
                thread.Start(new object[] { logger, sourceFolder, targetFolder, deleteTargetFolder, recursive, overwrite });
            }
            else
            {
                CopyFolder(logger, sourceFolder, targetFolder, deleteTargetFolder, recursive, overwrite);
            }
        }

        /// <summary>
        /// Copies one file and always replaces an existing target. Async mode returns at once and
        /// drops any final failure through Guarded.
        /// </summary>
        public static void TryCopyFile(IBraratorLogger logger, string sourceFile, string targetFile, bool async)
        {
            if (string.IsNullOrEmpty(sourceFile))
            {
                throw new ArgumentNullException(nameof(sourceFile));
            }

            if (string.IsNullOrEmpty(targetFile))
            {
                throw new ArgumentNullException(nameof(targetFile));
            }

            if (async)
            {
                var thread = new Thread(Guarded(CopyFileFromThread));
                thread.Start(new object[] { logger, sourceFile, targetFile });
            }
            else
            {
                CopyFile(logger, sourceFile, targetFile);
            }
        }

        static void CopyFileFromThread(object input)
        {
            var parameters = (object[])input;
            var logger = (IBraratorLogger)parameters[0];
            var sourceFile = (string)parameters[1];
            var targetFile = (string)parameters[2];
            CopyFile(logger, sourceFile, targetFile);
        }

        /// <summary>
        /// File.Copy is called with overwrite true, so an existing target is replaced. A missing
        /// target directory is not created; the resulting exception is retried like any other.
        /// </summary>
        static void CopyFile(IBraratorLogger logger, string sourceFile, string targetFile)
        {
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (logger != null) logger.I(TAG, "CopyFile", $"Copy file '{sourceFile}' to '{targetFile}'");
                    File.Copy(sourceFile, targetFile, true);
                    if (logger != null) logger.I(TAG, "CopyFile", $"Copy file success: '{targetFile}' ({Environment.TickCount - startTime} ms)");
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "CopyFile", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        /// <summary>
        /// Unlike the Guarded entry points, this one logs the final failure itself. CopyFolder has
        /// already logged every failed try, so the last exception appears in the log twice.
        /// </summary>
        static void CopyFolderFromThread(object input)
        {
            var parameters = (object[])input;
            var logger = (IBraratorLogger)parameters[0];
            var sourceFolder = (string)parameters[1];
            var targetFolder = (string)parameters[2];
            var deleteTargetFolder = (bool)parameters[3];
            var recursive = (bool)parameters[4];
            var overwrite = (bool)parameters[5];
            try
            {
                CopyFolder(logger, sourceFolder, targetFolder, deleteTargetFolder, recursive, overwrite);
            }
            catch (Exception ex)
            {
                if (logger != null) logger.E(TAG, "CopyFolderFromThread", ex, true);
            }
        }

        /// <summary>
        /// A missing source throws before the retry loop, so it is never retried. When
        /// deleteTargetFolder is set, each try first removes the target, so a retry starts again
        /// from an empty target rather than from a partial copy.
        /// </summary>
        static void CopyFolder(IBraratorLogger logger, string sourceFolder, string targetFolder, bool deleteTargetFolder, bool recursive, bool overwrite)
        {
            var startTime = Environment.TickCount;
            if (!Directory.Exists(sourceFolder))
            {
                throw new DirectoryNotFoundException(sourceFolder);
            }

            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (logger != null) logger.I(TAG, "CopyFolder", $"Copy folder '{sourceFolder}' to '{targetFolder}'");

                    if (deleteTargetFolder && Directory.Exists(targetFolder))
                    {
                        Directory.Delete(targetFolder, true);
                    }

                    // DirectoryCopy retries each file on its own. When one file runs out of tries,
                    // its exception ends this outer try, so with the defaults a stuck file sees up
                    // to 25 copy attempts.
                    DirectoryCopy(logger, sourceFolder, targetFolder, recursive, overwrite);
                    if (logger != null) logger.I(TAG, "CopyFolder", $"Copy folder success: '{targetFolder}' ({Environment.TickCount - startTime} ms)");
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "CopyFolder", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        /// <summary>
        /// Copies the files of sourceFolder first and then, when recursive is set, descends into
        /// each subfolder. Directory.CreateDirectory also creates any missing parent folders of the
        /// target.
        /// </summary>
        static void DirectoryCopy(IBraratorLogger logger, string sourceFolder, string targetFolder, bool recursive, bool overwrite)
        {
            // get the source folder
            DirectoryInfo dir = new DirectoryInfo(sourceFolder);

            // Get the subdirectories for the specified directory.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            // Get the files in the folder and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                int attempts = MAX_IO_ATTEMPTS;
                while (attempts-- >= 0)
                {
                    try
                    {
                        string temppath = Path.Combine(targetFolder, file.Name);
                        // With overwrite false, an existing target file throws IOException, which
                        // is retried and finally rethrown.
                        file.CopyTo(temppath, overwrite);
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (logger != null) logger.E(TAG, "DirectoryCopy", ex, true);
                        if (attempts <= 0)
                        {
                            throw;
                        }
                        Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                    }
                }
            }

            if (recursive)
            {
                // If copying subdirectories is required, copy them and their contents to new location. 
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(targetFolder, subdir.Name);
                    // Passes true rather than recursive; inside this branch the two are equal, so
                    // the whole tree below sourceFolder is copied.
                    DirectoryCopy(logger, subdir.FullName, temppath, true, overwrite);
                }
            }
        }

        #endregion

        #region Write

        /// <summary>
        /// A null or empty path and null data are rejected up front on the caller's thread. This is
        /// the only overload where async defaults to false.
        /// </summary>
        public static void TrySaveFile(IBraratorLogger logger, string filePath, byte[] data, bool async = false)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (async)
            {
                var thread = new Thread(Guarded(SaveBytesThread));
                // The array reference is stored, not its contents, so changing data after this
                // call but before the thread writes can change what ends up in the file.
                thread.Start(new object[] { logger, filePath, data });
            }
            else
            {
                SaveBytes(logger, filePath, data);
            }
        }

        /// <summary>
        /// Writes the string as the file's entire content, creating the file or replacing what was
        /// there.
        /// </summary>
        public static void TrySaveFile(IBraratorLogger logger, string filePath, string data, bool async)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (async)
            {
                var thread = new Thread(Guarded(SaveStringThread));
                thread.Start(new object[] { logger, filePath, data });
            }
            else
            {
                SaveString(logger, filePath, data);
            }
        }

        /// <summary>
        /// Writes each element as one line; an empty array still creates or truncates the file.
        /// </summary>
        public static void TrySaveFile(IBraratorLogger logger, string filePath, string[] lines, bool async)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (lines == null)
            {
                throw new ArgumentNullException(nameof(lines));
            }

            if (async)
            {
                var thread = new Thread(Guarded(SaveLinesThread));
                // Order logger, path, lines must match the casts in SaveLinesThread.
                thread.Start(new object[] { logger, filePath, lines });
            }
            else
            {
                SaveLines(logger, filePath, lines);
            }
        }

        /// <summary>
        /// Thread entry point; the third element must be a string[] or the cast throws.
        /// </summary>
        static void SaveLinesThread(object input)
        {
            var parameters = (object[])input;
            var logger = (IBraratorLogger)parameters[0];
            var filePath = (string)parameters[1];
            var lines = (string[])parameters[2];
            SaveLines(logger, filePath, lines);
        }

        /// <summary>
        /// Each try rewrites the whole file, so a failed partial write is replaced on the next try.
        /// </summary>
        static void SaveLines(IBraratorLogger logger, string filePath, string[] lines)
        {
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    // lines.Length counts array elements, and it is logged again on each try.
                    if (logger != null) logger.I(TAG, "SaveLines", $"Write lines: '{filePath}' ({lines.Length} lines)");
                    File.WriteAllLines(filePath, lines);
                    if (logger != null) logger.I(TAG, "SaveLines", $"Write file success: '{filePath}' ({Environment.TickCount - startTime} ms)");
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "SaveLines", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        static void SaveBytesThread(object input)
        {
            var parameters = (object[])input;
            var logger = (IBraratorLogger)parameters[0];
            var filePath = (string)parameters[1];
            var data = (byte[])parameters[2];
            SaveBytes(logger, filePath, data);
        }

        /// <summary>
        /// Same rewrite-per-try behaviour as SaveLines, for raw bytes.
        /// </summary>
        static void SaveBytes(IBraratorLogger logger, string filePath, byte[] byteData)
        {
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    if (logger != null) logger.I(TAG, "SaveBytes", $"Write bytes: '{filePath}' ({byteData.Length} bytes)");
                    File.WriteAllBytes(filePath, byteData);
                    if (logger != null) logger.I(TAG, "SaveBytes", $"Write file success: '{filePath}' ({Environment.TickCount - startTime} ms)");
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "SaveBytes", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        static void SaveStringThread(object input)
        {
            var parameters = (object[])input;
            var logger = (IBraratorLogger)parameters[0];
            var filePath = (string)parameters[1];
            var strData = (string)parameters[2];
            SaveString(logger, filePath, strData);
        }

        /// <summary>
        /// Same retry pattern for text.
        /// </summary>
        static void SaveString(IBraratorLogger logger, string filePath, string strData)
        {
            var startTime = Environment.TickCount;
            int attempts = MAX_IO_ATTEMPTS;
            while (attempts-- >= 0)
            {
                try
                {
                    // Length counts UTF-16 characters, not bytes written: "é" logs 1, while
                    // WriteAllText's default UTF-8 encoding writes 2 bytes.
                    if (logger != null) logger.I(TAG, "SaveString", $"Write text: '{filePath}' ({strData.Length} length)");
                    File.WriteAllText(filePath, strData);
                    if (logger != null) logger.I(TAG, "SaveString", $"Write file success: '{filePath}' ({Environment.TickCount - startTime} ms)");
                    break;
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.E(TAG, "SaveString", ex, true);
                    if (attempts <= 0)
                    {
                        throw;
                    }
                    Thread.Sleep(WAIT_BETWEEN_FAIL_MS);
                }
            }
        }

        #endregion
    }
}
