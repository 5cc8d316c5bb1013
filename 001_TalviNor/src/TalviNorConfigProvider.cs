/*
 * Singleton settings store on ConfigProvider that keeps the backup formats, the backup type and
 * two lists of notebook IDs as string properties. Each setting has an _IsSet check and a typed
 * property. Getters parse the stored strings back into enums or longs and throw
 * InvalidOperationException when nothing is stored. Setters write each value's ToString form.
 * Callers should check _IsSet before reading, to avoid that exception.
 */
#region using

using System;
using System.Collections.Generic;

using Container;
using TalviNor.EvernoteBackupSettings;

#endregion

namespace TalviNor
{
    class TalviNorConfigProvider : ConfigProvider
    {
        #region Property

        /// <summary>
        /// Double-checked locking on the base class's instance and syncRoot fields; because that
        /// field is shared with the base class, the cast throws if it already holds an object of
        /// another ConfigProvider type.
        /// </summary>
        public static new TalviNorConfigProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new TalviNorConfigProvider();
                        }
                    }
                }

                return (TalviNorConfigProvider)instance;
            }
        }

        #region Backup formats

        public Boolean BackupFormats_IsSet()
        {
            // A missing list and an empty list both count as not set, so after an empty list is
            // stored the getter throws.
            return this.GetProps("BackupFormats") != null && this.GetProps("BackupFormats").Count != 0;
        }

        public List<BackupFormat> BackupFormats
        {
            get
            {
                if (this.BackupFormats_IsSet())
                {
                    var result = new List<BackupFormat>();
                    var props = this.GetProps("BackupFormats");
                    foreach (var item in props)
                    {
                        // Enum.Parse throws ArgumentException on a stored string that is not a
                        // BackupFormat name or number, and that fails the whole read.
                        result.Add((BackupFormat)Enum.Parse(typeof(BackupFormat), item));
                    }

                    return result;
                }
                else
                {
                    throw new InvalidOperationException("BackupFormats is not set.");
                }
            }
            set
            {
                var props = new List<String>();

                foreach (var item in value)
                {
                    props.Add(item.ToString());
                }

                // Each item is written under the item name format; the two notebook lists below
                // use uid instead.
                this.SetProp("BackupFormats", "format", props);
            }
        }
        
        #endregion

        #region Backup type

        public Boolean BackupType_IsSet()
        {
            // A missing value and an empty string both count as not set.
            return !String.IsNullOrEmpty(this.GetProp("BackupType"));
        }

        public BackupType BackupType
        {
            get
            {
                if (this.BackupType_IsSet())
                {
                    // The stored text must be a BackupType member name or number, or Enum.Parse
                    // throws.
                    return (BackupType)Enum.Parse(typeof(BackupType), this.GetProp("BackupType"));
                }
                else
                {
                    throw new InvalidOperationException("BackupType is not set.");
                }
            }
            set
            {
                this.SetProp("BackupType", value.ToString());
            }
        }
       
        #endregion

        #region Notebooks To Backup

        public Boolean NotebooksToBackup_IsSet()
        {
            return this.GetProps("NotebooksToBackup") != null && this.GetProps("NotebooksToBackup").Count != 0;
        }

        public List<long> NotebooksToBackup
        {
            get
            {
                if (this.NotebooksToBackup_IsSet())
                {
                    var result = new List<long>();
                    var props = this.GetProps("NotebooksToBackup");
                    foreach (var item in props)
                    {
                        // long.Parse throws FormatException on any entry that is not numeric, so
                        // one bad entry fails the whole list.
                        result.Add(long.Parse(item));
                    }

                    return result;
                }
                else
                {
                    throw new InvalidOperationException("NotebooksToBackup is not set.");
                }
            }
            set
            {
                var props = new List<String>();

                foreach (var item in value)
                {
                    props.Add(item.ToString());
                }

                this.SetProp("NotebooksToBackup", "uid", props);
            }
        }

        #endregion
        #region Current Notebooks

        public Boolean CurrentNotebooks_IsSet()
        {
            return this.GetProps("CurrentNotebooks") != null && this.GetProps("CurrentNotebooks").Count != 0;
        }

        /// <summary>
        /// Same string-list handling and empty-list rule as NotebooksToBackup, under its own key.
        /// </summary>
        public List<long> CurrentNotebooks
        {
            get
            {
                if (this.CurrentNotebooks_IsSet())
                {
                    var result = new List<long>();
                    var props = this.GetProps("CurrentNotebooks");
                    foreach (var item in props)
                    {
                        result.Add(long.Parse(item));
                    }

                    return result;
                }
                else
                {
                    throw new InvalidOperationException("CurrentNotebooks is not set.");
                }
            }
            set
            {
                var props = new List<String>();

                foreach (var item in value)
                {
                    props.Add(item.ToString());
                }

                this.SetProp("CurrentNotebooks", "uid", props);
            }
        }

        #endregion
        #endregion
    }
}
