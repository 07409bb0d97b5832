// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): real HTTP GET/POST through HttpClient,
// started at construction and not blocking the frame; file:// (and jar:file://) URLs are read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient _http = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        volatile bool _done;
        byte[] _bytes = new byte[0];
        string _error;
        Texture2D _texture;
        readonly string _url;

        public WWW(string url)
        {
            _url = url;
            Start(null, null);
        }

        public WWW(string url, WWWForm form)
        {
            _url = url;
            Start(form.data, form.headers);
        }

        public bool isDone
        {
            get { return _done; }
        }

        // Null on success; the transport error or "<status> <reason>" for an HTTP status >= 400.
        public string error
        {
            get { return _done ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _done ? _bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!_done)
                {
                    return "";
                }
                string s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (!_done)
                {
                    return new Texture2D(2, 2);
                }
                if (_texture == null)
                {
                    _texture = new Texture2D(2, 2);
                    _texture.LoadImage(_bytes);
                }
                return _texture;
            }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }

        void Start(byte[] postData, Dictionary<string, string> headers)
        {
            string u = _url ?? "";
            string path = null;
            if (u.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                path = u.Substring("jar:file://".Length);
            }
            else if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = u.Substring("file://".Length);
            }
            if (path != null)
            {
                try
                {
                    _bytes = File.ReadAllBytes(File.Exists(path) ? path : Uri.UnescapeDataString(path));
                }
                catch (Exception e)
                {
                    _error = "Couldn't open file " + path + ": " + e.Message;
                }
                _done = true;
                return;
            }
            Task.Run(() => Fetch(u, postData, headers));
        }

        async Task Fetch(string u, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, u);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            contentType = h.Value;
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage response = await _http.SendAsync(request, _cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
                    _bytes = body;
                    if ((int)response.StatusCode >= 400)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) when (_cancel.IsCancellationRequested)
            {
                _error = "Request aborted";
            }
            catch (Exception e)
            {
                _error = e.GetBaseException().Message;
            }
            finally
            {
                _done = true;
            }
        }
    }

    // Form fields for a POST, sent as application/x-www-form-urlencoded.
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in _fields)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append('&');
                    }
                    sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
