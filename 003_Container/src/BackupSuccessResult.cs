namespace Container
{
    /// <summary>
    /// Holds the same byte count as the success event args; the value may be zero or negative
    /// because it is a before/after directory size difference.
    /// </summary>
    internal class BackupSuccessResult
    {
        /// <summary>
        /// Gets the BackedBytesOnTheLastRun.
        /// </summary>
        /// <value>
        /// The BackedBytesOnTheLastRun.
        /// </value>
        public long BackedBytesOnTheLastRun { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupSuccessResult"/> class.
        /// </summary>
        /// <param name="backedBytesOnTheLastRun">The number of bytes backed up on the last run.</param>
        public BackupSuccessResult(long backedBytesOnTheLastRun)
        {
            BackedBytesOnTheLastRun = backedBytesOnTheLastRun;
        }
    }
}
