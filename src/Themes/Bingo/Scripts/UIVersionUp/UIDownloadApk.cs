/*
 * Decides whether the app needs a newer APK, asks the player, then downloads and installs it.
 * CheckNeedUpdate turns a version string into a state. AskForUpdate opens a tip window; its OK
 * button opens this window and calls PrepareLoad with the mode kept in the static _askState.
 * PrepareLoad warns when not on Wi-Fi. BeginLoad removes the APK left by the last install, reuses
 * a finished download, or starts an HTTP download that DownloadFinish hands to the Android
 * installer. Update tracks progress and stops the download if Wi-Fi is lost. Every exit path,
 * including install, broadcasts APK_PREPARE_LOAD_FAILED.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIDownloadApk : UIBase 
{
    public enum EAPKUPDATESTATE
    {
        none,
        normalUpdate,//有更新，允许玩家在下次启动后不更新
        forceUpdate//有强制更新，玩家每次启动必须更新才能进入游戏
    }    

    /// <summary>
    /// Prefix that, joined with "&lt;version&gt;.apk", marks a download as finished in PlayerPrefs.
    /// </summary>
    private const string _apkSaveKey = "apkLenghtSaveKey";
    /// <summary>
    /// Holds the path of the APK last handed to the installer, so the next BeginLoad deletes it.
    /// </summary>
    private const string _apkDeleteKey = "apkDeleteKey";
    [SerializeField]
    private Slider ProSlider;
    [SerializeField]
    private Text ProValue;
    [SerializeField]
    private Text SizeValue;

    private HttpHandle downloadHandle;

    public EAPKUPDATESTATE UpdateState { get; set; }

    private float _progress;
    private long _total;
    private long _read;
    
    /// <summary>
    /// Set only when the download started on Wi-Fi; downloads the player confirmed on another
    /// network leave it false and are not stopped by Update.
    /// </summary>
    private bool _beginWithWifiStage;

    public override void OnVisible()
    {
        base.OnVisible();

        _progress = 0;

        Refresh();
    }

    void Update()
    {
        // After a Wi-Fi start, leaving Wi-Fi aborts the download and closes the window.
        if(DeviceManager.Instance.NetworkStage != ENETWORKTYPE.Wifi && _beginWithWifiStage)
        {
            if (downloadHandle != null)
            {
                downloadHandle.Abort();
            }
            BroadcastManager.Broadcast((ushort)BroadcastType.APK_PREPARE_LOAD_FAILED);
            UIManager.Instance.CloseUI(this, null);
            return;
        }
        if (downloadHandle != null)
        {
            _total = downloadHandle.TotalLength;
            _read = downloadHandle.ReadLength;

            // Guards division by zero before the total length is known; 30 MB read of 60 MB gives
            // 0.5, shown as "50%".
            if (_total != 0)
            {
                _progress = (float)_read / _total;
            }
            else
            {
                _progress = 0;
            }
        }

        Refresh();
    }

    private void Refresh()
    {
        ProSlider.value = _progress;
        ProValue.text = string.Format("{0}%", (int)(_progress * 100));
        // Integer division truncates to whole megabytes, so 5,767,168 bytes shows as 5M.
        SizeValue.text = string.Format("{0}M/{1}M", _read / 1024 / 1024, _total / 1024 / 1024);
    }

    /// <summary>
    /// Empty, so the back key cannot dismiss the download.
    /// </summary>
    public override void OnBackPressed()
    {

    }

    public void PrepareLoad()
    {
        //如果不是Wifi网络，那么提示
        if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.Wifi)
        {
            ShowNoneNetWorkTipWindow();
        }
        else
        {
            _beginWithWifiStage = true;
            //否则开始下载
            BeginLoad();
        }
    }

    private void BeginLoad()
    {
        //查看是否有遗留删除项，有则删除
        if (PlayerPrefs.HasKey(_apkDeleteKey))
        {
            string deletePath = PlayerPrefs.GetString(_apkDeleteKey);
            FileTool.DeleteFile(deletePath);

            PlayerPrefs.DeleteKey(_apkDeleteKey);
        }

        VerUpInfo upInfo = ProxyNetData.Instance.verUpInfo;
        //查看是否已经下载过了
        if (PlayerPrefs.HasKey(_apkSaveKey + upInfo.Version + ".apk"))
        {

            string path = FileTool.GetFullPath(Define_Path.ApkPath, upInfo.Version + ".apk");

            //是否存在文件
            if (FileTool.ExistsFile(path))
            {
                InstallApk(path);
                return;
            }
        }

        //开始下载
        if (downloadHandle != null)
        {
            // Stops any download already running before a new one replaces the handle.
            downloadHandle.Abort();
        }
        downloadHandle = NetworkManager.Instance.HttpLoadFileAction(upInfo.URL, Define_Path.ApkPath, upInfo.Version + ".apk", true, (handele) =>
        {
            DownloadFinish(handele);
        });
    }

    private void ShowNoneNetWorkTipWindow()
    {
        UIManager.Instance.OpenUI(EUITYPE.TipWindow, SetTipWindowData);
    }

    private void SetTipWindowData(UIBase uI)
    {
        UITipWindow tipWindow = (UITipWindow)uI;
        tipWindow.FlowWarningTitle.gameObject.SetActive(true);
        tipWindow.SetData(BgType.TV, "当前非WiFi网络,下载安装包可能产生费用", "继续下载", "取消", OnTipWindowOkClick, OnTipWindowCancelClick, "建议连接WiFi后下载");
    }

    private void OnTipWindowOkClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow,null);
        BeginLoad();
    }

    private void OnTipWindowCancelClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow, null);
        // Cancelling a normal update lets the game go on; cancelling a forced update brings the
        // update prompt back.
        if (UpdateState == EAPKUPDATESTATE.normalUpdate)
        {
            BroadcastManager.Broadcast((ushort)BroadcastType.APK_PREPARE_LOAD_FAILED);
        }
        else
        {
            AskForUpdate(UpdateState);
        }
        UIManager.Instance.CloseUI(this,null);
    }

    private void DownloadFinish(HttpHandle handele)
    {
        // Marks this version as finished so a later BeginLoad installs the saved file without
        // downloading it again.
        PlayerPrefs.SetInt(_apkSaveKey + handele.FileName , 1);
        PlayerPrefs.Save();
        InstallApk(FileTool.GetFullPath(handele.Path, handele.FileName));
    }

    private void InstallApk(string path)
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow, null);
        //下载完成，广播
        BroadcastManager.Broadcast((ushort)BroadcastType.APK_PREPARE_LOAD_FAILED);

        // Saved here so the next BeginLoad deletes the file once the install has run.
        PlayerPrefs.SetString(_apkDeleteKey, path);

        //调用Android 代码，删除缓存，执行安装apk
        DeviceEventHandle.Instance.CallFunction("InstallApk" ,path);

        UIManager.Instance.CloseUI(this, null);
    }

    public static EAPKUPDATESTATE CheckNeedUpdate(string version , bool isForce)
    {
        EAPKUPDATESTATE state = EAPKUPDATESTATE.none;

        if (!string.IsNullOrEmpty(version) && !string.IsNullOrEmpty(ConfigManager.Instance.Version))
        {
            bool need = false;

            string[] newVersion = version.Split('.');
            string[] oldVersion = ConfigManager.Instance.Version.Split('.');

            for (int i = 0; i < newVersion.Length; i++)
            {
                //如果版本号超出限定范围，比如官网上写的是1.0.0.1
                if (i >= oldVersion.Length)
                {
                    need = true;
                    break;
                }

                if (int.Parse(newVersion[i]) > int.Parse(oldVersion[i]))
                {
                    need = true;
                    break;
                }
                else if (int.Parse(newVersion[i]) < int.Parse(oldVersion[i]))
                {
                    need = false;
                    break;
                }
            }

            if (need)
            {
                if (isForce)
                {
                    state = EAPKUPDATESTATE.forceUpdate;
                }
                else
                {
                    state = EAPKUPDATESTATE.normalUpdate;
                }
            }
        }

        return state;
    }

    const string _showDownLoadTimesKey = "showDownLoadTimesKey";   
    /// <summary>
    /// Update mode shared by the static prompt callbacks and passed on to the download window.
    /// </summary>
    static EAPKUPDATESTATE _askState = EAPKUPDATESTATE.none;

    public static void AskForUpdate(EAPKUPDATESTATE state)
    {
        //普通更新模式下，一天之内最多出现3次
        if(state == EAPKUPDATESTATE.normalUpdate && TodayShowedTimes() >= 3)
        {
            BroadcastManager.Broadcast((ushort)BroadcastType.APK_PREPARE_LOAD_FAILED);
            return;
        }

        _askState = state;

        UIManager.Instance.OpenUI(EUITYPE.TipWindow, OnTipWindowAppear);
    }
    public static void OnTipWindowAppear(UIBase uibase)
    {
        UITipWindow tipwindow = uibase as UITipWindow;

        if (_askState == EAPKUPDATESTATE.normalUpdate)
        {
            tipwindow.LittleTitle.alignment = TextAnchor.UpperLeft;
            tipwindow.SetData(BgType.Normal, "发现新版本", "去  更  新", "取     消", OnOKBtnClick, OnCancelBtnClick, ProxyNetData.Instance.verUpInfo.Intro);
        }
        else
        {
            // A forced update gets no cancel text and no cancel handler, so the player can only
            // choose to update.
            tipwindow.SetData(BgType.NormalNoClose, "发现新版本", "马上更新", string.Empty, OnOKBtnClick, null, "更新版本后才可以继续使用哦");
        }
    }
    public static void OnOKBtnClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow, null);
        UIManager.Instance.OpenUI(EUITYPE.DownloadApk, OnDownloadApkWindowAppear);
    }
    public static void OnCancelBtnClick()
    {
        UIManager.Instance.CloseUI(EUITYPE.TipWindow, null);
        BroadcastManager.Broadcast((ushort)BroadcastType.APK_PREPARE_LOAD_FAILED);
    }

    public static void OnDownloadApkWindowAppear(UIBase uibase)
    {
        UIDownloadApk downloadApkWindow = uibase as UIDownloadApk;
        // The mode is set before PrepareLoad so that cancelling the non-Wi-Fi warning knows
        // whether the update is forced.
        downloadApkWindow.UpdateState = _askState;
        downloadApkWindow.PrepareLoad();
    }

    private static int TodayShowedTimes()
    {
        int times = 0;
        // The key holds today's short date string, so the count starts over each calendar day.
        string time = _showDownLoadTimesKey + System.DateTime.Now.ToShortDateString();
        if (PlayerPrefs.HasKey(time))
        {
            times = PlayerPrefs.GetInt(time);
        }
        PlayerPrefs.SetInt(time, times + 1);
        PlayerPrefs.Save();

        return times;
    }
}
