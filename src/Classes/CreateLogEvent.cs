using System;
using System.IO;
using System.Windows.Forms;

namespace LordeVel.Classes
{
    /// <summary>
    /// Writes the program's error lines to Logs\ErrorLog.txt beside the exe, the file that the
    /// nightly trim in TabloKayitlari looks after.
    /// </summary>
    internal class CreateLogEvent : IDisposable
    {
        private static readonly object Kilit = new object();

        /// <summary>
        /// Appends one line: time, code, text and the exception's message when there is one.
        /// </summary>
        public void UpdateErrors(Exception ex, string code, string text)
        {
            string klasor = Application.StartupPath + "\\Logs";
            string satir = DateTime.Now + " | " + code + " | " + text + " | " + (ex == null ? "" : ex.Message);
            lock (Kilit)
            {
                Directory.CreateDirectory(klasor);
                File.AppendAllText(klasor + "\\ErrorLog.txt", satir + Environment.NewLine);
            }
        }

        public void Dispose()
        {
        }
    }
}
