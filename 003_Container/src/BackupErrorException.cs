using System;

namespace Container
{
    /// <summary>
    /// Represents an exception thrown by the Container.BackupController.
    /// </summary>
    public class BackupErrorException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackupErrorException"/> class.
        /// </summary>
        /// <param name="friendlyMessage">The friendly message.</param>
        public BackupErrorException(string friendlyMessage)
            : base(friendlyMessage)
        {
        }
    }
}
