using System;

namespace Container
{
    /// <summary>
    /// Represents an ExceptionDetector.
    /// </summary>
    public abstract class BackupExceptionDetector
    {
        /// <summary>
        /// Returns true if it is a BackupError exception, otherwise false.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public abstract bool IsMyException(Exception ex);

        /// <summary>
        /// Gets the friendly message for the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public abstract string GetFriendlyMessage(Exception ex);
    }
}
