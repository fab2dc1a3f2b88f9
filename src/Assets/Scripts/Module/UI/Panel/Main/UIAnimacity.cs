/*
 * Shows a device web view on a fixed URL when the panel becomes visible, and closes the panel when
 * event 3 reports the web view closed or the user goes back. The network-change and
 * web-view-closed listeners exist only between OnVisible and OnStop. The music is pushed on show
 * and played again on stop.
 */
using DG;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// UIAnimacity
/// </summary>
public class UIAnimaCity : UIBase {

	public static string URL = "http://m.animacity.example";

    public override void OnVisible() {
        base.OnVisible();
        ShowWebView();
        AddListener();
        UnityFramework.AudioManager.Instance.PushMusic();
    }


    public override void OnStop() {
        base.OnStop();
        RemoveListener();
        UnityFramework.AudioManager.Instance.PlayMusic();
    }

    public override void OnResume() {
        base.OnResume();
    }

    public override void OnPause() {
        base.OnResume();
    }


    public override void OnBackPressed() {
        OnHomeBtnClick();
    }


    void OnHomeBtnClick() {
        if (_handelAble) {
            UIManager.Instance.CloseUI(this);
        }
    }


    void AddListener() {
        BroadcastManager.AddListener<ENETWORKTYPE, ENETWORKTYPE>(2, NetworkStageChanged);
        BroadcastManager.AddListener(3, DeviceWebViewClosed);
    }

    void RemoveListener() {
        BroadcastManager.RemoveListener<ENETWORKTYPE, ENETWORKTYPE>(2, NetworkStageChanged);
        BroadcastManager.RemoveListener(3, DeviceWebViewClosed);
    }

    void NetworkStageChanged(ENETWORKTYPE lastStage, ENETWORKTYPE currentType) {
        CmdNetStageWarring.NetworkStageChangedToast(lastStage, currentType);
    }

    void DeviceWebViewClosed() {
        UIManager.Instance.CloseUI(this);
    }

    void ShowWebView() {
        // The web view is opened through the native bridge by function name, with the URL and a
        // display title as its two arguments.
        UnityFramework.DeviceEventHandle.Instance.CallFunction("ShowWebView",new object[]{URL,"动画城"});
    }
}
