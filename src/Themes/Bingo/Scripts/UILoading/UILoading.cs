/*
 * Loading screen whose slider moves toward a target value set by LOAD_PROGRESS broadcasts, one
 * unit per frame through CoroutineManager's onUpdate. Meanwhile a cat sprite runs along the handle
 * and a cake bobs up and down. ALLOWCLOSE, or a direct CloseWhenProgressFilled call, arms closing.
 * Once the slider has caught up, the callback runs once and the UI closes. OnVisible subscribes to
 * the per-frame update and broadcasts, and OnStop unsubscribes them and resets progress to zero
 * for the next showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using DG.Tweening;

public class UILoading : UIBase
{
   
    /// <summary>
    /// Six run frames that OnUpdate cycles through by frame count.
    /// </summary>
    public Sprite[] CatRun = new Sprite[6];
    /// <summary>
    /// 进度条
    /// </summary>
    public Slider LoadingProgress;
    public Text ProText;
    public Image Char;
    public GameObject Cake;

    /// <summary>
    /// 涨幅
    /// </summary>
    private const int _riseValue = 1;
    /// <summary>
    /// 进度
    /// </summary>
    private int _Progress;

    private Sequence _cakeFly;

    private bool _ableClose;
    private Callback _closeCallback;

    /// <summary>
    /// Frame counter for the cat animation, kept between 0 and 106.
    /// </summary>
    int _count = 0;

    public override void OnVisible()
    {
        base.OnVisible();

        CoroutineManager.Instance.onUpdate += OnUpdate;

        BeginOtherAnimat();

        BroadcastManager.AddListener<int>((ushort)BroadcastType.LOAD_PROGRESS, SetProgress);
        BroadcastManager.AddListener((ushort)BroadcastType.ALLOWCLOSE, CloseWhenProgressFilled);
    }

    public override void OnStop()
    {
        base.OnStop();
        _ableClose = false;
        _Progress = 0;
        LoadingProgress.value = _Progress;
        CoroutineManager.Instance.onUpdate -= OnUpdate;

        CloseOtherAnimat();

        BroadcastManager.RemoveListener<int>((ushort)BroadcastType.LOAD_PROGRESS, SetProgress);
        BroadcastManager.RemoveListener((ushort)BroadcastType.ALLOWCLOSE, CloseWhenProgressFilled);
    }
    /// <summary>
    /// Empty, so the back key does nothing while loading.
    /// </summary>
    public override void OnBackPressed()
    {

    }
    /// <summary>
    /// 帧刷新
    /// </summary>
    private void OnUpdate()
    {
        // With the slider at 40 and a target of 45, five frames pass before the slider catches up
        // and the close check runs.
        if (LoadingProgress.value < _Progress)
        {
            LoadingProgress.value += _riseValue;
            ProText.text = Mathf.Ceil(LoadingProgress.value) + "%";
            var tr = LoadingProgress.handleRect.position;
            // The cat's x follows the slider handle while its own y is kept.
            Char.transform.localPosition = new Vector3(tr.x, Char.transform.localPosition.y, 0);
        }
        else
        {
            // The callback runs before the screen is closed, and each is cleared so it happens
            // only once.
            if(_closeCallback != null)
            {
                _closeCallback();
                _closeCallback = null;
            }
            if (_ableClose)
            {
                UIManager.Instance.CloseUI(this, null);
                _ableClose = false;
            }
        }

        _count++;

        // _count runs 1 to 106 before the reset, so 106 / 20 = 5 is the highest index and all six
        // sprites stay in range.
        Char.sprite = CatRun[_count / 20];

        if (_count > 105)
        {
            _count = 0;
        }
    }

    public void CloseWhenProgressFilled()
    {
        CloseWhenProgressFilled(null);
    }

    /// <summary>
    /// Arms closing; the given callback, which may be null, runs on the first frame the slider has
    /// reached the target.
    /// </summary>
    public void CloseWhenProgressFilled(Callback closeCallback)
    {
        _ableClose = true;
        _closeCallback = closeCallback;
    }

    public void SetProgress(int pro)
    {
        _Progress = pro;
    }

    private void BeginOtherAnimat()
    {
        // The sequence is built on the first show and only resumed on later shows; OnStop pauses
        // it.
        if(_cakeFly == null)
        {
            _cakeFly = DOTween.Sequence();

            _cakeFly.Append(Cake.transform.DOBlendableLocalMoveBy(new Vector3(0, 60, 0), 0.8f));
            _cakeFly.Append(Cake.transform.DOBlendableLocalMoveBy(new Vector3(0, -60, 0), 0.8f));

            // -1 repeats the rise of 60 and fall of 60, at 0.8 s each, without end.
            _cakeFly.SetLoops(-1);
        }
        else
        {
            _cakeFly.Play();
        }
    }

    private void CloseOtherAnimat()
    {
        if (_cakeFly != null)
        {
            _cakeFly.Pause();
        }
    }
}
