/*
 * Describes one notebook with its numeric ID, a system and a display name for the notebook and for
 * its stack, and a business flag. The values are set once in the constructor and are read-only
 * outside the class. BackupController uses SystemName in export queries, the friendly names as
 * backup folder names, and IsBusinessNotebook to choose the exporter.
 */
#region using

using System;
using System.Collections.Generic;

using SQLiteResult = System.Tuple<System.Collections.Generic.List<string>, System.Collections.Generic.List<object[]>>;

#endregion

namespace TalviNor
{
    public class Notebook
    {
        #region Property

        public string SystemName { get; private set; }
        public string FriendlyName { get; private set; }
        public long ID { get; private set; }
        public string SystemStackName { get; private set; }
        public string FriendlyStackName { get; private set; }
        public bool IsBusinessNotebook { get; private set; }

        #endregion

        #region Cotr

        public Notebook(string systemName, string friendlyName, long id, string systemStackName, string friendlyStackName, bool isBusinessNotebook)
        {
            this.SystemName = systemName;
            this.FriendlyName = friendlyName;
            this.ID = id;
            this.SystemStackName = systemStackName;
            this.FriendlyStackName = friendlyStackName;
            this.IsBusinessNotebook = isBusinessNotebook;
        }

        #endregion
    }
}
