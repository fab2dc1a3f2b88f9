/*
 * Drives the paste step. The home button returns to the mould-choosing index, and the next-step
 * button, hidden until EGAMEEVENT_BODY_FINISHED arrives, broadcasts EGAMEEVENT_MOULD1TO2. The
 * button listeners are attached once in OnCreate, while the broadcast listener follows OnVisible
 * and OnStop.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityFramework;

public class UIMakeCakePaste : UIBase
{
    public Button HomeBtn;
    public Button NextStepBtn;

    public override void OnCreate()
    {
        base.OnCreate();
        HomeBtn.onClick.AddListener(OnHomeBtnClick);
        NextStepBtn.onClick.AddListener(OnNextStepBtnClick);
        // Hidden here and again in OnStop, so each visit starts without the button until the
        // body-finished event arrives.
        NextStepBtn.gameObject.SetActive(false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        AddListener();
    }

    public override void OnStop()
    {
        base.OnStop();
        RemoveListener();
        NextStepBtn.gameObject.SetActive(false);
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

    private void AddListener()
    {
        // Registered only while visible, so a body-finished event sent while the panel is stopped
        // does not reveal the button.
        BroadcastManager.AddListener((ushort) EGAMEEVENT.EGAMEEVENT_BODY_FINISHED, ShowNextStepBtn);
    }

    private void RemoveListener()
    {
        BroadcastManager.RemoveListener((ushort) EGAMEEVENT.EGAMEEVENT_BODY_FINISHED, ShowNextStepBtn);
    }


    private void OnHomeBtnClick()
    {
        if(_handelAble)BroadcastManager.Broadcast((ushort) (EGAMEEVENT.EGAMEEVENT_CAKE_PASO_UISTATE_TO_CHOOSEMOULDINDEX));
    }

    private void OnNextStepBtnClick()
    {
        if(_handelAble)BroadcastManager.Broadcast((ushort)(EGAMEEVENT.EGAMEEVENT_MOULD1TO2));
    }

    private void ShowNextStepBtn()
    {
        NextStepBtn.gameObject.SetActive(true);
    }
}
