/*
 * Shows the recommended-app list in a settings sub-panel and opens a tapped entry in a native web
 * view through DeviceEventHandle. Open registers the button and network-change listeners, fills
 * the list through RecAppScroll with OnURLClick as its click handler, and hides the loading and
 * toolbar objects. Close closes the list and removes the network listener. Pressing close or
 * pausing the app sets the screen back to landscape left, and a 60-second coroutine can end a
 * stuck loading state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;


/// <summary>
/// 推荐App
/// </summary>
public class RecAppPanel : SettingChildPanelBase
{
    public RecAppScroll RecAppView;
    public Slider SliderCon;
    public Scrollbar ScrollBar;
    public Button CloseBtn;
    public GameObject Loading;
    public Button JumpBtn;
    public Transform WebViewCanvas;
    public RectTransform ScrollContent;

    public GameObject ToolBar;
    public GameObject Mask;

    public RectTransform toolBarRect;
    /// <summary>
    /// Once this is set, OnCloseClick does nothing more; OnJumpClick also sets it.
    /// </summary>
    private bool isChange = false;

    private bool _handleAble;

    //x510屏幕缩进高度
    private int Inset = 0;
    /// <summary>
    /// Set through WebViewOpened; network-change toasts appear only while it is true.
    /// </summary>
    private bool _isOpenWebView = false;


    public override void Open(Callback callback = null)
    {
        AddListener();
        Refresh();
        _handleAble = true;
        base.Open();
    }

    public override void Close()
    {
        base.Close();
        RecAppView.Close();
        RemoveListener();
    }

    //监听事件
    private void OnCloseClick()
    {
        if (_handleAble && !isChange)
        {
            isChange = true;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Loading.SetActive(false);
            ToolBar.SetActive(false);
            Mask.SetActive(false);
        }
    }

    private void OnJumpClick()
    {
        StopAllCoroutines();
        Loading.SetActive(false);
        ToolBar.SetActive(false);
        Mask.SetActive(false);
        isChange = true;
    }

    private void OnURLClick(string url, string title)
    {
        if (!CmdNetStageWarring.CheckNetStage())
        {
            // The retry callback calls this method again with the same url and title, so the
            // network check repeats before the web view is shown.
            CmdNetStageWarring.ShowNoneNetWorkTipWindow(() =>
            {
                OnURLClick(url, title);
            }, null);
            return;
        }

        DeviceEventHandle.Instance.CallFunction("ShowWebView", url, title);

    }

    private void CancleNet()
    {
        UIManager.Instance.CloseUI(EUITYPE.Setting);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void Refresh()
    {
        RecAppView.Open(
            OnURLClick
            );
        Loading.SetActive(false);
        ToolBar.SetActive(false);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (_handleAble)
        {
            if (isPause == false)
            {
                Debug.Log("进入应用");
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                // Going to the background runs the same reset as the close button, which acts only
                // once because of isChange.
                OnCloseClick();
            }
        }

    }

    private void OnApplicationFocus(bool isFouse)
    {
        if (isFouse)
        {
            Mask.SetActive(false);
        }
        else {
            Debug.Log("isFouse 退出应用");
        }

    }

    private float PlatformFloat()
    {
        Vector2 baseSize = new Vector2(1920, 1080);
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);

        //获取竖直方向上的比例系数k standard
        float ratio = screenSize.y / baseSize.y / ((screenSize.y / toolBarRect.rect.height) * 2f);
        return ratio;
    }

    private IEnumerator LateGo()
    {
        yield return new WaitForSeconds(60);
        // A loading object that is still visible after 60 seconds counts as a stalled load.
        // OnJumpClick clears it and also stops every coroutine on this panel.
        if (Loading.activeInHierarchy)
        {
            OnJumpClick();
            CmdNetStageWarring.ShowToast("超时");
        }
    }

    public void ScrollValueChanged()
    {
        // This method and SliderValueChanged copy values in opposite directions to keep the slider
        // and scrollbar in step.
        SliderCon.value = ScrollBar.value;
    }

    public void SliderValueChanged()
    {
        ScrollBar.value = SliderCon.value;
    }

    private void AddListener()
    {
        CloseBtn.onClick.AddListener(OnCloseClick);
        JumpBtn.onClick.AddListener(OnJumpClick);
        // Matched by the RemoveListener call made from Close.
        BroadcastManager.AddListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)EGameEvent.NetworkStageChanged, NetworkStageChanged);
    }

    private void RemoveListener()
    {
        BroadcastManager.RemoveListener<ENETWORKTYPE, ENETWORKTYPE>((ushort)EGameEvent.NetworkStageChanged, NetworkStageChanged);
    }

    private void NetworkStageChanged(ENETWORKTYPE lastStage, ENETWORKTYPE currentType)
    {
        if (_isOpenWebView)
        {
            CmdNetStageWarring.NetworkStageChangedToast(lastStage, currentType);
        }
    }

    private void WebViewOpened(bool isOpen)
    {
        _isOpenWebView = isOpen;
    }

}
