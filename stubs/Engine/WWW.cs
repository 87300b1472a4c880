// Stand-in for Unity's UnityEngine.WWW download: file:// URLs are read from disk, http(s) ones fetched with
// HttpClient; the result is there (isDone) from a later frame, like a request's.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly int _startFrame = Engine.FrameCount;
        private readonly Task<byte[]> _download;
        private string _error;

        public WWW(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                _error = "Invalid URL: " + url;
            }
            else if (uri.IsFile)
            {
                _download = Task.FromResult(File.Exists(uri.LocalPath) ? File.ReadAllBytes(uri.LocalPath) : null);
                if (_download.Result == null)
                {
                    _error = "Couldn't open file " + uri.LocalPath;
                }
            }
            else
            {
                _download = Fetch(uri);
            }
        }

        private async Task<byte[]> Fetch(Uri uri)
        {
            try
            {
                using (var response = await Http.GetAsync(uri).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                        return null;
                    }
                    return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception exception)
            {
                _error = exception.Message;
                return null;
            }
        }

        /// <summary>True from the frame after the request once the data (or the failure) is in.</summary>
        public bool isDone
        {
            get { return Engine.FrameCount > _startFrame && (_download == null || _download.IsCompleted); }
        }

        /// <summary>Null, or what went wrong.</summary>
        public string error
        {
            get { return isDone ? _error : null; }
        }

        /// <summary>The data; empty until done or on failure.</summary>
        public byte[] bytes
        {
            get { return isDone && _download != null && _download.Result != null ? _download.Result : new byte[0]; }
        }

        /// <summary>The data as UTF-8 text (a byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
