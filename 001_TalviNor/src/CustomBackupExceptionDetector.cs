/*
 * Turns a failed-login exception into a message asking the user to log in to the desktop
 * application. Any other exception gets false and an empty message; message is set before the
 * branch so the out parameter is assigned on every path.
 */
#region using

using System;

using Container;

#endregion

namespace TalviNor
{
    class CustomBackupExceptionDetector : BackupExceptionDetector
    {
        public override bool TryGetFriendlyMessage(Exception ex, out String message)
        {
            var result = true;
            message = String.Empty;

            if (ex is CantGetLastLoginNameException)
            {
                message = "Please login to your Evernote desktop application";
            }
            else
            {
                result = false;
            }

            return result;
        }
    }
}
