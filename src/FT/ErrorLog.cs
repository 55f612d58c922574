/*
 * Appends tab-separated lines of a millisecond local timestamp, page, step and text to
 * Logs/ErrorLog.txt under the web app root.
 */
using System;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    public static class ErrorLog
    {
        private static readonly object sync = new object();

        public static void WriteLog(string page, string step, string text)
        {
            string folder = Path.Combine(HttpRuntime.AppDomainAppPath, "Logs");
            Directory.CreateDirectory(folder);
            // The static lock serializes appends within this application domain, so lines are not
            // interleaved.
            lock (sync)
            {
                File.AppendAllText(Path.Combine(folder, "ErrorLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + page + "\t" + step + "\t" + text + Environment.NewLine);
            }
        }
    }
}
