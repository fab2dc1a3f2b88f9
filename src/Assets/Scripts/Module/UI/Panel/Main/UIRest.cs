using System.Collections;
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

    private int _leftSeconds;

    public override void OnVisible()
    {
        base.OnVisible();
        _leftSeconds = RestSeconds;
        StartCoroutine(CountDown());
        AudioManager.Instance.PushMusic();
    }

    public override void OnStop()
    {
        base.OnStop();
        StopAllCoroutines();
        AudioManager.Instance.PlayMusic();
        BroadcastManager.Broadcast<bool>(MsgRestUIShown, false);
    }

    public override void OnBackPressed()
    {
        //休息中不能返回
    }

    IEnumerator CountDown()
    {
        while (_leftSeconds > 0)
        {
            TimeText.text = string.Format("{0:D2}:{1:D2}", _leftSeconds / 60, _leftSeconds % 60);
            yield return new WaitForSeconds(1);
            _leftSeconds--;
        }
        UIManager.Instance.CloseUI(this);
    }
}
