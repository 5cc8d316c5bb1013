// Stand-in for the WinSCP .NET assembly: the members NorleRel uses. A Session really copies a remote
// folder tree into a local folder, over SFTP through SSH.NET's SftpClient and over FTP through the
// framework's FtpWebRequest.
namespace WinSCP
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public enum Protocol
    {
        Sftp,
        Ftp
    }

    public enum SynchronizationMode
    {
        Local
    }

    public enum SynchronizationCriteria
    {
        Time
    }

    public sealed class SessionOptions
    {
        public Protocol Protocol { get; set; }

        public string HostName { get; set; }

        /// <summary>0 means the protocol's default port (22 for SFTP, 21 for FTP).</summary>
        public int PortNumber { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool GiveUpSecurityAndAcceptAnySshHostKey { get; set; }
    }

    public sealed class TransferEventArgs : EventArgs
    {
        public string FileName { get; internal set; }

        public SessionRemoteException Error { get; internal set; }
    }

    public delegate void FileTransferredEventHandler(object sender, TransferEventArgs e);

    public sealed class SessionRemoteException : Exception
    {
        internal SessionRemoteException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    public sealed class SynchronizationResult
    {
        internal SessionRemoteException Failure { get; set; }

        /// <summary>Throws the failure that stopped the synchronization, if any.</summary>
        public void Check()
        {
            if (this.Failure != null)
            {
                throw this.Failure;
            }
        }
    }

    /// <summary>One remote folder entry.</summary>
    internal sealed class RemoteEntry
    {
        public string Name;
        public bool IsDirectory;
        public DateTime ModifiedUtc;
    }

    /// <summary>What a protocol offers the session: list a folder, download a file.</summary>
    internal interface IRemote : IDisposable
    {
        IEnumerable<RemoteEntry> List(string remoteDirectory);

        void Download(RemoteEntry entry, string remotePath, string localPath);
    }

    public sealed class Session : IDisposable
    {
        private IRemote remote;

        public event FileTransferredEventHandler FileTransferred;

        public void Open(SessionOptions sessionOptions)
        {
            try
            {
                this.remote = sessionOptions.Protocol == Protocol.Ftp
                    ? (IRemote)new FtpRemote(sessionOptions)
                    : new SftpRemote(sessionOptions);
            }
            catch (Exception ex)
            {
                throw new SessionRemoteException("Connection failed. " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Local mode: downloads every remote file, in all sub-folders, that is missing locally or
        /// newer than the local copy, and gives it the remote modification time. Nothing is removed.
        /// </summary>
        public SynchronizationResult SynchronizeDirectories(
            SynchronizationMode mode,
            string localPath,
            string remotePath,
            bool removeFiles,
            bool mirror,
            SynchronizationCriteria criteria)
        {
            if (this.remote == null)
            {
                throw new InvalidOperationException("Session is not opened");
            }

            SynchronizationResult result = new SynchronizationResult();
            // Only the Local mode is implemented, and mode, removeFiles, mirror and criteria are
            // never read. In WinSCP, removeFiles also deletes local files that are absent
            // remotely, and mirror also replaces local files that are newer than the remote ones.
            this.Synchronize(localPath, remotePath.TrimEnd('/'), result);
            return result;
        }

        public void Dispose()
        {
            if (this.remote != null)
            {
                this.remote.Dispose();
                this.remote = null;
            }
        }

        private bool Synchronize(string localDirectory, string remoteDirectory, SynchronizationResult result)
        {
            List<RemoteEntry> entries;
            try
            {
                entries = new List<RemoteEntry>(this.remote.List(remoteDirectory + "/"));
            }
            catch (Exception ex)
            {
                result.Failure = new SessionRemoteException("Error listing directory '" + remoteDirectory + "'. " + ex.Message, ex);
                return false;
            }

            Directory.CreateDirectory(localDirectory);
            foreach (RemoteEntry entry in entries)
            {
                string remotePath = remoteDirectory + "/" + entry.Name;
                string localPath = Path.Combine(localDirectory, entry.Name);
                if (entry.IsDirectory)
                {
                    if (!this.Synchronize(localPath, remotePath, result))
                    {
                        return false;
                    }

                    continue;
                }

                if (File.Exists(localPath) && File.GetLastWriteTimeUtc(localPath) >= entry.ModifiedUtc)
                {
                    continue;
                }

                TransferEventArgs args = new TransferEventArgs { FileName = remotePath };
                try
                {
                    this.remote.Download(entry, remotePath, localPath);
                    File.SetLastWriteTimeUtc(localPath, entry.ModifiedUtc);
                }
                catch (Exception ex)
                {
                    args.Error = new SessionRemoteException("Error transferring file '" + remotePath + "'. " + ex.Message, ex);
                    result.Failure = args.Error;
                }

                if (this.FileTransferred != null)
                {
                    this.FileTransferred(this, args);
                }

                if (result.Failure != null)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
