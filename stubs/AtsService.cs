// Stand-in for the ATS web service: a small HTTP server that answers the SOAP call IsAllowedZone
// with true when the caller's address lies in the allowed zone, false otherwise, and prints each
// answer.
// Usage: mono AtsService.exe PREFIX ZONE, e.g. http://127.0.0.1:8099/ 127.0.0. (ZONE is the
// start of the allowed addresses).
using System;
using System.IO;
using System.Net;
using System.Text;

class AtsService
{
    static void Main(string[] args)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(args[0]);
        listener.Start();
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string request = new StreamReader(context.Request.InputStream).ReadToEnd();
            if (!request.Contains("<IsAllowedZone"))
            {
                context.Response.StatusCode = 400;
                context.Response.Close();
                continue;
            }
            string caller = context.Request.RemoteEndPoint.Address.ToString();
            bool allowed = caller.StartsWith(args[1]);
            Console.WriteLine("IsAllowedZone {0}: {1}", caller, allowed ? "true" : "false");
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<IsAllowedZoneResponse xmlns=\"http://tempuri.org/\"><IsAllowedZoneResult>"
                + (allowed ? "true" : "false")
                + "</IsAllowedZoneResult></IsAllowedZoneResponse></soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
