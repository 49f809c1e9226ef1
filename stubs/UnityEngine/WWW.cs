// Stand-in for the Unity engine (not Unity's code): WWW makes a real HTTP request with
// HttpClient to the URL it is given; a coroutine that yields it resumes once it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool m_Done;
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone { get { return m_Done; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            var request = form == null ? mClient.GetAsync(url) : mClient.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
            request.ContinueWith(t =>
            {
                try
                {
                    var response = t.Result;
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = (e.InnerException ?? e).Message; }
                m_Done = true;
            });
        }
    }
}
