/*
 * Opens a link in a browser by trying three launches in turn, each only if the previous one
 * failed. It first uses the handler registered for the link, then IEXPLORE.EXE by bare name, then
 * IEXPLORE.EXE by the full path read from the registry. Failures of the last two attempts are only
 * written to the trace log, and from the first attempt only Win32Exception is caught.
 */
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;


namespace Utils
{
    public class WebLinksOpener
    {
        private static string IEName = "IEXPLORE.EXE";

        public static void OpenLink(string link)
        {
            bool linkOpened = false;
            try
            {
                // With shell execution, the link itself is started, so it opens in the handler
                // registered for its scheme.
                ProcessStartInfo psi = new ProcessStartInfo(link);
                Process.Start(psi);
                linkOpened = true;
            }
            catch (System.ComponentModel.Win32Exception exceptionW)
            {
                // http://stackoverflow.com/questions/8357313/how-to-open-explorer-url-with-autohotkey/8359424#8359424
                Logger.Trace(exceptionW.Message);
                Logger.Trace(exceptionW.StackTrace);

                linkOpened = false;
            }

            try
            {
                if (!linkOpened)
                {
                    Logger.Trace("WebLinksOpener.OpenLink: trying to open the link directly from IE");
                    Process.Start(IEName, link);
                    linkOpened = true;
                }
            }
            catch (System.Exception exception)
            {
                Logger.Trace(exception.Message);
                Logger.Trace(exception.StackTrace);
                linkOpened = false;
            }

            try
            {
                if (!linkOpened)
                {
                    // GetFullIEName returns an empty string when the registry lacks the entry;
                    // starting that throws, and the error is logged like any other failure here.
                    string fullIEName = GetFullIEName();
                    Logger.Trace(string.Format("WebLinksOpener.OpenLink: got full IE name: {0}", fullIEName));
                    Logger.Trace("WebLinksOpener.OpenLink: trying to open IE from full name");
                    Process.Start(fullIEName, link);
                }
            }
            catch (System.Exception exception)
            {
                Logger.Trace(exception.Message);
                Logger.Trace(exception.StackTrace);
            }
        }

        private static string GetFullIEName()
        {
            string path = string.Empty;
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE"))
            {
                if (rk != null)
                {
                    object pathValue = rk.GetValue("Path");
                    if (pathValue != null)
                    {
                        path = (string)pathValue;
                        // A trailing semicolon in the Path value is cut before the executable name
                        // is appended, so C:\Browser; becomes C:\Browser\IEXPLORE.EXE.
                        if (path.EndsWith(";"))
                        {
                            path = path.Remove(path.Length - 1);
                        }
                        path = Path.Combine(path, IEName);
                    }
                }
            }
            return path;
        }
    }
}
