/*
 * Shows a single hint image for the current game step and guide index, animated by the hint's note
 * type. It either plays the hint's audio or, when there is none, invokes the hint's callback after
 * a fixed delay. OnVisible reads the current step and key from ProxyGame, and
 * EGAMEEVENT_GUIDE_NEXT later calls TransStep. Each change runs ExitGuide, which stops coroutines
 * and tweens tagged with this panel, before EnterGuide starts the new hint. SetGuideInfo attaches
 * clips and callbacks to the stored GuideInfo objects ahead of display, and
 * EGAMEEVENT_GUIDE_RELEASE clears them for a step.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIGuide : UIBase
{
    [SerializeField]
    private Image _image;
    public GuideStep[] guideSteps;

    private GuideStep _curGuideStep;
    private GuideInfo _curGuideInfo;
    /// <summary>
    /// Pending delayed show or hide of the image. It is stopped before a new one starts so that
    /// only one delay is in effect.
    /// </summary>
    private Coroutine co_SetImage;
    [HideInInspector]
    public Transform _transform;

    private Animator _animator;
    /// <summary>
    /// Pending delayed callback for hints without audio.
    /// </summary>
    private Coroutine CallBack_co;

    public override void OnCreate()
    {
        base.OnCreate();
        Init();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        AddListener();
        InitCurState();
    }

    public override void OnStop()
    {
        base.OnStop();
        RemoveListener();
    }

    /// <summary>
    /// Left empty, so back presses do nothing while the guide is on top.
    /// </summary>
    public override void OnBackPressed()
    {
    }

    private void AddListener()
    {
        BroadcastManager.AddListener<EGAMESTEP, int>((ushort) EGAMEEVENT.EGAMEEVENT_GUIDE_NEXT, TransStep);
        BroadcastManager.AddListener<EGAMESTEP>((ushort) EGAMEEVENT.EGAMEEVENT_GUIDE_RELEASE, ReleaseStepAudio);
    }

    private void RemoveListener()
    {
        BroadcastManager.RemoveListener<EGAMESTEP, int>((ushort) EGAMEEVENT.EGAMEEVENT_GUIDE_NEXT, TransStep);
        BroadcastManager.RemoveListener<EGAMESTEP>((ushort) EGAMEEVENT.EGAMEEVENT_GUIDE_RELEASE, ReleaseStepAudio);
    }

    private void Init()
    {
        _transform = transform;
        _animator = _transform.GetComponent<Animator>();
    }

    public bool SetGuideInfo(EGAMESTEP step, int index, Callback<AudioClip> callback = null)
    {
        var b = false;
        var s = GetGuideStep(step);
        if (s != null)
        {
            var i = s.GetGuideInfo(index);
            if (i != null)
            {
                b = true;
                // A null callback keeps any callback already stored. It does not clear it.
                if (callback != null)
                {
                    i.callBack = callback;
                }
            }
        }
        // True only when both the step and the index exist.
        return b;
    }

    public bool SetGuideInfo(EGAMESTEP step, int index, AudioClip aClip, Callback<AudioClip> callback = null)
    {
        var b = false;
        var s = GetGuideStep(step);
        if (s != null)
        {
            var i = s.GetGuideInfo(index);
            if (i != null)
            {
                b = true;
                i.AudioClip = aClip;
                if (callback != null)
                {
                    i.callBack = callback;
                }
            }
        }
        return b;
    }

    public void ReleaseStepAudio(EGAMESTEP step)
    {
        var _step = GetGuideStep(step);
        if (_step != null)
        {
            _step.ReleaseAudio();
            _step.ReleaseCallBack();
        }
    }

    public void ReleaseAudio()
    {
        if (_curGuideInfo != null && _curGuideInfo.AudioClip != null)
        {
            {
                _curGuideInfo.AudioClip = null;
            }
        }
    }

    public void ReleaseAudio(int guideIndex)
    {
        if (_curGuideStep != null)
        {
            var info = _curGuideStep.GetGuideInfo(guideIndex);
            if (info != null)
            {
                info.AudioClip = null;
            }
        }
    }

    private void InitCurState()
    {
        int stateInex = ProxyGame.Instance.CurrentGuideKey;

        // Shows whatever hint the game already points at, so a guide that becomes visible mid-step
        // catches up.
        TransStep(ProxyGame.Instance.CurrentGameStep, stateInex);
    }

    private void TransStep(EGAMESTEP stepIndex, int stateIndex)
    {
        _curGuideStep = GetGuideStep(stepIndex);
        GuideInfo info = null;
        if (_curGuideStep != null)
        {
            info = _curGuideStep.GetGuideInfo(stateIndex);
        }
        TransState(info);
    }

    private void TransState(GuideInfo info)
    {
        // Always exits first, so a null info (unknown step or index) simply hides the guide.
        ExitGuide();
        _curGuideInfo = info;
        if (_curGuideInfo != null)
        {
            EnterGuide();
        }
    }

    private GuideStep GetGuideStep(EGAMESTEP step)
    {
        for (int i = 0; i < guideSteps.Length; i++)
        {
            if (guideSteps[i] != null && guideSteps[i].eGameStep == step)
            {
                return guideSteps[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns 0 when the step or index is missing.
    /// </summary>
    public float GetNextGuideCD(EGAMESTEP step, int index)
    {
        var s = GetGuideStep(step);
        if (s != null)
        {
            var i = s.GetGuideInfo(index);
            if (i != null)
            {
                return i.transNextGuideCD;
            }
        }
        return 0;
    }
    private void EnterGuide()
    {
        if (_curGuideInfo != null)
        {
            // Delay before the callback for hints without audio. It stays 2 for None and Move
            // hints.
            float time = 2;
            SetPos(_curGuideInfo.pos);
            SetRotation(_curGuideInfo.Roate);
            SetImage(true);

            switch (_curGuideInfo.stateType)
            {
                case EGUIDENOTETYPE.None:
                    // None shows nothing, but it still waits and fires the callback.
                    SetImage(false);
                    break;
                case EGUIDENOTETYPE.Click:
                    ChangeSize();
                    // Click pulses the image, hides it after 2.5s and fires the callback after 4s.
                    SetImage(false, 2.5f);
                    time = 4;
                    break;
                case EGUIDENOTETYPE.Drag:
                    // Drag uses the Animator, which StopDrag disables again on exit.
                    Drag();
                    SetImage(false, 2f);
                    time = 2;
                    break;
                case EGUIDENOTETYPE.Move:
                    Move();
                    SetImage(false, 1.8f);
                    time = 2;
                    break;
            }
            // With a clip, the callback is handed to AudioManager, so it follows that audio
            // instead of the timer.
            if (_curGuideInfo.AudioClip)
            {
                PlaySound(_curGuideInfo.AudioClip,_curGuideInfo.callBack);
            }
            else
            {
                if (CallBack_co != null)
                {
                    // Restarting the timer keeps an earlier hint's delay from firing during this
                    // one.
                    StopCoroutine(CallBack_co);
                }
                CallBack_co = StartCoroutine(CallBack(time));
            }
        }
    }

    IEnumerator CallBack(float time)
    {
        yield return new WaitForSeconds(time);
        // Reads _curGuideInfo when the wait ends, so the callback comes from whichever hint is
        // current at that moment.
        if (_curGuideInfo != null && _curGuideInfo.callBack != null)
        {
            _curGuideInfo.callBack.Invoke(null);
        }
    }

    private void ExitGuide()
    {
        if (co_SetImage != null)
        {
            StopCoroutine(co_SetImage);
        }
        // Kills every tween with this panel as its id, which covers both the Move and ChangeSize
        // sequences.
        DOTween.Kill(this);
        StopDrag();
        // The position is reset before the next hint applies its own offset.
        _image.rectTransform.localPosition = Vector3.zero;
        SetImage(false);

        // Runs while _curGuideInfo still holds the old hint, because TransState replaces it only
        // after this returns.
        StopSound();
        
    }

    private void Move()
    {
        DOTween.Kill(this);
        var seq = DOTween.Sequence();
        seq.SetEase(Ease.Linear);
        // Moves the image toward MovetoPos raised by 1000 on y over 1s, then waits 1s. SetLoops(1)
        // makes it a single run.
        seq.Append(_image.transform.DOMove(_curGuideInfo.MovetoPos + new Vector2(0,1000), 1));
        seq.AppendInterval(1);
        seq.SetLoops(1);
        seq.SetId(this);
    }

    private void Drag()
    {
        _animator.enabled = true;
    }

    private void StopDrag()
    {
        _animator.enabled = false;
    }

    private void SetPos(Vector2 pos)
    {
        _image.rectTransform.localPosition = pos;
    }

    private void SetRotation(Vector3 pos)
    {
        _image.rectTransform.rotation = Quaternion.Euler(pos);
    }

    private void ChangeSize()
    {
        DOTween.Kill(this);
        var seq =DOTween.Sequence();
        seq.SetEase(Ease.Linear);
        seq.Append(_image.rectTransform.DOScale(1.2f, 0.5f));
        seq.Append(_image.rectTransform.DOScale(1, 0.5f));
        // -1 loops forever, pulsing 1.2 and back in 0.5s steps until ExitGuide kills it by id.
        seq.SetLoops(-1);
        seq.SetId(this);
    }

    private void PlaySound(AudioClip clip,Callback<AudioClip> callBack)
    {
        // Audio plays only when GetHandleAbleWithFloatingWindow returns this panel. Otherwise
        // nothing plays, and the callback is not called from here.
        if (UIManager.Instance.GetHandleAbleWithFloatingWindow() == this)
        {
            if (clip != null)
            {
                AudioManager.Instance.PlaySound(clip,false,1,callBack);
            }
        }
    }

    private void StopSound()
    {
        if (_curGuideInfo != null)
        {
            if (_curGuideInfo.AudioClip != null)
            {
                {
                    AudioManager.Instance.StopSound(_curGuideInfo.AudioClip);
                }
            }
        }
    }

    public void SetImage(bool value)
    {
        if (_image)
        {
            _image.enabled = value;
        }
    }

    public void SetImage(bool value, float time)
    {
        if (co_SetImage != null)
        {
            StopCoroutine(co_SetImage);
        }
        // A later call cancels an earlier pending one, so the last requested state wins.
        co_SetImage = StartCoroutine(SetImage_co(value, time));
    }

    private IEnumerator SetImage_co(bool value, float time)
    {
        yield return new WaitForSeconds(time);
        SetImage(value);
    }
}
