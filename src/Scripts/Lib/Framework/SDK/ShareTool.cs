using System.Collections;
using cn.sharesdk.unity3d;

namespace UnityFramework
{
    /// <summary>
    /// 分享到微信、朋友圈、QQ、QQ空间；分享返回时广播1005（是否成功）
    /// </summary>
    public class ShareTool : MonoSingleton<ShareTool>, ISingleton
    {
        private ShareSDK _shareSdk;

        public void OnSingletonInit()
        {
            _shareSdk = gameObject.AddComponent<ShareSDK>();
            _shareSdk.shareHandler = OnShareResult;
        }

        public void ShareImageToWeChat(string text, string imagePath)
        {
            ShareImage(PlatformType.WeChat, text, imagePath, null);
        }

        public void ShareImageToWeChatMoments(string text, string imagePath)
        {
            ShareImage(PlatformType.WeChatMoments, text, imagePath, null);
        }

        public void ShareImageToQQ(string text, string imagePath, string title)
        {
            ShareImage(PlatformType.QQ, text, imagePath, title);
        }

        public void ShareImageToQZone(string text, string imagePath, string title)
        {
            ShareImage(PlatformType.QZone, text, imagePath, title);
        }

        public void ShareWebToWeChat(string text, string imageUrl, string url)
        {
            ShareWeb(PlatformType.WeChat, text, text, imageUrl, url);
        }

        public void ShareWebToWeChatMoments(string text, string imageUrl, string url)
        {
            ShareWeb(PlatformType.WeChatMoments, text, text, imageUrl, url);
        }

        public void ShareWebToQQ(string text, string title, string imageUrl, string url)
        {
            ShareWeb(PlatformType.QQ, text, title, imageUrl, url);
        }

        public void ShareWebToQZone(string text, string title, string imageUrl, string url)
        {
            ShareWeb(PlatformType.QZone, text, title, imageUrl, url);
        }

        private void ShareImage(PlatformType platform, string text, string imagePath, string title)
        {
            ShareContent content = new ShareContent();
            content.SetText(text);
            content.SetImagePath(imagePath);
            if (title != null)
            {
                content.SetTitle(title);
            }
            content.SetShareType(ContentType.Image);
            _shareSdk.ShareContent(platform, content);
        }

        private void ShareWeb(PlatformType platform, string text, string title, string imageUrl, string url)
        {
            ShareContent content = new ShareContent();
            content.SetText(text);
            content.SetTitle(title);
            content.SetImageUrl(imageUrl);
            content.SetUrl(url);
            content.SetShareType(ContentType.Webpage);
            _shareSdk.ShareContent(platform, content);
        }

        private void OnShareResult(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            BroadcastManager.Broadcast<bool>((ushort)ActorEvent.ShareCallBackFinish, state == ResponseState.Success);
        }
    }
}
