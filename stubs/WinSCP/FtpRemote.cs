// Stand-in for WinSCP's FTP transfers: lists (Unix LIST format) and downloads through FtpWebRequest.
namespace WinSCP
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;

    /// <summary>
    /// Only the Unix LIST form below is read; WinSCP also reads other listing formats, such as
    /// DOS-style listings and MLSD, which are skipped here and leave the folder looking empty.
    /// </summary>
    internal sealed class FtpRemote : IRemote
    {
        private readonly SessionOptions options;

        public FtpRemote(SessionOptions options)
        {
            this.options = options;

            // Log in once, so wrong credentials or an unreachable host fail at Open as in WinSCP.
            using (this.Request("/", WebRequestMethods.Ftp.PrintWorkingDirectory).GetResponse())
            {
            }
        }

        public IEnumerable<RemoteEntry> List(string remoteDirectory)
        {
            List<RemoteEntry> entries = new List<RemoteEntry>();
            using (WebResponse response = this.Request(remoteDirectory, WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // drwxr-xr-x 4 1001 1001 4096 Dec 13 15:16 name with spaces
                    string[] fields = line.Split(new[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length < 9 || (line[0] != 'd' && line[0] != '-') || fields[8] == "." || fields[8] == "..")
                    {
                        continue;
                    }

                    entries.Add(new RemoteEntry { Name = fields[8], IsDirectory = line[0] == 'd' });
                }
            }

            foreach (RemoteEntry entry in entries)
            {
                if (!entry.IsDirectory)
                {
                    using (FtpWebResponse response = (FtpWebResponse)this.Request(remoteDirectory + entry.Name, WebRequestMethods.Ftp.GetDateTimestamp).GetResponse())
                    {
                        entry.ModifiedUtc = response.LastModified.ToUniversalTime();
                    }
                }
            }

            return entries;
        }

        public void Download(RemoteEntry entry, string remotePath, string localPath)
        {
            using (WebResponse response = this.Request(remotePath, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream input = response.GetResponseStream())
            using (Stream output = File.Create(localPath))
            {
                input.CopyTo(output);
            }
        }

        public void Dispose()
        {
        }

        private FtpWebRequest Request(string remotePath, string method)
        {
            // "%2F" makes the path absolute instead of relative to the login folder.
            UriBuilder uri = new UriBuilder("ftp", this.options.HostName, this.options.PortNumber == 0 ? 21 : this.options.PortNumber);
            uri.Path = "%2F" + Uri.EscapeUriString(remotePath.TrimStart('/')).Replace("#", "%23");
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri.Uri);
            request.Method = method;
            request.Credentials = new NetworkCredential(this.options.UserName, this.options.Password);
            request.UsePassive = true;
            request.UseBinary = true;
            return request;
        }
    }
}
