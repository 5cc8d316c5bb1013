/*
 * Turns an exception into a message for the user by testing its type in a fixed order. The first
 * matching branch sets the message and returns true. Any exception no branch recognises returns
 * false with an empty message.
 */
using System;
using System.IO;

namespace Container
{
    /// <summary>
    /// Friendly messages for the framework's own exceptions: file system, access, disk space, and
    /// BackupErrorException, whose message is already friendly.
    /// </summary>
    internal class SystemBackupExceptionDetector : BackupExceptionDetector
    {
        // ERROR_HANDLE_DISK_FULL and ERROR_DISK_FULL as HRESULTs
        private const int HandleDiskFull = unchecked((int)0x80070027);
        private const int DiskFull = unchecked((int)0x80070070);

        public override bool TryGetFriendlyMessage(Exception ex, out string message)
        {
            // The out parameter is set first because it must be assigned on every path, including
            // the false return.
            message = string.Empty;

            // Order matters: DirectoryNotFoundException, DriveNotFoundException and
            // PathTooLongException all derive from IOException, so they must be tested before the
            // general IOException branches, which would otherwise catch them.
            if (ex is BackupErrorException)
            {
                message = ex.Message;
            }
            else if (ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
            {
                message = "Access denied. Please check that the backup destination folder can be written to.";
            }
            else if (ex is DirectoryNotFoundException || ex is DriveNotFoundException)
            {
                message = "The backup destination folder is not available. Please check the backup destination on the 'Settings' tab.";
            }
            else if (ex is PathTooLongException)
            {
                message = "A path is too long. Please choose a shorter backup destination on the 'Settings' tab.";
            }
            else if (ex is IOException && (ex.HResult == HandleDiskFull || ex.HResult == DiskFull
                || ex.Message.IndexOf("disk full", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                // Disk-full is recognised by either of the two HRESULTs, or by the message
                // containing "disk full" in any letter case.
                message = "There is not enough space on the disk. Please free some space or choose another backup destination.";
            }
            else if (ex is IOException)
            {
                // Every other IOException lands here and shows its own message after the prefix.
                message = "File system error: " + ex.Message;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
