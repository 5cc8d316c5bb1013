// Stand-in for WinSCP's SFTP transfers: lists and downloads through SSH.NET's SftpClient.
namespace WinSCP
{
    using System.Collections.Generic;
    using System.IO;

    using Renci.SshNet;
    using Renci.SshNet.Sftp;

    internal sealed class SftpRemote : IRemote
    {
        private readonly SftpClient client;

        public SftpRemote(SessionOptions options)
        {
            // Only password authentication is offered, and a null password is sent as an empty
            // one. WinSCP can also authenticate with a private key.
            ConnectionInfo connectionInfo = new ConnectionInfo(
                options.HostName,
                options.PortNumber == 0 ? 22 : options.PortNumber,
                options.UserName,
                new PasswordAuthenticationMethod(options.UserName, options.Password ?? string.Empty));
            this.client = new SftpClient(connectionInfo);

            // Without a known host key fingerprint, only the give-up-security option lets a session in.
            this.client.HostKeyReceived += (sender, e) => e.CanTrust = options.GiveUpSecurityAndAcceptAnySshHostKey;
            this.client.Connect();
        }

        public IEnumerable<RemoteEntry> List(string remoteDirectory)
        {
            foreach (SftpFile file in this.client.ListDirectory(remoteDirectory))
            {
                if (file.Name == "." || file.Name == ".." || !(file.IsDirectory || file.IsRegularFile))
                {
                    continue;
                }

                yield return new RemoteEntry { Name = file.Name, IsDirectory = file.IsDirectory, ModifiedUtc = file.LastWriteTimeUtc };
            }
        }

        public void Download(RemoteEntry entry, string remotePath, string localPath)
        {
            using (Stream output = File.Create(localPath))
            {
                this.client.DownloadFile(remotePath, output);
            }
        }

        public void Dispose()
        {
            this.client.Dispose();
        }
    }
}
