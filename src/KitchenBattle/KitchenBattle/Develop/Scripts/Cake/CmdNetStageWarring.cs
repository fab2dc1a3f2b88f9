using UnityEngine;
using UnityFramework;

public class CmdNetStageWarring
{
    private static int _clickTime = 0;
    private static Callback _freshCallback;
    private static Callback _noNetCallback;
    public static bool CheckNetStage()
    {
        if (DeviceManager.Instance.NetworkStage == ENETWORKTYPE.None)
        {
            return false;
        }
        return true;
    }
    public static void ShowNoneNetWorkTipWindow(Callback freshCallback = null, Callback noNetCallback = null)
    {
        _freshCallback = freshCallback;
        _noNetCallback = noNetCallback;
        UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetTipWindowData);
    }
    private static void SetTipWindowData(UIBase uI)
    {
        UITipWindow uITipWindow = (UITipWindow)uI;
        uITipWindow.SetData(BgType.TV, "哦哦,没有网络咯~~", "刷新", "取消", OkBackFun, CancelBackFun);
    }

    private static void CancelBackFun()
    {
        _clickTime = 0;
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
    }
    private static void OkBackFun()
    {
        if (!CheckNetStage())
        {
            _clickTime++;
            if (_clickTime >= 2)
            {
                _clickTime = 0;
                if (_noNetCallback != null)
                {
                    _noNetCallback();
                }
                _noNetCallback = null;
                _freshCallback = null;
                UIManager.Instance.CloseUI(EUITYPE.TipWindow);
                return;
            }
            ShowNoneNetWorkTipWindow(_freshCallback, _noNetCallback);
            return;
        }
        if (_freshCallback != null)
        {
            _freshCallback();
        }
        _clickTime = 0;
        _noNetCallback = null;
        _freshCallback = null;
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
    }
    public static void ShowToast(string toastWord)
    {
        DeviceEventHandle.Instance.CallFunction("MakeToast", toastWord);
    }
    public static void NetworkStageChangedToast(ENETWORKTYPE lastStage, ENETWORKTYPE currentType)
    {
        if (lastStage == ENETWORKTYPE.None && currentType == ENETWORKTYPE.MobileNetwork)
        {
            ShowToast("当前正在使用流量");
            return;
        }
        if (lastStage != ENETWORKTYPE.None && currentType == ENETWORKTYPE.None)
        {
            ShowToast("当前无网络");
        }
    }
}
