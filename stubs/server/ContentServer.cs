// Stand-in for the game's content server: answers "?ac=NAME" with data/NAME.json (a page p=N with data/NAME_N.json)
// and "/files/NAME" with files/NAME, on this machine only.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StubServer
{
    public static class ContentServer
    {
        private static HttpListener _listener;

        public static string Folder
        {
            get
            {
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
                {
                    for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    {
                        string path = Path.Combine(dir.FullName, "stubs", "server");
                        if (Directory.Exists(Path.Combine(path, "data")))
                        {
                            return path;
                        }
                    }
                }
                throw new DirectoryNotFoundException("stubs/server");
            }
        }

        public static void Start(int port)
        {
            string folder = Folder;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            HttpListener listener = _listener;
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Answer(folder, context);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        private static void Answer(string folder, HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string file = null;
                string ac = context.Request.QueryString["ac"];
                if (ac != null)
                {
                    string page = context.Request.QueryString["p"];
                    file = Path.Combine(folder, "data", Path.GetFileName(ac) + (page == null ? "" : "_" + Path.GetFileName(page)) + ".json");
                    response.ContentType = "application/json; charset=utf-8";
                }
                else if (context.Request.Url.AbsolutePath.StartsWith("/files/"))
                {
                    file = Path.Combine(folder, "files", Path.GetFileName(context.Request.Url.AbsolutePath));
                    response.ContentType = "application/octet-stream";
                }
                byte[] body;
                if (file != null && File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                }
                else
                {
                    response.StatusCode = ac != null ? 200 : 404;
                    body = Encoding.UTF8.GetBytes("{\"code\":\"404\",\"msg\":\"no data\"}");
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }
    }
}
