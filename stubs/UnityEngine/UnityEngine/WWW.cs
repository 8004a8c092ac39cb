// Stand-in for UnityEngine.WWW (Unity engine), for running the game without Unity: a real HTTP
// GET. A failed request is done with an empty text.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<string> request;

        public WWW(string url) { request = Get(url); }

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return request.IsCompleted ? request.Result : ""; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        private static async Task<string> Get(string url)
        {
            try
            {
                return await client.GetStringAsync(url).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
