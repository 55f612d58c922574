/*
 * Appends tab-separated lines of a timestamp, module, page, method and error to Logs/LogWriter.txt
 * under the web app root.
 */
using System;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    public static class LogWriter
    {
        private static readonly object sync = new object();

        public static void WriteLog(string page, string method, string error, string module)
        {
            string folder = Path.Combine(HttpRuntime.AppDomainAppPath, "Logs");
            Directory.CreateDirectory(folder);
            // This lock object is separate from ErrorLog's, so it serializes writes only to this
            // file, within this application domain.
            lock (sync)
            {
                File.AppendAllText(Path.Combine(folder, "LogWriter.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + module + "\t" + page + "\t" + method + "\t" + error + Environment.NewLine);
            }
        }
    }
}
