/*
 * Runs the eat-cake screen. Its buttons broadcast home, play-again, album and share events, and a
 * closable ending page slides into place when EGAMEEVENT_EATCAKE_ENDINGPAGE is broadcast with
 * true. Pausing and resuming the panel broadcast EGAMEEVENT_AR_STATE_CHANGE with true and false.
 * Listeners are added in OnVisible and removed in OnStop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIEatCake : UIBase
{
    public Button HomeBtn;
    public Button PlayAgainBtn;
    public Button CakeAlbumBtn;
    public Button ShareBtn;
    public Button CloseBtn;
    public GameObject EndingPage;
    public Transform EndingPos;
    public override void OnCreate()
    {
        base.OnCreate();
        // The ending page starts hidden and appears only through EndingPageShow.
        EndingPage.gameObject.SetActive(false);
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
    }

    public override void OnResume()
    {
        base.OnResume();
        // Resume sends false and pause sends true, so the AR state follows whether this panel is
        // paused.
        BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_AR_STATE_CHANGE, false);
    }

    public override void OnPause()
    {
        base.OnPause();
        BroadcastManager.Broadcast((ushort)EGAMEEVENT.EGAMEEVENT_AR_STATE_CHANGE, true);
    }
    public override void OnBackPressed()
    {
        // Back first closes an open ending page, and only a second back goes home.
        if (EndingPage.gameObject.activeSelf)
        {
            EndingPage.gameObject.SetActive(false);
        }
        else
        {
            OnHomeBtnClick();
        }
    }

    private void AddListener()
    {
        HomeBtn.onClick.AddListener(OnHomeBtnClick);
        PlayAgainBtn.onClick.AddListener(OnPlayAgainBtnClick);
        CakeAlbumBtn.onClick.AddListener(OnCakeAlbumBtnClick);
        ShareBtn.onClick.AddListener(OnShareBtnClick);
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        BroadcastManager.AddListener<bool>((ushort) EGAMEEVENT.EGAMEEVENT_EATCAKE_ENDINGPAGE, EndingPageShow);
    }

    private void RemoveListener()
    {
        HomeBtn.onClick.RemoveListener(OnHomeBtnClick);
        PlayAgainBtn.onClick.RemoveListener(OnPlayAgainBtnClick);
        CakeAlbumBtn.onClick.RemoveListener(OnCakeAlbumBtnClick);
        ShareBtn.onClick.RemoveListener(OnShareBtnClick);
        CloseBtn.onClick.RemoveListener(OnCloseBtnClick);
        BroadcastManager.RemoveListener<bool>((ushort) EGAMEEVENT.EGAMEEVENT_EATCAKE_ENDINGPAGE, EndingPageShow);
    }


    private void OnHomeBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_EATCAKE_TO_HOME);
        }
    }

    private void OnPlayAgainBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_EATCAKE_PLAY_AGAIN);
        }
    }

    private void OnCakeAlbumBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_PHOTO);
        }
    }
    private void OnShareBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_SHARE);
        }
    }
    private void OnCloseBtnClick()
    {
        if (_handelAble)
        {
            // Close and back both hide the page. Only the close button is gated on _handelAble.
            EndingPage.gameObject.SetActive(false);
        }
    }
    private void EndingPageShow(bool value)
    {
        EndingPage.gameObject.SetActive(value);
        if (value)
        {
            // The page tweens to EndingPos over two seconds from wherever it currently is. A false
            // value hides it without moving it.
            EndingPage.transform.DOMove(EndingPos.position, 2f);
        }
    }

    public void GuestApper(int guestId)
    {
        BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_GUESTMSG_APPEAR, guestId);
    }
}
