/*
 * Downloads a new application version from a web server that serves HTML directory listings, and
 * copies the remote folder tree into a folder beside the running application's folder. Download
 * resolves that local folder, deletes and recreates it, then hands it to DownloadDirectory.
 * DownloadDirectory asks GetRemoteFileList to walk the listing pages recursively into relative
 * file paths, turns each path into an absolute URL and passes it to DownloadFile. DownloadFile
 * rebuilds the subfolder path from the URL segments and saves the file there. Files are fetched
 * one after another, and the first failure is logged and rethrown, leaving files already saved on
 * disk. Callers reach it through the lazily created singleton Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Utils.Updater
{
    public class Downloader
    {
        /// <summary>
        /// Volatile, so a thread taking the unlocked fast path in Instance sees a fully constructed
        /// object.
        /// </summary>
        private static volatile Downloader instance;
        private static object syncRoot = new object();

        /// <summary>
        /// Lazily creates the single Downloader; with the constructor private, this is the only way
        /// to obtain one.
        /// </summary>
        public static Downloader Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // This second check inside the lock stops two threads that both saw null
                        // from each creating an instance.
                        if (instance == null)
                            instance = new Downloader();
                    }
                }

                return instance;
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="deployUrl"></param>
        /// <param name="newVersionName">Get new version name (not full path)</param>
        /// <returns></returns>
        public async Task Download(string deployUrl, string newVersionName)
        {
            try
            {
                Logger.Trace("Downloader.Download begin");

                // The target is a sibling of the application folder named newVersionName; see
                // CalculateNewVersionDirectory.
                string fullNewVersionDirectory = CalculateNewVersionDirectory(newVersionName);

                // cleanup
                if (Directory.Exists(fullNewVersionDirectory))
                {
                    // Whatever directory was resolved is deleted with all its contents, so files
                    // left by an earlier attempt never mix with the new download; newVersionName
                    // therefore decides which sibling of the application folder is wiped.
                    Directory.Delete(fullNewVersionDirectory, true);
                }

                Logger.Trace("Downloader.Download: cleanup done");

                // create new directory
                Directory.CreateDirectory(fullNewVersionDirectory);

                Logger.Trace("Downloader.Download: directory created");

                // do the actual download by walking the remote site
                await DownloadDirectory(deployUrl, fullNewVersionDirectory);

                Logger.Trace("Downloader.Download end");
            }
            catch (Exception ex)
            {
                Logger.Error("Downloader.Download: exception: {0}", ex.Message);
                Logger.Error("Downloader.Download: exception: {0}", ex.StackTrace);
                // Errors are logged with message and stack trace, then passed on to the caller.
                throw ex;
            }
        }

        private string CalculateNewVersionDirectory(string newVersionName)
        {
            // Example: a BaseDirectory of C:\App\1.4.0\ is trimmed to C:\App\1.4.0, its parent
            // gives the root C:\App\, and a newVersionName of 1.4.1 resolves to C:\App\1.4.1,
            // beside the running version's folder.
            DirectoryInfo applicationAssemblyDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.Trim('\\'));
            string rootDirectory = applicationAssemblyDirectory.Parent.FullName + "\\";

            Logger.Trace("CalculateNewVersionDirectory: rootDirectory: {0}", rootDirectory);
            string fullNewVersionDirectory = Path.Combine(rootDirectory, newVersionName);
            Logger.Trace("CalculateNewVersionDirectory: fullNewVersionDirectory: {0}", fullNewVersionDirectory);

            return fullNewVersionDirectory;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="deployUrl">Version root</param>
        /// <param name="destinationDirectory">Root directory that we ask user to create</param>
        /// <returns></returns>
        private async Task DownloadDirectory(string deployUrl, string destinationDirectory)
        {
            Logger.Trace("Downloader.DownloadDirectory: begin");
            Logger.Trace("Downloader.DownloadDirectory: deployUrl: {0}", deployUrl);
            Logger.Trace("Downloader.DownloadDirectory: destinationDirectory: {0}", destinationDirectory);

            string sourceDeployUrl = Path.Combine(deployUrl, new DirectoryInfo(destinationDirectory).Name);
            sourceDeployUrl += "/";

            Logger.Trace("Downloader.DownloadDirectory: sourceDeployUrl: {0}", sourceDeployUrl);

            List<string> remoteFilesList = await GetRemoteFileList(sourceDeployUrl);

            List<string> remoteFileUrls = new List<string>();

            Logger.Trace("Downloader.DownloadDirectory: url count: {0}", remoteFilesList.Count);

            remoteFilesList.ForEach(fileName =>
            {
                // Create full URLs
                Uri myUri = new Uri(new Uri(sourceDeployUrl), fileName);
                string url = myUri.AbsoluteUri;
                Logger.Trace("Downloader.DownloadDirectory: url: {0}", url);
                remoteFileUrls.Add(url);
            });

            try
            {
                // Files are downloaded strictly one at a time; an exception ends the loop, so
                // later files are not fetched and those already saved stay on disk.
                foreach (var url in remoteFileUrls)
                {
                    Logger.Trace("Downloader.DownloadDirectory downloading file: {0}", url);
                    // deployUrl, not sourceDeployUrl, is passed so DownloadFile can count how many
                    // URL segments lie below it.
                    await DownloadFile(url, deployUrl, destinationDirectory);
                    Logger.Trace("Downloader.DownloadDirectory done: {0}", url);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Downloader.DownloadDirectory exception: {0}", ex.Message);
                Logger.Error("Downloader.DownloadDirectory exception: {0}", ex.StackTrace);
                throw ex;
            }
          
            Logger.Trace("Downloader.DownloadDirectory: end");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="baseDeployUrl">Version root</param>
        /// <param name="destinationDirectory">Root directory that we ask user to create</param>
        /// <returns></returns>
        private async Task DownloadFile(string fileUrl, string baseDeployUrl, string destinationDirectory)
        {
            // A new WebClient is used and disposed for each file; DefaultNetworkCredentials
            // supplies the current Windows user's credentials if the server asks for
            // authentication.
            using (var webClient = new WebClient())
            {
                webClient.Credentials = CredentialCache.DefaultNetworkCredentials;
                // remote url example: http://127.0.0.1:8888/checkin/1.4.1/lib/Utils.dll

                string shortFileName = Path.GetFileName(new Uri(fileUrl).LocalPath);
                Logger.Trace("Downloader.DownloadFile: shortFileName: {0}", shortFileName);

                // Cutting after the last slash keeps only the folder part of the URL, so its
                // Segments list ends with the file's containing folder.
                var tempUrl = fileUrl.Remove(fileUrl.LastIndexOf('/') + 1);
                Uri uri = new Uri(tempUrl); // http://127.0.0.1:8888/checkin/1.4.1/lib/

                Uri baseUri = new Uri(baseDeployUrl); // http://127.0.0.1:8888/checkin/ 

                // With the sample URLs, the folder URI has the segments /, checkin/, 1.4.1/ and
                // lib/ (4) and the base has / and checkin/ (2), so additionalSegmentCount is 2.
                int additionalSegmentCount = uri.Segments.Length - baseUri.Segments.Length;
                Logger.Trace("Downloader.DownloadFile: additionalSegmentCount: {0}", additionalSegmentCount);

                string filename = destinationDirectory;

                // Starting one past the base segments skips the version folder, which
                // destinationDirectory already stands for; in the example only i = 3 runs and
                // appends lib/. A file directly in the version folder gives a count of 1 and no
                // iterations, so it lands in destinationDirectory itself.
                for (int i = baseUri.Segments.Length + 1; i < baseUri.Segments.Length + additionalSegmentCount; i++)
                {
                    // Segments keep their trailing slash, which Path.Combine accepts as the
                    // separator before the next part.
                    filename = Path.Combine(filename, uri.Segments[i]);
                }

                filename = Path.Combine(filename, shortFileName);
                string directoryName = Path.GetDirectoryName(filename);
                // Subfolders are created on demand, since Download created only the top-level
                // folder.
                if (!Directory.Exists(directoryName))
                {
                    Logger.Trace("Downloader.DownloadFile: create directory: {0}", directoryName);
                    Directory.CreateDirectory(directoryName);
                }

                Logger.Trace("Downloader.DownloadFile: local file name to download into: {0}", filename);
                // An existing local file with the same path is overwritten.
                await webClient.DownloadFileTaskAsync(fileUrl, filename);
            }
        }


        /// <summary>
        /// Gets remote file list of the passed url. Usually it finds file and directory links as the remote
        /// server returns html pages of the links found in the directory listing of that dir.
        /// </summary>
        /// <param name="sourceDeployUrl"></param>
        /// <returns></returns>
        private async Task<List<string>> GetRemoteFileList(string sourceDeployUrl)
        {
            // The returned paths are relative to sourceDeployUrl, and entries from subfolders
            // carry their folder prefix, for example lib/Utils.dll.
            List<string> result = new List<string>();
            try
            {
                Uri myUri = new Uri(sourceDeployUrl);
                // hostname is only written to the trace log.
                string hostname = myUri.Scheme + "://" + myUri.Host;
                Logger.Trace("Downloader.GetRemoteFileList: host: {0}", hostname);

                HttpWebRequest fileListRequest = (HttpWebRequest)HttpWebRequest.Create(sourceDeployUrl);
                string html = await GetResponseFromServer(fileListRequest);
                Logger.Trace("Downloader.GetRemoteFileList: html from server: {0}", html);

                // The anchor text is captured as the second group so navigation links can be
                // skipped; because . excludes newlines, an anchor must sit on one line and start
                // exactly with <a href= followed by a double quote.
                Regex hrefRegex = new Regex("<a href=\".*?\">(?<name>.*?)</a>");
                MatchCollection hrefMatches = hrefRegex.Matches(html);

                if (hrefMatches.Count > 0)
                {
                    foreach (Match hrefMatch in hrefMatches)
                    {
                        if (hrefMatch.Success)
                        {
                            if (hrefMatch.Groups.Count > 0)
                            {
                                if (hrefMatch.Groups.Count > 1)
                                {
                                    // we do not support parent directory lookup for lynx
                                    string entry = hrefMatch.Groups[1].ToString().ToLower(new CultureInfo("en-US"));
                                    // Lowercasing with a fixed culture makes these tests
                                    // case-insensitive. The parent entries are skipped because
                                    // their href ends in a slash, and following them would make
                                    // the recursion climb back up the tree and revisit the folder
                                    // it came from.
                                    if (entry == "parent directory" || entry == ".." || entry.Contains("description"))
                                        continue;
                                }

                                // we should have href or anchor context,
                                string input = hrefMatch.Groups[0].ToString();

                                // This pattern recognises the directory at the beginning of the string 
                                // as opposed to the first match that may occur at a non-zero index. 
                                // The first match in this case is the name of the directory, too. Not what we need.
                                Regex fileNameRegex = new Regex("(?<=\\bhref=\")[^\"]*");
                                // The lookbehind takes the text after href=" up to the next quote,
                                // so the link target is used rather than the anchor text.
                                Match fileNameMatch = fileNameRegex.Match(input);
                                string fileName = fileNameMatch.Value;
                                // A trailing slash marks a folder: its listing is fetched
                                // recursively, and each returned name is prefixed with the
                                // folder's href, so lib/ plus Utils.dll gives lib/Utils.dll.
                                if (fileName.EndsWith("/"))
                                {
                                    // directory
                                    Logger.Trace("Downloader.GetRemoteFileList: detected directory: {0}", fileName);

                                    // Resolving against sourceDeployUrl, whose trailing slash
                                    // keeps its last segment, gives the absolute folder URL for
                                    // the next listing request.
                                    Uri newUrl = new Uri(new Uri(sourceDeployUrl), fileName);
                                    Logger.Trace("Downloader.GetRemoteFileList: will search in {0}", newUrl.AbsoluteUri);
                                    var files = await GetRemoteFileList(newUrl.AbsoluteUri);
                                    foreach (var f in files)
                                    {
                                        result.Add(fileName + f); // existing subdirectory + all file names from this level
                                    }
                                }
                                else
                                {
                                    // default: file remote file
                                    result.Add(fileName);
                                    Logger.Trace("Downloader.GetRemoteFileList: added file: {0}", fileName);
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                Logger.Error("Downloader.GetRemoteFileList:  Error accessing Url: {0}", sourceDeployUrl);
                // Only WebException is caught here, and only to log the failing URL before passing
                // the exception on.
                throw e;
            }

            return result;
        }

        public static async Task<string> GetResponseFromServer(HttpWebRequest fileListRequest)
        {
            // FromAsync wraps the BeginGetResponse/EndGetResponse pair in a Task so the request
            // can be awaited; the continuation then reads the whole body into a string, and a
            // failed request surfaces when it reads t.Result.
            var task = Task<WebResponse>.Factory.FromAsync(fileListRequest.BeginGetResponse,
                                                           asyncResult =>
                                                           fileListRequest.EndGetResponse(asyncResult),
                                                           null);

            // Continue after the response has been caught.
            string result = await task.ContinueWith(t => ReadStreamFromResponse(t.Result));
            return result;
        }

        private static string ReadStreamFromResponse(WebResponse response)
        {
            // StreamReader decodes as UTF-8 unless the body starts with a byte order mark for
            // another encoding.
            using (Stream responseStream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(responseStream))
            {
                // Need to return this response 
                string strContent = sr.ReadToEnd();
                return strContent;
            }
        }

        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        private Downloader()
        {
        }
    }
}
