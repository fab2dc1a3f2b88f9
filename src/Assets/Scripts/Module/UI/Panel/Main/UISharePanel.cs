/*
 * Shows the user's finished work and offers four share targets for it. Init must be called with
 * the image path and sprite before sharing, since each share sends _myworkpath together with the
 * _smallTip text. Button listeners and the event 1005 listener are added in OnVisible and removed
 * in OnStop, so showing the panel again does not stack handlers. A started share closes the
 * _handelAble gate until event 1005 or OnApplicationFocus opens it again.
 */
using UnityEngine;
using UnityFramework;
using UnityEngine.UI;

/// <summary>
/// UIShare panel.
/// </summary>
public class UISharePanel : UIBase {

    public Button CloseBtn;
    public Button WeChatBtn;
    public Button MomentBtn;
    public Button QQBtn;
    public Button QZoneBtn;
    public Image MyWorkImg;

    string _myworkpath;
    Sprite _mywork;

    string _smallTip = "邀请朋友们一起来玩做蛋糕吧！";

    public override void OnCreate() {
        base.OnCreate();
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void OnVisible() {
        base.OnVisible();
        AddListener();
    }

    public override void OnStop() {
        base.OnStop();
        RemoveListener();
    }

    public override void OnResume() {
        base.OnResume();
    }

    public override void OnPause() {
        base.OnPause();
    }


    public override void OnBackPressed() {
        OnCloseBtnClick();
    }

    void AddListener() {
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        WeChatBtn.onClick.AddListener(OnWeChatBtnClick);
        MomentBtn.onClick.AddListener(OnMomentBtnClick);
        QQBtn.onClick.AddListener(OnQQBtnClick);
        QZoneBtn.onClick.AddListener(OnQZoneBtnClick);

        BroadcastManager.AddListener<bool>(1005, SetShareBackAble);
    }

    void RemoveListener() {
        CloseBtn.onClick.RemoveListener(OnCloseBtnClick);
        WeChatBtn.onClick.RemoveListener(OnWeChatBtnClick);
        MomentBtn.onClick.RemoveListener(OnMomentBtnClick);
        QQBtn.onClick.RemoveListener(OnQQBtnClick);
        QZoneBtn.onClick.RemoveListener(OnQZoneBtnClick);

        BroadcastManager.RemoveListener<bool>(1005, SetShareBackAble);
    }


    void OnCloseBtnClick() {
        if (_handelAble) {
            UIManager.Instance.CloseUI(this);
        }
    }

    void OnWeChatBtnClick() {
        if (_handelAble) {
            // Without a network, a tip window is shown with this same handler as its callback, so
            // the share can be retried from there.
            if (!CmdNetStageWarring.CheckNetStage()) {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(new Callback(OnWeChatBtnClick));
                return;
            }
            // Clearing _handelAble blocks further share taps as well as the close and back actions
            // until the gate is opened again.
            _handelAble = false;
            ShareTool.Instance.ShareImageToWeChat(_smallTip, _myworkpath);
            // After the share call, an event for this target is recorded.
            UmengHandle.Instance.Event(UmengEvent.share_wechat_friends);
        }
    }

    void OnMomentBtnClick() {
        if (_handelAble) {
            if (!CmdNetStageWarring.CheckNetStage()) {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(new Callback(OnMomentBtnClick));
                return;
            }
            _handelAble = false;
            ShareTool.Instance.ShareImageToWeChatMoments(_smallTip, _myworkpath);
            UmengHandle.Instance.Event(UmengEvent.share_wechat_zone);
        }
    }

    void OnQQBtnClick() {
        if (_handelAble) {
            if (!CmdNetStageWarring.CheckNetStage()) {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(new Callback(OnQQBtnClick));
                return;
            }
            _handelAble = false;
            // The last two targets also take a title string, which the first two do not.
            ShareTool.Instance.ShareImageToQQ(_smallTip, _myworkpath, "猫小帅做蛋糕");
            UmengHandle.Instance.Event(UmengEvent.share_qq_friends);
        }
    }

    void OnQZoneBtnClick() {
        if (_handelAble) {
            if (!CmdNetStageWarring.CheckNetStage()) {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(new Callback(OnQZoneBtnClick));
                return;
            }
            _handelAble = false;
            ShareTool.Instance.ShareImageToQZone(_smallTip, _myworkpath, "猫小帅做蛋糕");
            UmengHandle.Instance.Event(UmengEvent.share_qq_zone);
        }
    }

    /// <summary>
    /// Init the specified path and mywork.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="mywork">Mywork.</param>
    public void Init(string path, Sprite mywork) {
        _myworkpath = path;
        _mywork = mywork;

        // Refresh only puts the sprite on MyWorkImg; the path is kept for the share calls.
        Refresh();
    }

    void Refresh() {
        MyWorkImg.sprite = _mywork;
    }

    void SetShareBackAble(bool boo) {
        // Event 1005 sets the gate directly, so a false value here also blocks closing.
        _handelAble = boo;
    }

    void OnApplicationFocus() {
        // Any OnApplicationFocus call reopens a gate that a share closed, so the panel responds
        // again after returning from the share target.
        if (!_handelAble) {
            _handelAble = true;
        }
    }
}
