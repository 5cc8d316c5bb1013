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
        public virtual bool IsMyException(Exception ex)
        {
            string message;
            return TryGetFriendlyMessage(ex, out message);
        }

        /// <summary>
        /// Gets the friendly message for the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public virtual string GetFriendlyMessage(Exception ex)
        {
            string message;
            TryGetFriendlyMessage(ex, out message);
            return message;
        }

        /// <summary>
        /// Returns true with a friendly message for an exception this detector knows.
        /// </summary>
        public abstract bool TryGetFriendlyMessage(Exception ex, out string message);
    }
}
