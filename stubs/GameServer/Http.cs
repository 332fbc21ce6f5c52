// Stand-in for the game's web servers (room configuration, goods list, feedback, payment), reached as an HTTP proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace EldetoServer
{
    /// <summary>
    /// A tiny HTTP/1.1 proxy-style server on 127.0.0.1: the request line carries an absolute URI for
    /// any web host, and the path decides the answer. One request per connection.
    /// </summary>
    public class HttpStandIn
    {
        // The rooms of the three levels: entry fee, base score, minimum coins (GameTypeInfoUtil.cs reads them).
        public static readonly int[][] Levels = { new[] { 100, 100, 10000 }, new[] { 500, 500, 100000 }, new[] { 2000, 2000, 500000 } };
        const string FeedbackSalt = "YOUR_FEEDBACK_SALT";

        TcpListener listener;
        Thread thread;

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            thread = new Thread(Accept) { IsBackground = true, Name = "http" };
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(c));
            }
        }

        void Serve(TcpClient c)
        {
            try
            {
                using (c)
                {
                    NetworkStream s = c.GetStream();
                    string[] request = ReadLine(s).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string h = ReadLine(s); h.Length > 0; h = ReadLine(s))
                    {
                        int i = h.IndexOf(':');
                        if (i > 0)
                            headers[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim();
                    }
                    string v;
                    if (headers.TryGetValue("Expect", out v) && v.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                        Write(s, "HTTP/1.1 100 Continue\r\n\r\n");
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out v) ? int.Parse(v) : 0];
                    for (int n = 0, r; n < body.Length; n += r)
                        if ((r = s.Read(body, n, body.Length - n)) <= 0)
                            break;
                    Uri uri = new Uri(request[1].StartsWith("/") ? "http://" + (headers.TryGetValue("Host", out v) ? v : "localhost") + request[1] : request[1]);
                    int status;
                    string answer = Answer(uri, Encoding.UTF8.GetString(body), out status);
                    Console.Out.WriteLine("http {0} {1} -> {2}", request[0], uri, status);
                    byte[] data = Encoding.UTF8.GetBytes(answer);
                    Write(s, string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                        status, status == 200 ? "OK" : "Not Found", data.Length));
                    s.Write(data, 0, data.Length);
                }
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("http error: " + e.Message);
            }
        }

        static string Answer(Uri uri, string body, out int status)
        {
            status = 200;
            string path = uri.AbsolutePath.ToLowerInvariant();
            if (path.EndsWith("/gameconfig.xml"))
            {
                var sb = new StringBuilder("<root>");
                foreach (int[] l in Levels)
                    sb.AppendFormat("<x fee=\"{0}\" baseScore=\"{1}\" condition=\"{2}\"/>", l[0], l[1], l[2]);
                return sb.Append("</root>").ToString();
            }
            if (path.EndsWith("/chargeinfo.aspx"))
            {
                var sb = new StringBuilder("<list gameid=\"214\" codepayid=\"1\">");
                int[] prices = { 6, 30, 68, 128 };
                for (int i = 0; i < prices.Length; i++)
                    sb.AppendFormat("<item itemid=\"{0}\" name=\"{1}万金币\" price=\"{2}\" hot=\"{3}\" rate=\"1元=1万金币\" count=\"{4}\"/>",
                        i + 1, prices[i], prices[i], i == 1 ? 1 : 0, prices[i] * 10000);
                return sb.Append("</list>").ToString();
            }
            if (path.EndsWith("/mobilefeedback.aspx"))
            {
                Dictionary<string, string> f = Form(body);
                string check = Md5(Get(f, "uid") + Get(f, "loginname") + Get(f, "question").Trim() + FeedbackSalt);
                return check == Get(f, "checkvalue") && Get(f, "question").Trim().Length > 0 ? "1|ok" : "0|bad checkvalue";
            }
            if (path.EndsWith("/trade_alipay.aspx"))
                return "0|unpaid";
            if (path.EndsWith("/callback_alipay.aspx"))
                return "0";
            status = 404;
            return "";
        }

        static Dictionary<string, string> Form(string body)
        {
            var f = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int i = pair.IndexOf('=');
                if (i > 0)
                    f[pair.Substring(0, i)] = WebUtility.UrlDecode(pair.Substring(i + 1));
            }
            return f;
        }

        static string Get(Dictionary<string, string> f, string key)
        {
            string v;
            return f.TryGetValue(key, out v) ? v : "";
        }

        static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        static string ReadLine(Stream s)
        {
            var b = new List<byte>();
            for (int c = s.ReadByte(); c >= 0 && c != '\n'; c = s.ReadByte())
                if (c != '\r')
                    b.Add((byte)c);
            return Encoding.ASCII.GetString(b.ToArray());
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.ASCII.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
