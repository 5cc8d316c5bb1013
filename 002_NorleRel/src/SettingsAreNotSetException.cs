namespace NorleRel
{
    using System;

    /// <summary>
    /// Thrown when a required setting is not set.
    /// </summary>
    internal class SettingsAreNotSetException : Exception
    {
        /// <summary>
        /// No message is passed to Exception, so Message is the default text; PropertyName carries
        /// the config key.
        /// </summary>
        public SettingsAreNotSetException(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public string PropertyName
        {
            get;
            private set;
        }
    }
}
