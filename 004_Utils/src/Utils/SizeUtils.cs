namespace Utils
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    public static class SizeUtils
    {
        static readonly string[] sizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB" };

        /// <summary>
        /// Bytes of all files under the folder, recursively; 0 when the folder doesn't exist.
        /// </summary>
        public static Task<long> GetDirectorySizeAsync(string path)
        {
            return Task.Run(() =>
            {
                var directory = new DirectoryInfo(path);
                if (!directory.Exists)
                {
                    return 0L;
                }

                long size = 0;
                foreach (FileInfo file in directory.EnumerateFiles("*", SearchOption.AllDirectories))
                {
                    size += file.Length;
                }

                return size;
            });
        }

        /// <summary>
        /// Total bytes of the drive that holds the path; -1 when it cannot be read.
        /// </summary>
        public static long GetTotalDiskSize(string driveName)
        {
            try
            {
                return new DriveInfo(driveName).TotalSize;
            }
            catch (Exception ex)
            {
                Logger.Error("SizeUtils.GetTotalDiskSize: {0}: {1}", driveName, ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// For example 1536 gives "1.5 KB".
        /// </summary>
        public static string SizeSuffix(this long value)
        {
            if (value < 0)
            {
                return "-" + SizeSuffix(-value);
            }

            int magnitude = value == 0 ? 0 : (int)Math.Log(value, 1024);
            decimal adjustedSize = (decimal)value / (1L << (magnitude * 10));

            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0} {1}", adjustedSize, sizeSuffixes[magnitude]);
        }
    }
}
