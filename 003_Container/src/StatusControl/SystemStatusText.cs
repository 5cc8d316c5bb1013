/*
 * Holds a status message and its kind for the status view. Text is settable so a trailing period
 * can be added later, while Type stays fixed after construction.
 */
using System;

namespace Container.StatusControl
{
    public class SystemStatusText
    {
        #region Definitions

        public enum SystemStatusType
        {
            OK,
            Error
        }

        #endregion

        #region Construction

        public SystemStatusText(string text, SystemStatusType type)
        {
            Text = text;
            Type = type;
        }

        #endregion

        #region Members

        public string Text { get; set; }
        public SystemStatusType Type { get; private set; }

        #endregion
    }    
}
