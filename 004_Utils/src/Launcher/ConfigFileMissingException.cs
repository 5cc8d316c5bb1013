using System;
using System.Runtime.Serialization;

namespace Launcher
{
    /// <summary>
    /// Serializable so the exception can cross serialization or AppDomain boundaries.
    /// </summary>
    [Serializable]
    public class ConfigFileMissingException : ApplicationException
    {
        /// <summary>
        /// The only constructor for a throw, so every throw must supply the underlying cause.
        /// </summary>
        public ConfigFileMissingException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Restores the exception on the other side of a serialization boundary.
        /// </summary>
        protected ConfigFileMissingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
