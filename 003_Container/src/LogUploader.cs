/*
 * Compresses the logger's log directory into a zip file next to it and uploads it through a
 * WordPress XML-RPC wrapper, with size limits before and after compression. Upload deletes any
 * leftover zip, measures the directory, zips it under the logger's lock, checks the zip size,
 * builds a server file name, uploads the bytes and deletes the zip. Every exception is caught and
 * logged, so the returned task does not fault.
 */
namespace Container
{
    using JoeBlogs;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Threading.Tasks;
    using Utils;
    using Utils = global::Utils;

    internal class LogUploader
    {
        /// <summary>
        /// Skips with an error log when the directory is 100 MiB or more, or the zip is 10 MiB or
        /// more. A random GUID stands in for the install id when none is configured.
        /// </summary>
        public static async Task Upload()
        {
            Utils.Logger.Trace("Log begin");

            var logDirectoryPath =
                Utils.Logger.GetFullLogDirectoryName();

            var destinationZipFileName
                = logDirectoryPath
                    + ".zip";

            try
            {
                // File.Delete does nothing when the file is absent; removing a leftover zip
                // matters because ZipFile.CreateFromDirectory throws when the destination already
                // exists.
                File.Delete(destinationZipFileName);
                var logDirectorySize =
                    await Utils.SizeUtils
                        .GetDirectorySizeAsync(logDirectoryPath);

                if (logDirectorySize < logDirectoryLimitBytes)
                {
                    await Task.Run(
                        () =>
                            {
                                // Holds the logger's lock object during compression so log writes
                                // that take the same lock wait until the zip is complete.
                                lock (Logger.LockObject)
                                {
                                    ZipFile.CreateFromDirectory(
                                        logDirectoryPath,
                                        destinationZipFileName);
                                }
                            });

                    var zippedDirectorySize
                        = new FileInfo(destinationZipFileName).Length;

                    if (zippedDirectorySize < uploadLimitBytes)
                    {
                        using (var wpWrapper =
                            new WordPressWrapper(
                                UploadUrl,
                                Login,
                                Password))
                        {
                            var installID
                                = Guid.NewGuid().ToString();

                            if (ConfigProvider.Instance.InstallId_IsSet())
                            {
                                installID
                                    = ConfigProvider.Instance.InstallId;
                            }

                            // {2} is the executable name, so the name reads executable, install
                            // id, timestamp; for program app.exe and install id X it is app_X_
                            // followed by yyyyMMddTHHmmss and .zip. Overwrite=true replaces a
                            // server file of the same name.
                            var serverFileName
                                = string.Format(
                                    "{2}_{0}_{1}.zip",
                                    installID,
                                    DateTime.Now.ToString(
                                        "yyyyMMddTHHmmss"),
                                    Path.GetFileNameWithoutExtension(
                                        Process.GetCurrentProcess().
                                        MainModule.FileName));

                            // The file read and upload run on a pool thread; the wrapper is
                            // disposed only after the awaited task finishes.
                            await
                                Task.Run(
                                    () =>
                                        {
                                            var fileBytes
                                                = File.ReadAllBytes(
                                                    destinationZipFileName);

                                            var data
                                                = new JoeBlogs.Data
                                                    {
                                                        Bits = fileBytes,
                                                        Name = serverFileName,
                                                        Overwrite = true,
                                                        Type = "application/zip"
                                                    };

                                            wpWrapper.UploadFile(data);
                                        });
                        }
                    }
                    else
                    {
                        Utils.Logger.Error(
                            "Log: zipped directory size is {0}, so skip",
                            SizeUtils.SizeSuffix(zippedDirectorySize));
                    }

                    // Runs after a finished upload or a zip found too large; if the upload throws,
                    // the zip stays and the delete at the start of the next call removes it.
                    File.Delete(destinationZipFileName);
                }
                else
                {
                    Utils.Logger.Error(
                        "Log: log directory size is {0}, so skip",
                        SizeUtils.SizeSuffix(logDirectorySize));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }

            Utils.Logger.Trace("Log end");
        }

        /// <summary>
        /// 100 MiB is 104857600 bytes, compared with the uncompressed directory size.
        /// </summary>
        private static long logDirectoryLimitBytes = 100 * 1024 * 1024;
        /// <summary>
        /// 10 MiB is 10485760 bytes, compared with the zip file length.
        /// </summary>
        private static long uploadLimitBytes = 10 * 1024 * 1024;
        private static string UploadUrl
            = "https://stat.example/xmlrpc.php";
        private static string Login = "<UPLOAD_LOGIN>";
        private static string Password = "<UPLOAD_PASSWORD>";
    }
}
