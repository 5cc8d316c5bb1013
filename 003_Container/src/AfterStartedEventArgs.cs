using System;

namespace Container
{
    /// <summary>
    /// Represents AfterStartedEventArgs args.
    /// </summary>
    public class AfterStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AfterStartedEventArgs"/> class.
        /// </summary>
        public AfterStartedEventArgs()
        {
        }
    }
}
