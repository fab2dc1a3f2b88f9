using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// 休息界面：倒计时结束后自动关闭，通知GameRest重新计时
/// </summary>
public class UIRest : UIBase
{
    private const ushort MsgRestUIShown = 1007;

    public Text TimeText;
    /// <summary>
    /// 休息的秒数
    /// </summary>
    public int RestSeconds = 60;

    private float _endTime;

    public override void OnVisible()
    {
        base.OnVisible();
        _endTime = Time.time + RestSeconds;
        ShowTime(RestSeconds);
        AudioManager.Instance.PushMusic();
    }

    public override void OnStop()
    {
        base.OnStop();
        AudioManager.Instance.PlayMusic();
        BroadcastManager.Broadcast<bool>(MsgRestUIShown, false);
    }

    public override void OnBackPressed()
    {
        //休息中不能返回
    }

    void Update()
    {
        int left = Mathf.CeilToInt(_endTime - Time.time);
        if (left > 0)
        {
            ShowTime(left);
        }
        else
        {
            UIManager.Instance.CloseUI(this);
        }
    }

    void ShowTime(int seconds)
    {
        TimeText.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }
}
