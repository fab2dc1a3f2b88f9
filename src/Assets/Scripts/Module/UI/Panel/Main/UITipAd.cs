/*
 * Shows a one-time character tip on the first showing and a pop-up ad on later showings. Whether
 * the tip was shown is stored in PlayerPrefs. The ad is limited by a per-day counter, also kept in
 * PlayerPrefs, by the number and display time in PopAdInfo, and by a cached image file. When the
 * ad can't be shown, the panel closes itself right away; when it is shown, it closes after the set
 * time or on either close button.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UITipAd : UIBase
{
    /// <summary>
    /// 透明形象根节点
    /// </summary>
    [SerializeField]
    private GameObject CharacteristicRoot;
    /// <summary>
    /// 透明形象关闭按钮
    /// </summary>
    [SerializeField]
    private Button CharacteristicCloseBtn;
    /// <summary>
    /// 广告图片根节点
    /// </summary>
    [SerializeField]
    private GameObject AdRoot;
    /// <summary>
    /// 图片形状式普通样式
    /// </summary>
    [SerializeField]
    private Image CustomWindow;
    /// <summary>
    /// 普通图片样式根节点
    /// </summary>
    [SerializeField]
    private RawImage CustomImage;
    /// <summary>
    /// 边框样式图片根节点
    /// </summary>
    [SerializeField]
    private RawImage FrameImage;
    /// <summary>
    /// 弹出的广告图片
    /// </summary>
    [SerializeField]
    private Button TipClickBtn;
    /// <summary>
    /// 广告关闭按钮
    /// </summary>
    [SerializeField]
    private Button CloseAdBtn;
    /// <summary>
    /// 是否应当展示透明形象
    /// </summary>
    private const string characteristicSaveKey = "CharacteristicSaveKey";
    private bool _showCharacteristicTip = false;
    private const string _tipAdShowTimesKey = "tipAdShowTimesKey";

    public override void OnCreate()
    {
        base.OnCreate();
        RegisterButton();
        // The choice is made once at creation, so the key saved when the tip shows only affects
        // later instances.
        _showCharacteristicTip = ShouldShowCharacteristicTip();

    }

    public override void OnVisible()
    {
        base.OnVisible();
        if (_showCharacteristicTip)
        {
            this.ShowShowCharacteristic();
        }
        else
        {
			this.ShowAdTip();
        }
    }

    //某反射情况下模块未加载导致异常崩溃
    //所以BackPressed改由CGlobalLogic，前提保证关闭当前Tip
    public override void OnBackPressed()
    {
        if (_handelAble)
        {
            UIManager.Instance.CloseUI(this);
        }
    }

    /// <summary>
    /// 注册按钮回调事件
    /// </summary>
    void RegisterButton()
    {
        this.CharacteristicCloseBtn.onClick.AddListener(this.CloseBtnClick);
        this.TipClickBtn.onClick.AddListener(OnAdTipClick);
        this.CloseAdBtn.onClick.AddListener(this.CloseBtnClick);
    }
    /// <summary>
    /// 判断是否应当展示透明形象
    /// </summary>
    /// <returns></returns>
    bool ShouldShowCharacteristicTip()
    {
        bool result = true;
        // Only the presence of the key counts, not its stored value.
        if (PlayerPrefs.HasKey(characteristicSaveKey))
        {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// 记录是否弹出透明形象已经弹出过了
    /// </summary>
	void SaveCharacteristicShowed()
    {
        PlayerPrefs.SetString(characteristicSaveKey, "1");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 展示透明形象
    /// </summary>
    private void ShowShowCharacteristic()
    {
        this.CharacteristicRoot.SetActive(true);
        this.AdRoot.SetActive(false);
        // Saving as soon as the tip shows makes it appear at most once while the saved key
        // remains.
        this.SaveCharacteristicShowed();
    }

    /// <summary>
    /// 展示广告图片
    /// </summary>
    private void ShowAdTip()
    {

        // TodayShowedTimes runs only when PopAdInfo exists, and each run adds one to the day's
        // count, even if the image later turns out to be missing. With number 2, the first two
        // calls return 0 and 1 and show the ad; the third returns 2 and the panel closes.
        if (ProxyNetData.Instance.PopAdInfo != null
            && TodayShowedTimes() < ProxyNetData.Instance.PopAdInfo.number)
        {
            this.CharacteristicRoot.SetActive(false);
            Texture2D tipAdTexture = GetTipAdPic(ProxyNetData.Instance.PopAdInfo.ImageURL);
            if (tipAdTexture != null)
            {
                AdRoot.SetActive(true);
                // Image type "1" uses the frame style; any other value uses the normal window.
                if (ProxyNetData.Instance.PopAdInfo.imagetype.Equals("1"))
                {

                    CustomWindow.gameObject.SetActive(false);
                    FrameImage.gameObject.SetActive(true);
                    FrameImage.texture = tipAdTexture;
                }
                else
                {

                    FrameImage.gameObject.SetActive(false);
                    CustomWindow.gameObject.SetActive(true);
                    CustomImage.texture = tipAdTexture;
                }

                // The ad closes itself after PopAdInfo.time seconds of scaled time.
                StartCoroutine(CloseAd(ProxyNetData.Instance.PopAdInfo.time));

            }
            else
            {
                // A missing image closes the panel now, and the download started by GetTipAdPic
                // lets a later showing find the file.
                UIManager.Instance.CloseUI(this);
            }
        }
        else
        {
            UIManager.Instance.CloseUI(this);
        }
    }
    /// <summary>
    /// 点击底部弹出广告后会跳转
    /// </summary>
	void OnAdTipClick()
    {
        if (ProxyNetData.Instance.PopAdInfo != null)
        {
            UnityFramework.DeviceEventHandle.Instance.CallFunction("ShowWebView", new object[]{ ProxyNetData.Instance.PopAdInfo.URL,ProxyNetData.Instance.PopAdInfo.Title});
        }
    }

    Texture2D GetTipAdPic(string imageUrl)
    {

		// The cache file name is the part of the URL after its last slash.
		string[] subStrings = imageUrl.Split(new char[]{ '/'});
		if(subStrings.Length>0){
			string fileName = subStrings[subStrings.Length-1];
			Texture2D tipAdTexture = FileTool.LoadTextureFile(Define_Path.NetPicSavePath, fileName);
			if (tipAdTexture)
			{
				return tipAdTexture;
			}
			else
			{
                // The download is only started here, and this call still returns null.
                NetworkManager.Instance.HttpLoadFileAction(imageUrl,Define_Path.NetPicSavePath,fileName);
			}
		}
      
		return null;
    }

    /// <summary>
    /// 到达广告显示时间后自动关闭
    /// </summary>
    /// <param name="waitTime"></param>
    /// <returns>The ad.</returns>
    IEnumerator CloseAd(float waitTime)
    {

        yield return new WaitForSeconds(waitTime);
        UIManager.Instance.CloseUI(this);
    }


    int TodayShowedTimes()
    {
        int times = 0;
        // The key appends the local short date, so the count starts over each calendar day and
        // depends on the current culture's date format.
        string date = _tipAdShowTimesKey + DateTime.Now.ToShortDateString();
        if (PlayerPrefs.HasKey(date))
        {
            times = PlayerPrefs.GetInt(date);
        }


        PlayerPrefs.SetInt(date, times + 1);
        PlayerPrefs.Save();
        return times;
    }

    void CloseBtnClick()
    {
        // Both close buttons share this handler, and it does nothing while _handelAble is false.
        if (_handelAble)
        {
            UIManager.Instance.CloseUI(this);
        }
    }
}
