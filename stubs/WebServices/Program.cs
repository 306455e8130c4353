// Stand-in for the web server (IIS) that hosts the BaseCamp web service and the mail relay: runs
// BaseCampServices.asmx and SendEmail.aspx from its folder under ASP.NET and answers on 127.0.0.1, port
// BASECAMP_WEB_PORT (default 8765), the requests sent to it as to an HTTP proxy, whatever host they name:
// a path ending in BaseCampServices.asmx reaches the web service, one ending in SendEmail.aspx the relay.
// Both keep their state under BASECAMP_WEB_DATA (default the folder "data" beside the host).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace BaseCampWebHost
{
    class Program
    {
        static void Main(string[] args)
        {
            string sFolder = AppDomain.CurrentDomain.BaseDirectory;
            int iPort = int.Parse(Environment.GetEnvironmentVariable("BASECAMP_WEB_PORT") ?? "8765");

            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("BASECAMP_WEB_DATA")))
                Environment.SetEnvironmentVariable("BASECAMP_WEB_DATA", Path.Combine(sFolder, "data"));

            WebHost oHost = (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", sFolder);
            TcpListener oListener = new TcpListener(IPAddress.Loopback, iPort);
            oListener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + iPort + ", data in " + Environment.GetEnvironmentVariable("BASECAMP_WEB_DATA"));

            while (true)
            {
                TcpClient oClient = oListener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        Serve(oHost, oClient);
                    }
                    catch (IOException)
                    {
                        // The client went away before the answer.
                    }
                });
            }
        }

        /// <summary>
        /// Reads one request, hands it to ASP.NET by the last part of its path and closes the connection.
        /// </summary>
        private static void Serve(WebHost oHost, TcpClient oClient)
        {
            using (oClient)
            using (NetworkStream oStream = oClient.GetStream())
            {
                List<string> lstLines = new List<string>();
                StringBuilder sbLine = new StringBuilder();
                Dictionary<string, string> dctHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                int iByte;

                // The request line and the headers, up to the empty line.
                while ((iByte = oStream.ReadByte()) >= 0)
                {
                    if (iByte == '\n')
                    {
                        if (sbLine.Length == 0)
                            break;
                        lstLines.Add(sbLine.ToString());
                        sbLine.Length = 0;
                    }
                    else if (iByte != '\r')
                        sbLine.Append((char)iByte);
                }
                if (lstLines.Count == 0)
                    return;
                foreach (string sHeader in lstLines.GetRange(1, lstLines.Count - 1))
                    dctHeaders[sHeader.Substring(0, sHeader.IndexOf(':')).Trim()] = sHeader.Substring(sHeader.IndexOf(':') + 1).Trim();

                if (dctHeaders.ContainsKey("Expect"))
                    oStream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);

                byte[] oBody = new byte[dctHeaders.ContainsKey("Content-Length") ? int.Parse(dctHeaders["Content-Length"]) : 0];
                for (int iRead = 0; iRead < oBody.Length; )
                {
                    int iCount = oStream.Read(oBody, iRead, oBody.Length - iRead);
                    if (iCount == 0)
                        return;
                    iRead += iCount;
                }

                // A proxy request names the whole URL, a direct one only the path.
                string[] aRequest = lstLines[0].Split(' ');
                Uri oUrl = new Uri(new Uri("http://127.0.0.1/"), aRequest[1]);
                string sPage = oUrl.AbsolutePath.Substring(oUrl.AbsolutePath.LastIndexOf('/') + 1);
                byte[] oResponse = oHost.Process(aRequest[0], sPage, oUrl.Query.TrimStart('?'), dctHeaders, oBody);
                oStream.Write(oResponse, 0, oResponse.Length);
            }
        }
    }

    /// <summary>
    /// Lives in the ASP.NET application's domain and runs each request there.
    /// </summary>
    public class WebHost : MarshalByRefObject
    {
        public byte[] Process(string sVerb, string sPage, string sQuery, Dictionary<string, string> dctHeaders, byte[] oBody)
        {
            WorkerRequest oRequest = new WorkerRequest(sVerb, sPage, sQuery, dctHeaders, oBody);

            HttpRuntime.ProcessRequest(oRequest);
            oRequest.Done.WaitOne();
            return oRequest.GetResponse();
        }

        /// <summary>
        /// The host keeps this object for as long as it runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// One request as ASP.NET sees it; collects the response to send back in one piece.
    /// </summary>
    class WorkerRequest : SimpleWorkerRequest
    {
        private string m_sVerb;
        private Dictionary<string, string> m_dctHeaders;
        private byte[] m_oBody;
        private string m_sStatus = "200 OK";
        private StringBuilder m_sbHeaders = new StringBuilder();
        private MemoryStream m_oResponse = new MemoryStream();

        public ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string sVerb, string sPage, string sQuery, Dictionary<string, string> dctHeaders, byte[] oBody)
            : base(sPage, sQuery, TextWriter.Null)
        {
            m_sVerb = sVerb;
            m_dctHeaders = dctHeaders;
            m_oBody = oBody;
        }

        public override string GetHttpVerbName()
        {
            return m_sVerb;
        }

        public override string GetKnownRequestHeader(int index)
        {
            return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            string sValue;

            m_dctHeaders.TryGetValue(name, out sValue);
            return sValue;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> lstHeaders = new List<string[]>();

            foreach (KeyValuePair<string, string> oHeader in m_dctHeaders)
                lstHeaders.Add(new string[] { oHeader.Key, oHeader.Value });
            return lstHeaders.ToArray();
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return m_oBody;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            m_sStatus = statusCode + " " + statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        /// <summary>
        /// The length and the connection headers are the host's own: it closes every connection, as a proxy would
        /// say to its client.
        /// </summary>
        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name != "Content-Length" && name != "Connection" && name != "Transfer-Encoding")
                m_sbHeaders.Append(name + ": " + value + "\r\n");
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            m_oResponse.Write(data, 0, length);
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            Done.Set();
        }

        public byte[] GetResponse()
        {
            byte[] oHead = Encoding.ASCII.GetBytes("HTTP/1.1 " + m_sStatus + "\r\n" + m_sbHeaders +
                "Content-Length: " + m_oResponse.Length + "\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n");
            MemoryStream oAll = new MemoryStream();

            oAll.Write(oHead, 0, oHead.Length);
            m_oResponse.WriteTo(oAll);
            return oAll.ToArray();
        }
    }
}
