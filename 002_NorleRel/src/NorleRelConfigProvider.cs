namespace NorleRel
{
    using Container;

    using Utils;

    /// <summary>
    ///     The configuration provider.
    /// </summary>
    internal class NorleRelConfigProvider : ConfigProvider
    {
        #region Public Properties


        public new static NorleRelConfigProvider Instance
        {
            get
            {
                // This is a double-checked lock on the base class's shared instance field, so
                // whichever creator runs first decides its type. If a plain ConfigProvider is
                // created first, the cast below throws InvalidCastException; for this reason
                // Program.Main reads Instance before Run.
                if (ConfigProvider.instance == null)
                {
                    lock (syncRoot)
                    {
                        if (ConfigProvider.instance == null)
                            ConfigProvider.instance = new NorleRelConfigProvider();
                    }
                }

                return (NorleRelConfigProvider)ConfigProvider.instance;
            }
        }


        /// <summary>
        /// Gets or sets the SSH host name.
        /// </summary>
        /// <value>
        /// The SSH host name.
        /// </value>
        /// <exception cref="System.NotImplementedException">SSHHostName is not set.</exception>
        public string SSHHostName
        {
            get
            {
                // Every getter throws NotImplementedException when its key is missing or empty, so
                // callers check the matching _IsSet method first. The Check methods in
                // BackupController do this for the values they cover.
                if (this.SSHHostName_IsSet())
                {
                    return this.GetProp("SSHHostName");
                }

                throw new System.NotImplementedException("SSHHostName is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.SSHHostName: set {0}", value);
                // A null value throws NullReferenceException at ToString. The value is written to
                // the trace.
                this.SetProp("SSHHostName", value.ToString());
            }
        }

        /// <summary>
        /// SSH host name is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool SSHHostName_IsSet()
        {
            // Null and empty both count as unset; a value of only whitespace counts as set.
            return !string.IsNullOrEmpty(this.GetProp("SSHHostName"));
        }

        /// <summary>
        /// Gets or sets the SSH port.
        /// </summary>
        /// <value>
        /// The SSH port.
        /// </value>
        /// <exception cref="System.NotImplementedException">SSHPort is not set.</exception>
        public int SSHPort
        {
            get
            {
                if (this.SSHPort_IsSet())
                {
                    // IsSet only checks for a non-empty string, so a non-numeric stored value
                    // passes IsSet and then throws FormatException here.
                    return int.Parse(this.GetProp("SSHPort"));
                }

                throw new System.NotImplementedException("SSHPort is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.SSHPort: set {0}", value);
                this.SetProp("SSHPort", value.ToString());
            }
        }

        /// <summary>
        /// SSH port is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool SSHPort_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("SSHPort"));
        }

        /// <summary>
        /// Gets or sets the SSH user name.
        /// </summary>
        /// <value>
        /// The SSH user name.
        /// </value>
        /// <exception cref="System.NotImplementedException">SSHUserName is not set.</exception>
        public string SSHUserName
        {
            get
            {
                if (this.SSHUserName_IsSet())
                {
                    return this.GetProp("SSHUserName");
                }

                throw new System.NotImplementedException("SSHUserName is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.SSHUserName: set {0}", value);
                this.SetProp("SSHUserName", value.ToString());
            }
        }

        /// <summary>
        /// SSH user name is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool SSHUserName_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("SSHUserName"));
        }

        /// <summary>
        /// Gets or sets the SSH password.
        /// </summary>
        /// <value>
        /// The SSH password.
        /// </value>
        /// <exception cref="System.NotImplementedException">SSHPassword is not set.</exception>
        public string SSHPassword
        {
            get
            {
                if (this.SSHPassword_IsSet())
                {
                    return this.GetProp("SSHPassword");
                }

                throw new System.NotImplementedException("SSHPassword is not set.");
            }

            set
            {
                // Unlike the other setters, this one leaves the value out of the trace.
                Logger.Trace("NorleRelConfigProvider.SSHPassword: set");
                this.SetProp("SSHPassword", value.ToString());
            }
        }

        /// <summary>
        /// SSH password is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool SSHPassword_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("SSHPassword"));
        }

        /// <summary>
        /// Gets or sets the FTP protocol.
        /// </summary>
        /// <value>
        /// The FTP protocol.
        /// </value>
        /// <exception cref="System.NotImplementedException">FTPProtocol is not set.</exception>
        public WinSCP.Protocol FTPProtocol
        {
            get
            {
                if (this.FTPProtocol_IsSet())
                {
                    // Enum.Parse is case-sensitive here and also accepts a numeric string. A
                    // string that is neither a member name nor a number throws ArgumentException.
                    // Values written through the setter always read back, since it stores the
                    // member name.
                    return (WinSCP.Protocol)System.Enum.Parse(typeof(WinSCP.Protocol), this.GetProp("FTPProtocol"));
                }

                throw new System.NotImplementedException("FTPProtocol is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.FTPProtocol: set {0}", value);
                // Stored as the member name, for example Sftp, which is the form the getter
                // parses.
                string serialized = value.ToString();
                this.SetProp("FTPProtocol", serialized);
            }
        }

        /// <summary>
        /// FTP protocol is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool FTPProtocol_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("FTPProtocol"));
        }

        /// <summary>
        /// Gets or sets the FTP host name.
        /// </summary>
        /// <value>
        /// The FTP host name.
        /// </value>
        /// <exception cref="System.NotImplementedException">FTPHostName is not set.</exception>
        public string FTPHostName
        {
            get
            {
                if (this.FTPHostName_IsSet())
                {
                    return this.GetProp("FTPHostName");
                }

                throw new System.NotImplementedException("FTPHostName is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.FTPHostName: set {0}", value);
                this.SetProp("FTPHostName", value.ToString());
            }
        }

        /// <summary>
        /// FTP host name is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool FTPHostName_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("FTPHostName"));
        }

        /// <summary>
        /// Gets or sets the FTP port.
        /// </summary>
        /// <value>
        /// The FTP port.
        /// </value>
        /// <exception cref="System.NotImplementedException">FTPPort is not set.</exception>
        public int FTPPort
        {
            get
            {
                if (this.FTPPort_IsSet())
                {
                    // Uses the same parsing rule as SSHPort: a non-numeric stored value throws
                    // FormatException.
                    return int.Parse(this.GetProp("FTPPort"));
                }

                throw new System.NotImplementedException("FTPPort is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.FTPPort: set {0}", value);
                this.SetProp("FTPPort", value.ToString());
            }
        }

        /// <summary>
        /// FTP port is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool FTPPort_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("FTPPort"));
        }

        /// <summary>
        /// Gets or sets the FTP WP directory.
        /// </summary>
        /// <value>
        /// The FTP WP directory.
        /// </value>
        /// <exception cref="System.NotImplementedException">FTPWPDirectory is not set.</exception>
        public string FTPWPDirectory
        {
            get
            {
                if (this.FTPWPDirectory_IsSet())
                {
                    // This is the remote path that DownloadDataByFTP synchronizes into the local
                    // data folder.
                    return this.GetProp("FTPWPDirectory");
                }

                throw new System.NotImplementedException("FTPWPDirectory is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.FTPWPDirectory: set {0}", value);
                this.SetProp("FTPWPDirectory", value.ToString());
            }
        }

        /// <summary>
        /// FTP WP directory is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool FTPWPDirectory_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("FTPWPDirectory"));
        }

        /// <summary>
        /// Gets or sets the FTP user name.
        /// </summary>
        /// <value>
        /// The FTP user name.
        /// </value>
        /// <exception cref="System.NotImplementedException">FTPUserName is not set.</exception>
        public string FTPUserName
        {
            get
            {
                if (this.FTPUserName_IsSet())
                {
                    return this.GetProp("FTPUserName");
                }

                throw new System.NotImplementedException("FTPUserName is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.FTPUserName: set {0}", value);
                this.SetProp("FTPUserName", value.ToString());
            }
        }

        /// <summary>
        /// FTP user name is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool FTPUserName_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("FTPUserName"));
        }

        /// <summary>
        /// Gets or sets the FTP password.
        /// </summary>
        /// <value>
        /// The FTP password.
        /// </value>
        /// <exception cref="System.NotImplementedException">FTPPassword is not set.</exception>
        public string FTPPassword
        {
            get
            {
                if (this.FTPPassword_IsSet())
                {
                    return this.GetProp("FTPPassword");
                }

                throw new System.NotImplementedException("FTPPassword is not set.");
            }

            set
            {
                // The value is left out of the trace.
                Logger.Trace("NorleRelConfigProvider.FTPPassword: set");
                this.SetProp("FTPPassword", value.ToString());
            }
        }

        /// <summary>
        /// FTP password is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool FTPPassword_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("FTPPassword"));
        }

        /// <summary>
        /// Gets or sets the My SQL host name.
        /// </summary>
        /// <value>
        /// The My SQL host name.
        /// </value>
        /// <exception cref="System.NotImplementedException">MySQLHostName is not set.</exception>
        public string MySQLHostName
        {
            get
            {
                if (this.MySQLHostName_IsSet())
                {
                    // This host is resolved by the SSH server at the far end of the tunnel, not on
                    // this machine.
                    return this.GetProp("MySQLHostName");
                }

                throw new System.NotImplementedException("MySQLHostName is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.MySQLHostName: set {0}", value);
                this.SetProp("MySQLHostName", value.ToString());
            }
        }

        /// <summary>
        /// My SQL host name is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool MySQLHostName_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("MySQLHostName"));
        }

        /// <summary>
        /// Gets or sets the My SQL port.
        /// </summary>
        /// <value>
        /// The My SQL port.
        /// </value>
        /// <exception cref="System.NotImplementedException">MySQLPort is not set.</exception>
        public int MySQLPort
        {
            get
            {
                if (this.MySQLPort_IsSet())
                {
                    // Uses the same parsing rule as SSHPort. BeginSSHWithPortForwarding casts the
                    // result to uint.
                    return int.Parse(this.GetProp("MySQLPort"));
                }

                throw new System.NotImplementedException("MySQLPort is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.MySQLPort: set {0}", value);
                this.SetProp("MySQLPort", value.ToString());
            }
        }

        /// <summary>
        /// My SQL port is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool MySQLPort_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("MySQLPort"));
        }

        /// <summary>
        /// Gets or sets the My SQL user name.
        /// </summary>
        /// <value>
        /// The My SQL user name.
        /// </value>
        /// <exception cref="System.NotImplementedException">MySQLUserName is not set.</exception>
        public string MySQLUserName
        {
            get
            {
                if (this.MySQLUserName_IsSet())
                {
                    return this.GetProp("MySQLUserName");
                }

                throw new System.NotImplementedException("MySQLUserName is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.MySQLUserName: set {0}", value);
                this.SetProp("MySQLUserName", value.ToString());
            }
        }

        /// <summary>
        /// My SQL user name is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool MySQLUserName_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("MySQLUserName"));
        }

        /// <summary>
        /// Gets or sets the My SQL password.
        /// </summary>
        /// <value>
        /// The My SQL password.
        /// </value>
        /// <exception cref="System.NotImplementedException">MySQLPassword is not set.</exception>
        public string MySQLPassword
        {
            get
            {
                if (this.MySQLPassword_IsSet())
                {
                    return this.GetProp("MySQLPassword");
                }

                throw new System.NotImplementedException("MySQLPassword is not set.");
            }

            set
            {
                // The value is left out of the trace.
                Logger.Trace("NorleRelConfigProvider.MySQLPassword: set");
                this.SetProp("MySQLPassword", value.ToString());
            }
        }

        /// <summary>
        /// My SQL password is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool MySQLPassword_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("MySQLPassword"));
        }

        /// <summary>
        /// Gets or sets the name of the My SQL database.
        /// </summary>
        /// <value>
        /// The name of the My SQL database.
        /// </value>
        /// <exception cref="System.NotImplementedException">MySQLDatabaseName is not set.</exception>
        public string MySQLDatabaseName
        {
            get
            {
                if (this.MySQLDatabaseName_IsSet())
                {
                    return this.GetProp("MySQLDatabaseName");
                }

                throw new System.NotImplementedException("MySQLDatabaseName is not set.");
            }

            set
            {
                Logger.Trace("NorleRelConfigProvider.MySQLDatabaseName: set {0}", value);
                this.SetProp("MySQLDatabaseName", value.ToString());
            }
        }

        /// <summary>
        /// My SQL database name is set.
        /// </summary>
        /// <returns>True if set.</returns>
        public bool MySQLDatabaseName_IsSet()
        {
            return !string.IsNullOrEmpty(this.GetProp("MySQLDatabaseName"));
        }

        #endregion
    }
}
