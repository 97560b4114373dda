// Stand-in for the game's web servers (news, translations, suggestions): one small HTTP server on loopback that answers from what the host gives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Server
{
    /// <summary>A news announcement, in the shape the main screen parses.</summary>
    public class NewsItem
    {
        public int id;
        public string newsId;
        /// <summary>Language code, or empty for the announcement not tied to one language.</summary>
        public string lang = string.Empty;
        public string news;
        public string posted;
    }

    /// <summary>A translation suggestion as the game posts it.</summary>
    public class Suggestion
    {
        public string lang;
        public string symbol;
        public string text;
        public string hash;
        public string uid;
    }

    /// <summary>
    /// host API. Routes (all POST with url-encoded form fields):
    /// news (lang) answers the last news item of that language as JSON, or nothing;
    /// translations (lang, uid) answers that language's entries as a JSON object symbol -> text;
    /// suggest (lang, symbol, text, hash, uid) records the suggestion and answers "1".
    /// </summary>
    public class GameServer
    {
        private HttpListener _listener;
        private Thread _thread;

        /// <summary>The news items served.</summary>
        public readonly List<NewsItem> News = new List<NewsItem>();

        /// <summary>The translations served: language code -> symbol -> text.</summary>
        public readonly Dictionary<string, Dictionary<string, string>> Translations = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>The suggestions received, in order.</summary>
        public readonly List<Suggestion> Suggestions = new List<Suggestion>();

        /// <summary>e.g. http://127.0.0.1:12345/ while running, else null.</summary>
        public string BaseUrl { get; private set; }

        public string NewsUrl { get { return BaseUrl + "news"; } }

        public string TranslationsUrl { get { return BaseUrl + "translations"; } }

        public string SuggestionUrl { get { return BaseUrl + "suggest"; } }

        /// <summary>Adds the translation files of a folder: each &lt;lang&gt;.json a list of entries with symbol and text, as in StreamingAssets/Localization.</summary>
        public void LoadTranslations(string folder)
        {
            foreach (string path in Directory.GetFiles(folder, "*.json"))
            {
                Dictionary<string, string> texts = new Dictionary<string, string>();
                foreach (Entry entry in JsonConvert.DeserializeObject<List<Entry>>(File.ReadAllText(path)))
                {
                    texts[entry.symbol] = entry.text;
                }
                lock (this)
                {
                    Translations[Path.GetFileNameWithoutExtension(path)] = texts;
                }
            }
        }

        /// <summary>Starts listening on a free loopback port; returns the base URL.</summary>
        public string Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
            return BaseUrl;
        }

        public void Stop()
        {
            if (_listener == null)
            {
                return;
            }
            _listener.Close();
            _thread.Join();
            _listener = null;
            BaseUrl = null;
        }

        private void Serve()
        {
            HttpListener listener = _listener;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed by Stop
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Dictionary<string, string> form;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                form = ParseForm(reader.ReadToEnd());
            }
            string lang = Field(form, "lang");
            string body;
            int status = 200;
            lock (this)
            {
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/news":
                        NewsItem item = News.FindLast(n => (n.lang ?? string.Empty) == lang);
                        body = item == null ? string.Empty : JsonConvert.SerializeObject(item);
                        break;
                    case "/translations":
                        Dictionary<string, string> texts;
                        body = JsonConvert.SerializeObject(Translations.TryGetValue(lang, out texts) ? texts : new Dictionary<string, string>());
                        break;
                    case "/suggest":
                        Suggestions.Add(new Suggestion
                        {
                            lang = lang,
                            symbol = Field(form, "symbol"),
                            text = Field(form, "text"),
                            hash = Field(form, "hash"),
                            uid = Field(form, "uid"),
                        });
                        body = "1";
                        break;
                    default:
                        status = 404;
                        body = "Not found";
                        break;
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : string.Empty;
        }

        private class Entry
        {
            public string symbol { get; set; }
            public string text { get; set; }
        }
    }
}
