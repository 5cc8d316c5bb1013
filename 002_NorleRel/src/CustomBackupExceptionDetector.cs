namespace NorleRel
{
    #region

    using System;

    using Container;

    using Renci.SshNet.Common;

    using Utils;

    #endregion

    /// <summary>
    /// The custom backup exception detector.
    /// </summary>
    internal class CustomBackupExceptionDetector : BackupExceptionDetector
    {
        #region Public Methods and Operators

        /// <summary>
        /// Tries the get friendly message.
        /// </summary>
        /// <param name="ex">
        /// The exception.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// True if <paramref name="ex"/> understood, false otherwise.
        /// </returns>
        /// <remarks>
        /// If returns true then <paramref name="message"/> is a friendly user message for <paramref name="ex"/>, if false then friendly message
        /// for exception is not available and <paramref name="message"/> is unspecified.
        /// </remarks>
        public override bool TryGetFriendlyMessage(Exception ex, out string message)
        {
            // Matching uses is, so subclasses of these exceptions get the same message. Any other
            // exception, including NotImplementedException from an unset config getter and
            // InvalidOperationException from the dump waits, returns false with an empty message.
            bool result = true;

            message = string.Empty;

            if (ex is SettingsAreNotSetException)
            {
                // PropertyName is the config key, for example SSHPort.
                message = string.Format("Please fill all settings on 'Settings' tab ({0} is not set).", ((SettingsAreNotSetException)ex).PropertyName);
            }
            else if (ex is SshAuthenticationException)
            {
                message = "Access denied. Please check your SSH credentials.";
            }
            else
            {
                result = false;
            }

            return result;
        }

        #endregion
    }
}
