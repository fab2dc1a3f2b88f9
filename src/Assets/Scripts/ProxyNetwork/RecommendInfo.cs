/*
 * Data classes for server content. All of them except VerUpInfo derive from RecommendInfo, which
 * adds an on-disk picture cache. GetPic names the file after the last '/' segment of the URL under
 * Define_Path.NetPicSavePath and returns a cached texture if one is present. Otherwise it queues
 * the callback under that file name and asks NetworkManager to download the file. RequestPic, the
 * download callback, loads the saved file, then calls and drops every callback queued for that
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

public class RecommendInfo
{
    public int Id;
    public int Type;
    public string Title;
    public string Info;
    public string ReadCount;
    public string ImageURL;
    public bool IsNew;
    public string URL;

    /// <summary>
    /// Pending callbacks per file name. Several requests for the same file are combined into one
    /// multicast delegate, so two calls for "a.png" made before its download ends both get the
    /// texture.
    /// </summary>
    private Dictionary<string, Callback<Texture2D>> _loadPicCallBack = new Dictionary<string, Callback<Texture2D>>();

    public void GetPic(Callback<Texture2D> callBack)
    {
        // With no URL, the callback gets null at once.
        if (ImageURL == null)
        {
            if (callBack != null)
                callBack(null);
        }
        else
            GetPic(ImageURL, callBack);
    }

    public void GetPic(string url, Callback<Texture2D> callBack)
    {
        // For example, "img/pics/a.png" gives the file name "a.png", so different URLs ending in
        // the same name share one cache file.
        string[] arrs = url.Split('/');
        if (arrs.Length > 0)
        {
            string fileName = arrs[arrs.Length - 1];
            Texture2D _tex = FileTool.LoadTextureFile(Define_Path.NetPicSavePath, fileName);
            if (_tex != null)
            {
                // A zero-width texture counts as a bad file: it is deleted and the lookup
                // restarts, which then downloads it again.
                if (_tex.width == 0)
                {
                    FileTool.DeleteFile(Define_Path.NetPicSavePath, fileName);
                    GetPic(url, callBack);
                }
                else
                {
                    if (callBack != null)
                        callBack(_tex);
                }
            }
            else
            {
                if (callBack != null)
                {
                    if (_loadPicCallBack.ContainsKey(fileName))
                    {
                        _loadPicCallBack[fileName] += callBack;
                    }
                    else
                    {
                        _loadPicCallBack.Add(fileName, callBack);
                    }
                }
                // A download starts on every cache miss, even if one for the same file is already
                // running.
                NetworkManager.Instance.HttpLoadFileAction(url, Define_Path.NetPicSavePath, fileName, false,
                    RequestPic);
            }
        }
        else if (callBack != null)
            callBack(null);
    }


    void RequestPic(HttpHandle handle)
    {
        if (handle != null)
        {
            Texture2D _tex = FileTool.LoadTextureFile(Define_Path.NetPicSavePath, handle.FileName);
            // Callbacks receive whatever LoadTextureFile returns and are then removed, so a later
            // download won't call them twice.
            if (_loadPicCallBack.ContainsKey(handle.FileName))
            {
                _loadPicCallBack[handle.FileName](_tex);
                _loadPicCallBack.Remove(handle.FileName);
            }
            Debug.Log("Get Pic Success");
        }
        else
        {
            Debug.LogError("加载图片失败 URL = " + ImageURL);
        }
    }
}

public class ParentCenter : RecommendInfo
{
    public string Icon;
}

public class StartAdInfo : RecommendInfo
{
    public string SmallPicURL;
    public string MiddlePicURL;
    public string BigPicURL;
}

public class ShareInfo : RecommendInfo
{
    public string DownLoadQRURL;
    public string WechatQRURL;

    public string ImagePath()
    {
        // Builds the local cache path the same way GetPic names files, by plain concatenation with
        // NetPicSavePath.
        string[] arrs = ImageURL.Split('/');
        if (arrs.Length > 0)
        {
            string fileName = arrs[arrs.Length - 1];

            return Define_Path.NetPicSavePath + fileName;
        }

        return string.Empty;
    }
}

public class NavInfo : RecommendInfo
{
    public bool isshow;
}

public class VerUpInfo
{
    public string URL;
    public string Version;
    public bool Force;
    public string Intro;
}

public class AboutusInfo : RecommendInfo
{
    public string Page1ImageUrl;
    public string Page1Desp;
    public string Page2ImageUrl;
    public string Page2Desp;
	/// <summary>
	/// Empty strings rather than null, so pages missing from the about-us response read as empty.
	/// </summary>
	public AboutusInfo()
        : base()
    {
        Page1ImageUrl = string.Empty;
        Page1Desp = string.Empty;
        Page2ImageUrl = string.Empty;
        Page2Desp = string.Empty;
    }
}
