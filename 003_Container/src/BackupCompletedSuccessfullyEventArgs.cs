using System;

namespace Container
{
    /// <summary>
    /// Represents BackupCompletedSuccessfullyEventArgs args.
    /// </summary>
    internal class BackupCompletedSuccessfullyEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the BackedBytesOnTheLastRun.
        /// </summary>
        public long BackedBytesOnTheLastRun { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupCompletedSuccessfullyEventArgs"/> class.
        /// </summary>
        /// <param name="backedBytesOnTheLastRun">The number of bytes backed up on the last run.</param>
        public BackupCompletedSuccessfullyEventArgs(long backedBytesOnTheLastRun)
        {
            // The value is a difference of directory sizes taken before and after the run, so it
            // can be zero or negative when old backups were deleted or files shrank.
            BackedBytesOnTheLastRun = backedBytesOnTheLastRun;
        }
    }
}
