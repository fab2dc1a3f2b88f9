/*
 * Keeps two per-device player settings in PlayerPrefs behind a lazily created singleton: a
 * fixed-length list of baby data strings, stored as one '/'-joined string, and a rest time
 * integer. Init loads both from PlayerPrefs. The save methods update memory and PlayerPrefs
 * together, and saving the rest time also broadcasts it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

public class ProxyPlayer : ProxyBase
{
    private const ushort MsgResetRestTime = 1;
    static int LENGTH = 3;
    private static ProxyPlayer _instance;

    private List<string> _babyDataList;
    private int _restTime;
    private string _BabyDataKey = "BabyData";
    private string _restTimeKey = "RestTime";

    public ProxyPlayer() : base(EPROXYTYPE.ProxyPlayer) { }

    public static ProxyPlayer Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ProxyPlayer();
            return _instance;
        }
    }

    protected override void Init()
    {
        base.Init();
        InitBabyDataList();
        InitRestTime();
    }

    protected override void End()
    {
        base.End();

        _instance = null;
    }
    #region Save Data

    public void InitBabyDataList()
    {
        if (PlayerPrefs.HasKey(_BabyDataKey))
        {
            // Splitting the saved form of three entries, "a/b/c/", gives four items with the last
            // one empty, so a loaded list has one more element than LENGTH.
            string[] tmpList = PlayerPrefs.GetString(_BabyDataKey).Split('/');
            _babyDataList = new List<string>(tmpList);
        }
        else
        {
            _babyDataList = new List<string>();
            for (int i = 0; i < LENGTH; i++)
            {
                _babyDataList.Add(string.Empty);
            }
        }
    }

    /// <summary>
    /// Keeps a reference to arr rather than a copy and writes only its first LENGTH items, each
    /// followed by '/'. A list shorter than LENGTH throws.
    /// </summary>
    public void SaveDatas(List<string> arr)
    {
        _babyDataList = arr;

        string tmp = string.Empty;
        for (int i = 0; i < LENGTH; i++)
        {
            tmp = tmp + _babyDataList[i] + "/";
        }
        PlayerPrefs.SetString(_BabyDataKey, tmp);
        PlayerPrefs.Save();
    }

    public List<string> BabyDataList
    {
        get
        {
            if (_babyDataList == null)
            {
                InitBabyDataList();
            }

            return _babyDataList;
        }
    }

    /// <summary>
    /// Only removes the saved key; the in-memory list keeps its values until it is reloaded.
    /// </summary>
    public void DelDates()
    {
        PlayerPrefs.DeleteKey(_BabyDataKey);
    }

    #endregion Save Data

    #region RestTime

    private void InitRestTime()
    {
        if (PlayerPrefs.HasKey(_restTimeKey))
        {

            int tmp = PlayerPrefs.GetInt(_restTimeKey);
            _restTime = tmp;
        }
        else
        {
            // -1 means no rest time has been saved.
            _restTime = -1;
        }
    }

    public void Savetime(int time)
    {
        _restTime = time;
        PlayerPrefs.SetInt(_restTimeKey, _restTime);
        PlayerPrefs.Save();

        // Listeners get the value times 60; for example, Savetime(5) sends 300.
        BroadcastManager.Broadcast<int>(MsgResetRestTime, _restTime * 60);
    }

    public int RestTime
    {
        get { return _restTime; }
    }

    public void DelTime()
    {
        PlayerPrefs.DeleteKey(_restTimeKey);
    }

    #endregion RestTime

}
