using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// 主界面：做蛋糕、作品集、家长中心、发现、动画城
/// </summary>
public class UIMainMenu : UIBase
{
    private const ushort MsgParentLockAnswer = 1006;
    private const string DiscoveryNavTitle = "发现";
    private const string AnimaCityNavTitle = "动画城";
    private const string MakeCakeShakeId = "MainMenuMakeCakeShake";

    public Button MakeCakeBtn;
    public Button AlbumBtn;
    public Button ParentBtn;
    public Button DiscoveryBtn;
    public Button AnimaCityBtn;

    private Dictionary<string, NavInfo> _navInfos;

    public override void OnCreate()
    {
        base.OnCreate();
        MakeCakeBtn.onClick.AddListener(OnMakeCakeClick);
        AlbumBtn.onClick.AddListener(OnAlbumClick);
        ParentBtn.onClick.AddListener(OnParentClick);
        DiscoveryBtn.onClick.AddListener(OnDiscoveryClick);
        AnimaCityBtn.onClick.AddListener(OnAnimaCityClick);
    }

    public override void OnVisible()
    {
        base.OnVisible();
        RefreshNavigation();
        BroadcastManager.Broadcast<bool>(EGAMEEVENT.EVENT_UION_PAUSE, false);
        BroadcastManager.AddListener<bool, bool>(MsgParentLockAnswer, OnParentLockAnswer);
        BroadcastManager.AddListener<bool>(EGAMEEVENT.EVENT_WELCOMTALK_CAMERA_SHAKE, OnWelcomeTalkEnd);
    }

    public override void OnStop()
    {
        base.OnStop();
        BroadcastManager.Broadcast<bool>(EGAMEEVENT.EVENT_UION_PAUSE, true);
        DOTween.Kill(MakeCakeShakeId);
        BroadcastManager.RemoveListener<bool, bool>(MsgParentLockAnswer, OnParentLockAnswer);
        BroadcastManager.RemoveListener<bool>(EGAMEEVENT.EVENT_WELCOMTALK_CAMERA_SHAKE, OnWelcomeTalkEnd);
    }

    void Update()
    {
        //导航数据随时可能从服务器返回
        if (_navInfos != ProxyNetData.Instance.NavInfos)
        {
            RefreshNavigation();
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        BroadcastManager.Broadcast<bool>(EGAMEEVENT.EVENT_UION_PAUSE, true);
    }

    public override void OnResume()
    {
        base.OnResume();
        BroadcastManager.Broadcast<bool>(EGAMEEVENT.EVENT_UION_PAUSE, false);
    }

    public override void OnBackPressed()
    {
        //主界面不响应返回
    }

    /// <summary>
    /// 欢迎步骤打开主界面时调用
    /// </summary>
    public void InitWelComeStep()
    {
        DOTween.Kill(MakeCakeShakeId);
        MakeCakeBtn.transform.localScale = Vector3.one;
        UIManager.Instance.OpenUI(EUITYPE.TipAd);
    }

    /// <summary>
    /// 欢迎对话结束，晃动做蛋糕按钮
    /// </summary>
    void OnWelcomeTalkEnd(bool shake)
    {
        DOTween.Kill(MakeCakeShakeId);
        MakeCakeBtn.transform.localScale = Vector3.one;
        if (shake)
        {
            MakeCakeBtn.transform.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.5f)
                .SetLoops(-1, LoopType.Yoyo).SetId(MakeCakeShakeId);
        }
    }

    /// <summary>
    /// 按服务器的导航数据显示发现和动画城
    /// </summary>
    void RefreshNavigation()
    {
        _navInfos = ProxyNetData.Instance.NavInfos;
        DiscoveryBtn.gameObject.SetActive(NavShow(DiscoveryNavTitle));
        AnimaCityBtn.gameObject.SetActive(NavShow(AnimaCityNavTitle));
    }

    bool NavShow(string title)
    {
        NavInfo nav;
        return _navInfos != null && _navInfos.TryGetValue(title, out nav) && nav.isshow;
    }

    void OnMakeCakeClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast<EGAMESTEP>(EGAMEEVENT.SWITCH_GAMESTEP, EGAMESTEP.MakeCake);
        }
    }

    void OnAlbumClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast(EGAMEEVENT.EVENT_UICAKEALBUM_OPEN);
        }
    }

    void OnParentClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.OpenUI(EUITYPE.ParentLock);
        }
    }

    void OnDiscoveryClick()
    {
        if (_handelAble)
        {
            UIManager.Instance.OpenUI(EUITYPE.Discovery);
        }
    }

    void OnAnimaCityClick()
    {
        if (_handelAble)
        {
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowNoneNetWorkTipWindow(new Callback(OnAnimaCityClick));
                return;
            }
            UIAnimaCity.URL = _navInfos[AnimaCityNavTitle].URL;
            UIManager.Instance.OpenUI(EUITYPE.AnimaCity);
        }
    }

    /// <summary>
    /// 家长锁的回答：答对进入家长中心，答错重新出题，(false,false)关闭
    /// </summary>
    void OnParentLockAnswer(bool right, bool wrong)
    {
        UIManager.Instance.CloseUI(EUITYPE.ParentLock);
        if (right)
        {
            UIManager.Instance.CloseUI(this);
            UIManager.Instance.OpenUI(EUITYPE.Setting);
        }
        else if (wrong)
        {
            UIManager.Instance.OpenUI(EUITYPE.ParentLock);
        }
    }
}
