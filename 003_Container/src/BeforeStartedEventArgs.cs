using System;

namespace Container
{
    /// <summary>
    /// Represents BeforeStartedEventArgs args.
    /// </summary>
    public class BeforeStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value determining whether the app should be closed.
        /// </summary>
        public bool Exit { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BeforeStartedEventArgs"/> class.
        /// </summary>
        public BeforeStartedEventArgs()
        {
        }
    }
}
