/*
 * Shares one web link to WeChat, WeChat Moments, QQ and QZone, and shows two QR codes that can be
 * opened large. Open stores the caller's callback, registers button and broadcast listeners,
 * copies the title, link and image address from ProxyNetData.ShareData, and starts downloads of
 * both QR images. Each share button checks the network, blocks further clicks through _handleAble,
 * runs the callback and hands the data to ShareTool. Clicks are allowed again when a
 * ShareCallBackFinish broadcast passes true, or through OnApplicationFocus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// 朋友推荐
/// </summary>
public class RecFriendPanel : SettingChildPanelBase
{
    public Button WechatBtn;
    public Button MomentBtn;
    public Button QQBtn;
    public Button QZoneBtn;
    public Button DownLoadQRBtn;
    public Button WeChatQRBtn;

    private bool _handleAble;

    /// <summary>
    /// Supplied by Open and run just before each share call.
    /// </summary>
    private Callback _onClickCallback = null;


    /// <summary>
    /// Filled from ShareData in Init. If there is no share data these stay empty, and the share
    /// calls receive empty strings.
    /// </summary>
    private string _text = string.Empty;
    /// <summary>
    /// Fixed title passed only to the QQ and QZone shares; the WeChat shares use just _text.
    /// </summary>
    private string _title = "猫小帅做蛋糕";
    private string _imageUrl = string.Empty;
    private string _url = string.Empty;


    public override void Open(Callback callback = null)
    {
        _onClickCallback = callback;
        EventListener();
        Init();
        base.Open();
        _handleAble = true;
    }

    public override void Close()
    {
        // Blocks every button handler until the next Open.
        _handleAble = false;
        base.Close();
    }

    /// <summary>
    /// 监听事件
    /// </summary>
    private void EventListener()
    {

        WechatBtn.onClick.AddListener(OnWeChatClick);
        MomentBtn.onClick.AddListener(OnMomentClick);
        QQBtn.onClick.AddListener(OnQQClick);
        QZoneBtn.onClick.AddListener(OnQZoneClick);
        DownLoadQRBtn.onClick.AddListener(OnDownLoadQRClick);
        WeChatQRBtn.onClick.AddListener(OnWeChatQRClick);
        // The broadcast value is written straight to _handleAble, so a false value also blocks
        // clicks.
        BroadcastManager.AddListener<bool>((ushort)ActorEvent.ShareCallBackFinish, SetShareBackAble);
    }

    //初始化
    private void Init()
    {

        if (ProxyNetData.Instance.ShareData != null)
        {
            var share = ProxyNetData.Instance.ShareData;
            // The share text comes from the share data's title, while _title stays the fixed
            // string.
            _text = share.Title;
            _url = share.URL;
            _imageUrl = share.ImageURL;

            //下载二维码
            if (ProxyNetData.Instance.ShareData.DownLoadQRURL != null && ProxyNetData.Instance.ShareData.DownLoadQRURL.Length > 0)
            {
                // The picture arrives through GetDownLoadQRPic. A null or empty address skips the
                // download, and the button keeps its current sprite.
                ProxyNetData.Instance.ShareData.GetPic(ProxyNetData.Instance.ShareData.DownLoadQRURL, GetDownLoadQRPic);

            }
            //微信二维码
            if (ProxyNetData.Instance.ShareData.WechatQRURL != null && ProxyNetData.Instance.ShareData.WechatQRURL.Length > 0)
            {
                ProxyNetData.Instance.ShareData.GetPic(ProxyNetData.Instance.ShareData.WechatQRURL, GetWechatQRPic);

            }

        }
    }



    /// <summary>
    /// 微信点击
    /// </summary>
    private void OnWeChatClick()
    {
        if (_handleAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                // The prompt receives this handler, so a retry runs the whole check again.
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnWeChatClick);
                return;
            }
            // Cleared before sharing so that repeated taps start only one share until handling is
            // enabled again.
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToWeChat(_text, _imageUrl, _url);
        }

    }

    /// <summary>
    /// 朋友圈点击
    /// </summary>
    private void OnMomentClick()
    {
        if (_handleAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnMomentClick);
                return;
            }
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToWeChatMoments(_text, _imageUrl, _url);
        }
    }

    /// <summary>
    /// QQ点击
    /// </summary>
    private void OnQQClick()
    {
        if (_handleAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnQQClick);
                return;
            }
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToQQ(_text, _title, _imageUrl, _url);
        }
    }

    /// <summary>
    /// QQ空间点击
    /// </summary>
    private void OnQZoneClick()
    {
        if (_handleAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(OnQZoneClick);
                return;
            }
            _handleAble = false;
            if (_onClickCallback != null)
            {
                _onClickCallback();
            }
            ShareTool.Instance.ShareWebToQZone(_text, _title, _imageUrl, _url);

        }
    }

    //下载二维码大图
    private void OnDownLoadQRClick()
    {
        if (_handleAble)
        {

            // Sends whatever sprite the button holds now: the downloaded QR image once
            // GetDownLoadQRPic has run, otherwise the button's own sprite.
            BroadcastManager.Broadcast((ushort)ActorEvent.QrCodeBig, DownLoadQRBtn.GetComponent<Image>().sprite);
        }
    }

    //微信二维码大图
    private void OnWeChatQRClick()
    {
        if (_handleAble)
        {
            BroadcastManager.Broadcast((ushort)ActorEvent.QrCodeBig, WeChatQRBtn.GetComponent<Image>().sprite);
        }
    }

    private void SetShareBackAble(bool boo)
    {
        _handleAble = boo;
    }

    private void OnApplicationFocus()
    {
        // Restores clicks even without a ShareCallBackFinish broadcast.
        if (!_handleAble)
        {
            _handleAble = true;
        }
    }

    private void GetDownLoadQRPic(Texture2D texture)
    {
        if (texture != null)
        {
            // The rect spans the whole texture, and the (0,0) pivot below puts the sprite's pivot
            // at its bottom-left corner.
            Rect rect = new Rect(0f, 0f, texture.width, texture.height);
            //利用Texture2D对象新建一个Sprite对象
            Sprite sp = Sprite.Create(texture, rect, new Vector2(0, 0));
            DownLoadQRBtn.GetComponent<Image>().sprite = sp;
        }

    }

    private void GetWechatQRPic(Texture2D texture)
    {
        if (texture != null)
        {
            Rect rect = new Rect(0f, 0f, texture.width, texture.height);
            //利用Texture2D对象新建一个Sprite对象
            Sprite sp = Sprite.Create(texture, rect, new Vector2(0, 0));
            // Same conversion as GetDownLoadQRPic, applied to the WeChat QR button.
            WeChatQRBtn.GetComponent<Image>().sprite = sp;
        }
    }
}
