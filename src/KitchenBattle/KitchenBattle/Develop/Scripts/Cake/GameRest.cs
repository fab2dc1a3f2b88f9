using UnityEngine;
using UnityFramework;

public class GameRest
{
    private int _waitRestTime;

    private static GameRest _instance;

    public static GameRest Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameRest();
            }
            return _instance;
        }
    }
    private RestState GameState = RestState.StateNormal;
    private bool _isFocus = true;
    public void Init()
    {
        SetWaitRestTime(ProxyPlayer.Instance.RestTime * 60);
        CoroutineManager.Instance.onApplicationPause += new Callback<bool>(onApplicationPause);
        CoroutineManager.Instance.onApplicationFocus += new Callback<bool>(onApplicationFocus);
        CoroutineManager.Instance.onDestroy += new Callback(OnGameDestroy);
        BroadcastManager.AddListener<int>(1, new Callback<int>(SetWaitRestTime));
        BroadcastManager.AddListener<bool>(1007, new Callback<bool>(OnRestUICloesd));
    }

    public void OnGameDestroy()
    {
        CoroutineManager.Instance.onApplicationPause -= new Callback<bool>(onApplicationPause);
        CoroutineManager.Instance.onApplicationFocus -= new Callback<bool>(onApplicationFocus);
        CoroutineManager.Instance.onDestroy -= new Callback(OnGameDestroy);
    }
    /// <summary>
    /// 接受线上推送指令设置休息时间
    /// </summary>
    private void SetWaitRestTime(int waitTime)
    {
        _passedTime = 0;
        _waitRestTime = waitTime;
        if (_waitRestTime < 0)
        {
            GameState = RestState.UnCount;
        }
        else
        {
            GameState = RestState.StateNormal;
        }
    }
    
    private void TimeOnComplete()
    {
        OpenTipPop();
    }

    private void OKCallback()
    {
        GameState = RestState.StateRest;
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
        UIManager.Instance.OpenUI(EUITYPE.Rest);
    }
    private void CancelCallback()
    {
        SetWaitRestTime(_waitRestTime);
        UIManager.Instance.CloseUI(EUITYPE.TipWindow);
    }

    private void OnRestUICloesd(bool show)
    {
        if (!show)
        {
            SetWaitRestTime(_waitRestTime);
        }
    }

    private void OpenTipPop()
    {
        GameState = RestState.StateWait;
         UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetTipWindowData);
    }

    private void SetTipWindowData(UIBase uI)
    {
        UITipWindow uITipWindow = (UITipWindow)uI;
        uITipWindow.SetData(BgType.Normal, "休息时间到，让小眼睛休息一下吧！", "确     定", "取     消", OKCallback, CancelCallback);
    }

    private float _passedTime;

    private bool _isPause;
    /// <summary>
    /// 休息计数
    /// </summary>
    /// <param name="pSecond"></param>
    public void TimePassed(int pSecond)
    {
        if (Input.GetKey(KeyCode.F1))
        {
            ShowRestAsk();
        }

        if (GameState == RestState.StateNormal && _isFocus && !_isPause)
        {
            _passedTime+= pSecond;
            if (_passedTime >= _waitRestTime)
            {
              TimeOnComplete();
            }
        }
    }

    private void onApplicationPause(bool isPauses)
    {
        _isPause = isPauses;
    }

    private void onApplicationFocus(bool isFocus)
    {
        _isFocus = isFocus;
    }
    
    private void ShowRestAsk()
    {
        OpenTipPop();
    }
}
