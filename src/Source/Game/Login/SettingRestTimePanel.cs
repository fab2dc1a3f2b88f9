/*
 * Lets a parent choose a rest-time limit from a row of toggles. Open registers the toggle
 * listeners, reads the saved minutes from ProxyPlayer and highlights the matching option. When a
 * toggle turns on, the old highlight is cleared and the new value is logged to Umeng. The value is
 * then saved with ProxyPlayer.Savetime and highlighted, and the tip shows the limit in hours and
 * minutes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;
using UnityEngine.UI;


/// <summary>
/// 设置面板-休息时间
/// </summary>
public class SettingRestTimePanel : SettingChildPanelBase
{
    /// <summary>
    /// 时间数组
    /// </summary>
    public List<int> TimeList;
    /// <summary>
    /// These lists run parallel to TimeList: entry i of each belongs to the option whose minutes
    /// are TimeList[i].
    /// </summary>
    public List<Image> ChoosedImg;
    public List<Toggle> ToggleList;
    public List<Text> NumTextList;
    public List<Text> TextList;
    public GameObject BottomTip;
    public Text Time;

    private bool _handleAble;

    /// <summary>
    /// Minutes of the selected option; -1 stands for no limit.
    /// </summary>
    private int _currentTime = -1;

    public override void Open(Callback callback = null)
    {
        EventListener();
        Init();
        Refresh();
        _handleAble = true;
        base.Open(null);
    }

    /// <summary>
    /// 选时间
    /// </summary>
    /// <param name="boo"></param>
    private void OnTimeClick(bool boo)
    {

        // Switching a toggle off also fires onValueChanged, so only the event carrying true is
        // handled.
        if (_handleAble && boo)
        {
            for (int index = 0; index < ToggleList.Count; index++)
            {
                // Takes the first toggle that is on and whose time differs from the current one;
                // selecting the current option again changes nothing.
                if (ToggleList[index].isOn && TimeList[index] != _currentTime)
                {
                    //友盟
                    UmengHandle.Instance.Event(UmengEvent.parents_rest, (index + 1).ToString());
                    // Must run before _currentTime is overwritten, because the old time is what
                    // locates the highlight to clear.
                    ChangeChoosed(FindIndexByTime(_currentTime), false);

                    ProxyPlayer.Instance.Savetime(TimeList[index]);
                    _currentTime = TimeList[index];

                    Refresh();
                    break;
                }
            }
        }

    }

    private void EventListener()
    {
        if (ToggleList != null)
        {
            for (int index = 0; index < ToggleList.Count; index++)
            {
                ToggleList[index].onValueChanged.AddListener(OnTimeClick);
            }
        }

    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void Init()
    {
        //初始化数据
        _currentTime = ProxyPlayer.Instance.RestTime;
    }

    private void Refresh()
    {
        //选择框更改
        ChangeChoosed(FindIndexByTime(_currentTime), true);
        ChangeText(_currentTime);
    }

    /// <summary>
    /// 选择框更改
    /// </summary>
    /// <param name="index"></param>
    private void ChangeChoosed(int index, bool boo)
    {
        if (boo)
        {
            ChoosedImg[index].gameObject.SetActive(true);
            // Selected options turn pink; unselected ones go back to brown.
            NumTextList[index].color = new Color(249f / 255f, 135f / 255f, 169f / 255f);
            TextList[index].color = new Color(249f / 255f, 135f / 255f, 169f / 255f);
        }
        else
        {
            ChoosedImg[index].gameObject.SetActive(false);
            NumTextList[index].color = new Color(159f / 255f, 78f / 255f, 57f / 255f);
            TextList[index].color = new Color(159f / 255f, 78f / 255f, 57f / 255f);
        }
    }

    /// <summary>
    /// 更改文字
    /// </summary>
    /// <param name="time"></param>
    private void ChangeText(int time)
    {
        //-1为不限时
        if (time == -1)
        {
            BottomTip.SetActive(false);
        }
        else
        {
            string timeStr = string.Empty;
            // For example, 45 shows "45分钟", 120 shows "2小时" and 90 shows "1小时30分钟".
            if (time < 60)
            {
                timeStr = time + "分钟";
            }
            else if (time % 60 == 0)
            {
                timeStr = time / 60 + "小时";
            }
            else
            {
                timeStr = time / 60 + "小时" + time % 60 + "分钟";
            }

            Time.text = timeStr;
            BottomTip.SetActive(true);
        }
    }

    /// <summary>
    /// 根据时间得到下标
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private int FindIndexByTime(int time)
    {
        if (TimeList != null)
        {
            for (int index = 0; index < TimeList.Count; index++)
            {
                if (TimeList[index] == time)
                {
                    return index;
                }
            }
        }
        // Returns -1 when TimeList is null or has no entry equal to time; if several entries
        // match, the first one wins.
        return -1;
    }
}
