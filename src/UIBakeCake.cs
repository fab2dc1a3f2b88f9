/*
 * Bake-cake screen that routes the home button and back key into one broadcast. The broadcast is
 * sent only while _handelAble, a UIBase flag, is true, and that flag is set by the
 * CookChipGameSetHandleAble broadcast.
 */
using UnityEngine.UI;
using UnityFramework;

public class UIBakeCake : UIBase
{
    public Button HomeBtn;

    public override void OnCreate()
    {
        base.OnCreate();

        HomeBtn.onClick.AddListener(OnHomeBtnClick);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        // Subscribed here and removed in OnStop, so the flag follows broadcasts only while the
        // screen is visible.
        BroadcastManager.AddListener<bool>((ushort)UIConstant.CookChipGameSetHandleAble, ChangeHandleAble);
    }

    public override void OnStop()
    {
        base.OnStop();
        BroadcastManager.RemoveListener<bool>((ushort)UIConstant.CookChipGameSetHandleAble, ChangeHandleAble);
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnBackPressed()
    {
        OnHomeBtnClick();
    }

    private void OnHomeBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.BakeCakeGameModeHomeBtn);
        }
    }

    private void ChangeHandleAble(bool boo)
    {
        _handelAble = boo;
    }
}
