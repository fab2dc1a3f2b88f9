using System.Net;

namespace UnityFramework
{
    /// <summary>
    /// 一次HTTP请求：取字符串或下载文件
    /// </summary>
    public class HttpHandle
    {
        public string URL { get; private set; }
        public EHTTPACTIONHANDLETYPE HandleType { get; private set; }
        public EHTTPHANDLESTATE State { get; internal set; }

        /// <summary>
        /// 字符串请求的结果
        /// </summary>
        public object Result { get; internal set; }

        /// <summary>
        /// 调用方自带的参数，回调时原样取回
        /// </summary>
        public object CustomParameter { get; set; }

        public string Path { get; private set; }
        public string FileName { get; private set; }
        public long TotalLength { get; internal set; }
        public long ReadLength { get; internal set; }

        internal bool Resume { get; private set; }
        internal Callback<HttpHandle> CallBack { get; private set; }
        internal volatile bool Aborted;
        internal HttpWebRequest Request;

        internal HttpHandle(string url, Callback<HttpHandle> callBack)
        {
            URL = url;
            HandleType = EHTTPACTIONHANDLETYPE.StringValue;
            CallBack = callBack;
            State = EHTTPHANDLESTATE.wait;
        }

        internal HttpHandle(string url, string path, string fileName, bool resume, Callback<HttpHandle> callBack)
            : this(url, callBack)
        {
            HandleType = EHTTPACTIONHANDLETYPE.LoadFile;
            Path = path;
            FileName = fileName;
            Resume = resume;
        }

        /// <summary>
        /// 中止请求，不再回调
        /// </summary>
        public void Abort()
        {
            Aborted = true;
            HttpWebRequest request = Request;
            if (request != null)
            {
                request.Abort();
            }
        }
    }
}
