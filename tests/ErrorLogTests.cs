/*
 * Sends two requests to the logging handler, then checks that the day's log file holds exactly two
 * lines, in request order.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace Tests
{
    public class ErrorLogTests
    {
        [Fact]
        public void TwoRequestsOfTheExampleWriteTwoLinesToTheDaysLog()
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadString(Service.Url + "errorlog/Log.ashx?first%20text");
                client.DownloadString(Service.Url + "errorlog/Log.ashx?second");
            }
            // The file lives under Logs in ERRORLOG_DIR and is named by today's date as day, month
            // and four-digit year.
            string[] lines = File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("ERRORLOG_DIR"),
                "Logs", DateTime.Today.ToString("ddMMyyyy") + ".txt"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("\t Log.ashx : first text", lines[0]);
            Assert.EndsWith("\t Log.ashx:second", lines[1]);
        }
    }
}
