<%@ WebHandler Language="C#" Class="Log" %>

using System.Web;

// Writes the request's query string to the day's log, Logs/<ddMMyyyy>.txt in this site.
public class Log : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        ErrorLog.WriteLog.Write("example", "Log.ashx", HttpUtility.UrlDecode(context.Request.Url.Query.TrimStart('?')));
        context.Response.Write("logged");
    }
}
