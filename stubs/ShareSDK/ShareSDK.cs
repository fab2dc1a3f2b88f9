// Stand-in for the ShareSDK Unity plugin (cn.sharesdk.unity3d): a share is printed and answered with success
// on the next frame through shareHandler, as the phone's SDK calls back.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        QZone = 6,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24
    }

    public enum ResponseState
    {
        Success = 1
    }

    public class ContentType
    {
        public const int Image = 2;
        public const int Webpage = 4;
    }

    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareContent
    {
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

        internal string Get(string key)
        {
            object value;
            return _fields.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        public void SetText(string text) => _fields["text"] = text;

        public void SetTitle(string title) => _fields["title"] = title;

        public void SetUrl(string url) => _fields["url"] = url;

        public void SetImagePath(string imagePath) => _fields["imagePath"] = imagePath;

        public void SetImageUrl(string imageUrl) => _fields["imageUrl"] = imageUrl;

        public void SetShareType(int shareType) => _fields["type"] = shareType;
    }

    public class ShareSDK : MonoBehaviour
    {
        public EventHandler shareHandler;

        private int _reqID;

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++_reqID;
            List<string> parts = new List<string> { "[share] " + platform };
            foreach (string part in new[] { content.Get("title") ?? content.Get("text"), content.Get("url"), content.Get("imagePath") ?? content.Get("imageUrl") })
            {
                if (!string.IsNullOrEmpty(part))
                {
                    parts.Add(part);
                }
            }
            Console.WriteLine(string.Join(" ", parts.ToArray()));

            Player.NextFrame(() => shareHandler?.Invoke(reqID, ResponseState.Success, platform, new Hashtable()));
            return reqID;
        }
    }
}
