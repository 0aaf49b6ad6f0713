// Stand-in for UnityEngine.WWW: a real HTTP GET, done when answered.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<string> request;

        public WWW(string url) => request = client.GetStringAsync(url);

        public override bool keepWaiting => !request.IsCompleted;

        public string text => request.IsCompletedSuccessfully ? request.Result : "";

        public void Dispose() { }
    }
}
