/*
 * Waiting overlay with two endless DOTween sequences built once in OnCreate. The bird rocks -15°
 * and back over 2 s for each half, and the hand rocks 7° and back over 1 s for each half.
 * OnVisible plays them and OnStop pauses them, so each showing resumes the motion where it stopped
 * instead of restarting it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIWaiting : UIBase
{
    [SerializeField]
    private Image Bird;

    [SerializeField]
    private Image Hand;

    private Sequence _birdSeq;
    private Sequence _handSeq;

    public override void OnCreate()
    {
        base.OnCreate();

        CreatImageAnima();
    }

    public override void OnVisible()
    {
        base.OnVisible();

        PlayImageAnima();
    }

    public override void OnStop()
    {
        base.OnStop();

        StopImageAnima();
    }

    /// <summary>
    /// Empty, so the back key cannot dismiss the waiting overlay.
    /// </summary>
    public override void OnBackPressed()
    {

    }

    private void CreatImageAnima()
    {
        _birdSeq = DOTween.Sequence();

        _birdSeq.Append(Bird.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, -15f), 2f,RotateMode.Fast));
        _birdSeq.Append(Bird.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, 15f), 2f,RotateMode.Fast));
        _birdSeq.SetLoops(-1);

        _handSeq = DOTween.Sequence();

        _handSeq.Append(Hand.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, 7f), 1f,RotateMode.Fast));
        _handSeq.Append(Hand.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, -7f), 1f,RotateMode.Fast));
        _handSeq.SetLoops(-1);
    }

    private void PlayImageAnima()
    {
        if(_birdSeq != null)
        {
            _birdSeq.Play();
        }

        if(_handSeq != null)
        {
            _handSeq.Play();
        }
    }

    private void StopImageAnima()
    {
        if (_birdSeq != null)
        {
            _birdSeq.Pause();
        }

        if (_handSeq != null)
        {
            _handSeq.Pause();
        }
    }
}
