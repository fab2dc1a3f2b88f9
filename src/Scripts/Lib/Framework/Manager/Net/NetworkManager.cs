using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// HTTP请求在后台线程执行，回调在主线程（Update）中调用；失败时回调参数为null
    /// </summary>
    public class NetworkManager : MonoSingleton<NetworkManager>, ISingleton
    {
        private const int TimeoutMs = 15000;
        private const string PartSuffix = ".part";

        private readonly Queue<HttpHandle> _finished = new Queue<HttpHandle>();
        private static int _pending;

        public static int Pending
        {
            get { return _pending; }
        }

        public void OnSingletonInit()
        {
        }

        public HttpHandle HttpStrAction(string url, Callback<HttpHandle> callBack)
        {
            HttpHandle handle = new HttpHandle(url, callBack);
            Start(handle);
            return handle;
        }

        /// <summary>
        /// 下载文件到 path/fileName
        /// </summary>
        /// <param name="resume">断点续传：保留未下完的部分，下次从断点继续</param>
        public HttpHandle HttpLoadFileAction(string url, string path, string fileName, bool resume = false, Callback<HttpHandle> callBack = null)
        {
            HttpHandle handle = new HttpHandle(url, path, fileName, resume, callBack);
            Start(handle);
            return handle;
        }

        void Update()
        {
            while (true)
            {
                HttpHandle handle;
                lock (_finished)
                {
                    if (_finished.Count == 0)
                    {
                        break;
                    }
                    handle = _finished.Dequeue();
                }
                if (handle.Aborted || handle.CallBack == null)
                {
                    continue;
                }
                if (handle.State == EHTTPHANDLESTATE.success)
                {
                    handle.CallBack(handle);
                }
                else
                {
                    Debug.LogWarning("Http failed: " + handle.URL);
                    handle.CallBack(null);
                }
            }
        }

        private void Start(HttpHandle handle)
        {
            handle.State = EHTTPHANDLESTATE.prepare;
            Interlocked.Increment(ref _pending);
            Thread thread = new Thread(() => Run(handle));
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run(HttpHandle handle)
        {
            try
            {
                handle.State = EHTTPHANDLESTATE.loading;
                if (handle.HandleType == EHTTPACTIONHANDLETYPE.StringValue)
                {
                    LoadString(handle);
                }
                else
                {
                    LoadFile(handle);
                }
                handle.State = EHTTPHANDLESTATE.success;
            }
            catch (Exception)
            {
                handle.State = EHTTPHANDLESTATE.fail;
            }
            handle.Request = null;
            lock (_finished)
            {
                _finished.Enqueue(handle);
            }
            Interlocked.Decrement(ref _pending);
        }

        private static HttpWebRequest CreateRequest(HttpHandle handle)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(handle.URL);
            request.Timeout = TimeoutMs;
            request.ReadWriteTimeout = TimeoutMs;
            request.Proxy = null;
            handle.Request = request;
            if (handle.Aborted)
            {
                throw new WebException("aborted");
            }
            return request;
        }

        private static void LoadString(HttpHandle handle)
        {
            HttpWebRequest request = CreateRequest(handle);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                handle.Result = reader.ReadToEnd();
            }
        }

        private static void LoadFile(HttpHandle handle)
        {
            Directory.CreateDirectory(handle.Path);
            string fullPath = FileTool.GetFullPath(handle.Path, handle.FileName);
            string partPath = fullPath + PartSuffix;

            long done = 0;
            if (handle.Resume && File.Exists(partPath))
            {
                done = new FileInfo(partPath).Length;
            }

            HttpWebRequest request = CreateRequest(handle);
            if (done > 0)
            {
                request.AddRange(done);
            }
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.PartialContent)
                    {
                        done = 0;
                    }
                    handle.TotalLength = done + Math.Max(response.ContentLength, 0);
                    handle.ReadLength = done;

                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = new FileStream(partPath, done > 0 ? FileMode.Append : FileMode.Create))
                    {
                        byte[] buffer = new byte[8192];
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (handle.Aborted)
                            {
                                throw new WebException("aborted");
                            }
                            output.Write(buffer, 0, read);
                            handle.ReadLength += read;
                        }
                    }
                    handle.TotalLength = Math.Max(handle.TotalLength, handle.ReadLength);
                }
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }
                File.Move(partPath, fullPath);
            }
            catch
            {
                if (!handle.Resume && File.Exists(partPath))
                {
                    File.Delete(partPath);
                }
                throw;
            }
        }
    }
}
