// Stand-in for the Unity engine: WWW (real HTTP GET/POST on a background task; file:// URLs and plain paths read the file).
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>
        /// Requests in this stub stop after 30 seconds and put the timeout's message in error,
        /// while Unity's WWW sets no such limit of its own.
        /// </summary>
        private static readonly HttpClient m_staClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private volatile bool m_done;
        private byte[] m_bytes = new byte[0];
        private string m_error;

        public WWW(string url) : this(url, null)
        {
        }

        // 有 postData 时用 POST（HttpMgr 这类调用方用）
        public WWW(string url, byte[] postData)
        {
            if (url.StartsWith("file://") || !url.Contains("://"))
            {
                string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
                try
                {
                    m_bytes = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    m_error = e.Message;
                }
                m_done = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response;
                    if (postData == null)
                    {
                        response = await m_staClient.GetAsync(url);
                    }
                    else
                    {
                        ByteArrayContent content = new ByteArrayContent(postData);
                        content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        response = await m_staClient.PostAsync(url, content);
                    }
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_error = e.Message;
                }
                finally
                {
                    m_done = true;
                }
            });
        }

        public bool isDone
        {
            get { return m_done; }
        }

        public string error
        {
            get { return m_done ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return m_done ? m_bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        // 只读出图片宽高的空白贴图
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D();
                tex.LoadImage(bytes);
                return tex;
            }
        }
    }
}
