/*
 * Plays a logo video and then, when an ad image is ready and the device is online, shows a start
 * ad with a five-second skip countdown. The ad image is requested when the panel is created and
 * again whenever event 2018 delivers new ad info. The ad shows only if a texture has been loaded.
 * Every ending, whether from the skip button, the countdown running out or no ad being shown, goes
 * through OnCloseBtnClicked, which calls OnAdFinish when it is set.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityFramework;

public class UIStartAd : UIBase
	
{
    [SerializeField]
    private GameObject AdRoot;
    [SerializeField]
    private RawImage AdImage;
    [SerializeField]
    private Button AdBtn;
    [SerializeField]
    private Slider AdWaitSlider;
    [SerializeField]
    private Button CloseAdBtn;
    [SerializeField]
    private VideoPlayer VideoPlayer;
    [SerializeField]
    private GameObject ToolBar;
    [SerializeField]
    private GameObject  Mask;
    [SerializeField]
    private Button WebViewCloseBtn;

    private int Inset;
    private Texture2D _adTexture;
    private string viedoName;
    bool _isPlayingAd;
    const float AdWaitTime = 5.0f;
    private float _passTime = 0;


    /// <summary>
    /// Called when the start sequence ends; if left null, ending does nothing further.
    /// </summary>
    public Callback OnAdFinish;

    public override void OnCreate()
    {
        base.OnCreate();
        AdBtn.onClick.AddListener(OnAdClick);
        CloseAdBtn.onClick.AddListener(OnCloseBtnClicked);
        WebViewCloseBtn.onClick.AddListener(OnCloseWebClick);
        // The ad image stays hidden until GetAdPicture accepts a texture.
        this.AdImage.gameObject.SetActive(false);
        InitAdPic();
        BroadcastManager.AddListener<StartAdInfo>(2018, OnRequestAdData);
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        BroadcastManager.RemoveListener<StartAdInfo>(2018, OnRequestAdData);
    }
    void OnCloseBtnClicked(){

        if (this.OnAdFinish != null) {
            this.OnAdFinish();
        }
    }
    void OnCloseWebClick(){ 
    }
    public override void OnBackPressed()
    {

    }

    public void  PlayVideo(){
        this.VideoPlayer.gameObject.SetActive(true);
        VideoPlayer.targetCamera = UIManager.Instance.UICamera();
        float yearsTwo = (float)VideoPlayer.clip.length;
		// OnLogoVideoClosed is scheduled by name for the clip length plus 0.3 seconds, not
		// triggered by a video-end event.
		Invoke("OnLogoVideoClosed",yearsTwo+0.3f);
        VideoPlayer.Play();

    }

    public void OnLogoVideoClosed() {
        VideoPlayer.Stop();
        this.VideoPlayer.gameObject.SetActive(false);
        // The ad is shown only when there is network, ad info and a texture already on AdImage;
        // otherwise the sequence ends at once.
        if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None &&
            ProxyNetData.Instance.StartAd != null && this.AdImage.texture != null)
        {
            //拿到的广告数据 这里要检查 假设广告拿进来了（那么播放广告）
            StartAd();
        }
        else
        {
            OnCloseBtnClicked();
        }
    }


    private void StartAd(){
        _isPlayingAd = true;
        _passTime = 0;
        AdRoot.SetActive(true);
        StartCoroutine("WaitTimePass");
        Mask.SetActive(false);
        ToolBar.SetActive(false);
    }
    private void OnRequestAdData(StartAdInfo ad)
    {
        InitAdPic();
    }
    void OnAdClick()
    {
        if (ProxyNetData.Instance.StartAd.URL != null && ProxyNetData.Instance.StartAd.URL.Length > 0) {

            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.None) {
                
                // _isPlayingAd flips on each tap that opens the ad page.
                if (_isPlayingAd)
                {
                    //点击广告时广告还未播放则停止计时  回来后开始
                    _isPlayingAd = false;
                }
                else {
                    _isPlayingAd = true;
                }

                UnityFramework.DeviceEventHandle.Instance.CallFunction("ShowWebView",new System.Object[]{ ProxyNetData.Instance.StartAd.URL,ProxyNetData.Instance.StartAd.Title});
            }
        }
    }



    IEnumerator WaitTimePass()
    {
        while (_passTime < AdWaitTime) {
            // The label shows the seconds left, rounded up, using the time before this step: after
            // 1.2 seconds it reads 4. The slider then gets the fraction of the five seconds that
            // has passed.
            this.CloseAdBtn.transform.GetComponentInChildren<Text>().text = "跳过:" + Mathf.Ceil(AdWaitTime - _passTime) + "秒";
            _passTime += Time.deltaTime;
            this.AdWaitSlider.value = _passTime / AdWaitTime;
            yield return new WaitForFixedUpdate();
        }
        // When the countdown runs out, the same ending as the skip button runs.
        OnCloseBtnClicked();
    }




    void InitAdPic()
    {
        if (ProxyNetData.Instance.StartAd != null)
        {
            string url;
            // Screen width picks the picture size: up to 800 pixels the small one, up to 1280 the
            // middle one, and above that the big one, so a 1080-wide screen uses the middle
            // picture.
            if (Screen.width <= 800)
            {
                url = ProxyNetData.Instance.StartAd.SmallPicURL;
            }
            else if (Screen.width <= 1280)
            {
                url = ProxyNetData.Instance.StartAd.MiddlePicURL;
            }
            else
            {
                url = ProxyNetData.Instance.StartAd.BigPicURL;
            }
            ProxyNetData.Instance.StartAd.GetPic(url,GetAdPicture);
        }

    }
    void GetAdPicture(Texture2D pic)
    {
        //服务器有时会突然返回一个白色的小点
        if (this.AdImage != null && pic != null && pic.width >= 300)
        {
            this.AdImage.texture = pic;
            this.AdImage.gameObject.SetActive(true);

        }
    }


   private float PlatformInsetFloat()
	{
       float inset = DeviceManager.Instance.ScreenHeight/ConfigManager.Instance.BuildHeight/(DeviceManager.Instance.ScreenHeight/ ToolBar.GetComponent<RectTransform>().rect.height * 2);
      return inset;
	}

}
