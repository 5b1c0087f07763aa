/*
 * Appends timestamped text to log files, opening and closing a UTF-8 StreamWriter in append mode
 * on each call so no file stays open between writes. One-argument methods use the constructor's
 * path, while two-argument overloads write to the path they are given.
 */
using System;
using System.IO;
using System.Text;
namespace ConsoleApplication2
{
    class LogHelper
    {
        /// <summary>
        /// With the parameterless constructor this stays empty, and StreamWriter rejects an empty
        /// path, so only the two-argument overloads work then.
        /// </summary>
        string logFile = "";
        public LogHelper() {

        }
        public LogHelper(string logFile)
        {
            this.logFile = logFile;
        }
        public void Write(string text)
        {
            using (var streamWriter = new StreamWriter(logFile, true, System.Text.Encoding.UTF8))
            {
                streamWriter.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
            }
        }
       
        /// <summary>
        /// Unlike the one-argument Write, this adds no line break, so repeated calls run together
        /// on one line.
        /// </summary>
        public void Write(string logFile, string text)
        {
            using (var streamWriter = new StreamWriter(logFile, true, System.Text.Encoding.UTF8))
            {
                streamWriter.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }


        public void WriteLine(string text)
        {
            text = text + "\r\n";
            using (var streamWriter = new StreamWriter(logFile, true,System.Text.Encoding.UTF8))
            {
                streamWriter.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }



        public void WriteLine(string logFile, string text)
        {
            text = text + "\r\n";
            using (var streamWriter = new StreamWriter(logFile, true, System.Text.Encoding.UTF8))
            {
                streamWriter.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }
    }
}
