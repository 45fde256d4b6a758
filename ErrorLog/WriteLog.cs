/*
 * Appends timestamped lines to a per-day text file in the web application's Logs folder, creating
 * the folder and the day's file when they are absent, while a static lock lets only one caller
 * touch the file at a time.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Data.SqlClient;

namespace ErrorLog
{
    public class WriteLog
    {
        public static void Write(string StrNameSpace, string strNameOfFunction, string strText)
        {
            // Needs a live request, because HttpContext.Current is null outside one and this call
            // would then throw.
            string strFilePath = HttpContext.Current.Server.MapPath("~/Logs/");
            // The name is the current day as day, month and year digits, so one file collects each
            // day's entries.
            string strFileNamePath = strFilePath + DateTime.Today.ToString("ddMMyyyy")+".txt";

            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            // One request at a time checks, creates or appends to the file, so two requests
            // neither meet a locked file nor both create the day's file.
            lock (FileLock)
            {
                if (!File.Exists(strFileNamePath))
                {
                    using (StreamWriter wrtFile = File.CreateText(strFileNamePath))
                    {
                        // Each line holds the time to the millisecond, a tab, the function name
                        // and the text.
                        wrtFile.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + "\t "+ strNameOfFunction + " : " + strText);
                    }
                }
                else
                {
                    using (StreamWriter wrtFile = File.AppendText(strFileNamePath))
                    {
                        wrtFile.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + "\t " + strNameOfFunction + ":" + strText );
                    }
                }
            }
        }

        /// <summary>
        /// One static instance covers every call in the application domain.
        /// </summary>
        private static readonly object FileLock = new object();
    }
}
