using System;

namespace Launcher
{
    /// <summary>
    /// Serializable so the exception can cross serialization or AppDomain boundaries.
    /// </summary>
    [Serializable]
    public class ConfigFileMissingException : ApplicationException
    {
        /// <summary>
        /// The only constructor, so every throw must supply the underlying cause.
        /// </summary>
        public ConfigFileMissingException(string message, Exception innerException) : base(message, innerException) { }
    }
}
