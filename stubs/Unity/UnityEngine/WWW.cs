// Stand-in for Unity's WWW: a GET over HTTP with HttpClient (which honours http_proxy), done on a worker thread.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> task;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                using (HttpResponseMessage res = await client.GetAsync(url))
                {
                    res.EnsureSuccessStatusCode();
                    return Encoding.UTF8.GetString(await res.Content.ReadAsByteArrayAsync());
                }
            });
        }

        public bool isDone { get { return task.IsCompleted; } }

        public string error
        {
            get
            {
                if (!task.IsCompleted)
                    return null;
                if (task.IsFaulted)
                    return task.Exception.GetBaseException().Message;
                return task.IsCanceled ? "canceled" : null;
            }
        }

        public string text { get { return task.IsCompleted && task.Status == TaskStatus.RanToCompletion ? task.Result : ""; } }

        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            return System.Web.HttpUtility.UrlEncode(s, e);
        }

        public static string UnEscapeURL(string s)
        {
            return System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8);
        }
    }
}
