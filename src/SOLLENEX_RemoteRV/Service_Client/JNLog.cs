/*
 * Appends timestamped, levelled lines to one file per day in a Log folder beside the executable,
 * e.g. Log/RCDLL_20261211.log.
 */
#region Using Directives

using System;
using System.IO;

#endregion Using Directives

namespace Common.JNLog
{
    public class Logger
    {
        private readonly object _lock = new object();

        public void WriteInfo(string strMsg)
        {
            Write("INFO", strMsg);
        }

        public void WriteErr(Exception ex)
        {
            Write("ERROR", ex.ToString());
        }

        private void Write(string strLevel, string strMsg)
        {
            DateTime dtNow = DateTime.Now;
            string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // Stops threads that share this instance from interleaving their lines.
            lock (_lock)
            {
                Directory.CreateDirectory(strDir);
                // One clock reading feeds both the file name and the timestamp, so each line lands
                // in its own day's file.
                File.AppendAllText(Path.Combine(strDir, "RCDLL_" + dtNow.ToString("yyyyMMdd") + ".log"),
                    dtNow.ToString(Public.RS_Format_DateTime) + " [" + strLevel + "] " + strMsg + Environment.NewLine);
            }
        }
    }
}
