using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityFramework;
using Xunit;

// What the content server feeds: network data, the start ad, discovery, the pop ad, the version update, the coupon code.
public class NetworkTests
{
    private static readonly string Today = DateTime.Now.ToShortDateString();

    // A save folder whose saved values are the given JSON members (the first-time tip already seen).
    private static string SaveDir(string prefs)
    {
        string dir = Path.Combine(Path.GetTempPath(), "cake-net-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{ \"CharacteristicSaveKey\": \"1\"" + prefs + " }");
        return dir;
    }

    // The new version already asked about three times today, the pop ad shown that many times.
    private static string Asked(int popAdShows = 9)
    {
        return ", \"showDownLoadTimesKey" + Today + "\": 3, \"tipAdShowTimesKey" + Today + "\": " + popAdShows;
    }

    private static int Count(string output, string text)
    {
        return Regex.Matches(output, Regex.Escape(text)).Count;
    }

    [Fact]
    public void StartAdShowsTheServersPictureCountsDownAndOpens()
    {
        string output = GameHost.Run(SaveDir(Asked()), true, "wait 3.5", "ui", "show AdImage", "show CloseAdBtn/Text", "wait 2",
            "show CloseAdBtn/Text", "click AdImage", "back", "wait 4", "ui");

        Assert.Equal(new[] { "UIStartAd" }, GameHost.UIs(output, 0));
        Assert.Contains("picture=start_ad_big.png", GameHost.Shown(output, "AdImage"));
        Assert.Contains("跳过:5秒", output);
        Assert.Contains("跳过:3秒", GameHost.Shown(output, "CloseAdBtn/Text"));
        Assert.Contains("[phone] ShowWebView(http://127.0.0.1:8765/files/start_ad.html, 猫小帅动画新片)", output);
        Assert.DoesNotContain("UIStartAd", GameHost.UIs(output, 1));
    }

    [Fact]
    public void DataIsFetchedAtStartAgainWhenTheNetworkComesBackAndPicturesAreKept()
    {
        string save = SaveDir(Asked());
        string first = GameHost.Run(save, true, "wait 3", "net none", "wait 1", "net wifi", "wait 3");
        string again = GameHost.Run(save, true, "wait 3.5", "show AdImage");

        Assert.Equal(2, Count(first, "\"recent\":"));
        Assert.Equal(1, Count(first, "\"big_pic\":"));
        Assert.Equal(4, Count(first, "Get Pic Success"));
        Assert.True(File.Exists(Path.Combine(save, "NetPic", "start_ad_big.png")));
        Assert.Equal(0, Count(again, "Get Pic Success"));
        Assert.Contains("picture=start_ad_big.png", GameHost.Shown(again, "AdImage"));
    }

    [Fact]
    public void DiscoveryRefreshesLoadsPagesToTheEndAndOpensAnItem()
    {
        string up = "drag 667 20 to 667 720 0.3";
        string output = GameHost.Run(SaveDir(Asked()), true, "wait 20", "click DiscoveryBtn", "wait 2", "show AdItem/title",
            "show NewsItem/image", "show Grid/1/readCount", "drag 667 200 to 667 -400 0.3", "show topTip", "wait 2",
            up, "wait 1", up, "wait 1", up, "show bottomTip", "wait 2", "show Grid/2/title", up, "wait 2", "show bottomTip",
            "click Grid/2", "back", "click backBtn", "wait 1", "ui");

        Assert.Contains("猫小帅儿歌", GameHost.Shown(output, "AdItem/title"));
        Assert.Contains("picture=news_11.png", GameHost.Shown(output, "NewsItem/image"));
        Assert.Contains("56 人阅读", GameHost.Shown(output, "Grid/1/readCount"));
        Assert.Contains("释放刷新", GameHost.Shown(output, "topTip"));
        Assert.Equal(2, Count(output, "\"recent\":"));
        Assert.Contains("释放加载更多", output);
        Assert.Contains("奶油怎么打", GameHost.Shown(output, "Grid/2/title"));
        Assert.Contains("我是有底线的", GameHost.Shown(output, "bottomTip"));
        Assert.Contains("[phone] ShowWebView(http://127.0.0.1:8765/files/news_15.html, 奶油怎么打)", output);
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 0));
    }

    [Fact]
    public void PopAdShowsTheServersPictureAtMostItsNumberADayAndClosesItself()
    {
        string save = SaveDir(Asked(1));
        string first = GameHost.Run(save, true, "wait 12", "ui", "show FrameImage", "click TipClickBtn", "back", "wait 5", "ui");
        string again = GameHost.Run(save, true, "wait 12", "ui");

        Assert.Equal(new[] { "UIMainMenu", "UITipAd" }, GameHost.UIs(first, 0));
        Assert.Contains("picture=pop_ad.png", GameHost.Shown(first, "FrameImage"));
        Assert.Contains("[phone] ShowWebView(http://127.0.0.1:8765/files/pop_ad.html, 新年礼包)", first);
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(first, 1));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(again, 0));
    }

    [Fact]
    public void UpdateIsAskedThenDownloadedOnWifiAndInstalled()
    {
        string save = SaveDir("");
        string output = GameHost.Run(save, true, "wait 10", "ui", "show Content", "show LittleTitle", "click OkBtn", "ui",
            "show ProValue", "wait 10", "ui");

        Assert.Equal(new[] { "UITipWindow" }, GameHost.UIs(output, 0));
        Assert.Contains("发现新版本", GameHost.Shown(output, "Content"));
        Assert.Contains("新增水果蛋糕", GameHost.Shown(output, "LittleTitle"));
        Assert.Contains("UIDownloadApk", GameHost.UIs(output, 1));
        Assert.Contains("text=\"0%\"", GameHost.Shown(output, "ProValue"));
        string apk = Path.Combine(save, "Apk", "1.1.0.apk");
        Assert.Contains("[phone] InstallApk(" + apk + ")", output);
        Assert.Equal(new FileInfo(Path.Combine(StubServer.ContentServer.Folder, "files", "cake_1.1.0.apk")).Length,
            new FileInfo(apk).Length);
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 2));
    }

    [Fact]
    public void UpdateOffWifiWarnsBeforeDownloading()
    {
        string save = SaveDir("");
        string output = GameHost.Run(save, true, "wait 10", "net mobile", "click OkBtn", "show Content", "show OkText",
            "click OkBtn", "wait 1");

        Assert.Contains("当前非WiFi网络", GameHost.Shown(output, "Content"));
        Assert.Contains("继续下载", GameHost.Shown(output, "OkText"));
        Assert.Contains("[phone] InstallApk(" + Path.Combine(save, "Apk", "1.1.0.apk") + ")", output);
    }

    [Fact]
    public void NormalUpdateIsAskedAtMostThreeTimesADay()
    {
        string output = GameHost.Run(SaveDir(Asked()), true, "wait 15", "ui");

        Assert.DoesNotContain("UITipWindow", GameHost.UIs(output, 0));
        Assert.Contains("UIMainMenu", GameHost.UIs(output, 0));
    }

    [Fact]
    public void ForcedUpdateCannotBeRefused()
    {
        string output = Serve("{\"code\":\"200\",\"result\":{\"url\":\"http://127.0.0.1:8765/files/cake.apk\",\"version\":\"2.0\",\"force\":\"1\",\"intro\":\"\"}}",
            () => GameHost.Run(SaveDir(Asked()), false, "wait 10", "ui", "show OkText", "show CancelBtn", "net mobile",
                "click OkBtn", "show Content", "click CancelBtn", "ui", "show LittleTitle"));

        Assert.Equal(new[] { "UITipWindow" }, GameHost.UIs(output, 0));
        Assert.Contains("马上更新", GameHost.Shown(output, "OkText"));
        Assert.Contains("no object", GameHost.Shown(output, "CancelBtn"));
        Assert.Contains("当前非WiFi网络", output);
        Assert.Equal(new[] { "UITipWindow" }, GameHost.UIs(output, 1));
        Assert.Contains("更新版本后才可以继续使用哦", GameHost.Shown(output, "LittleTitle"));
    }

    [Theory]
    [InlineData("1.1.0", false, UIDownloadApk.EAPKUPDATESTATE.normalUpdate)]
    [InlineData("1.1.0", true, UIDownloadApk.EAPKUPDATESTATE.forceUpdate)]
    [InlineData("2.0", false, UIDownloadApk.EAPKUPDATESTATE.normalUpdate)]
    [InlineData("1.0.0.1", false, UIDownloadApk.EAPKUPDATESTATE.normalUpdate)]
    [InlineData("1.0.0", true, UIDownloadApk.EAPKUPDATESTATE.none)]
    [InlineData("0.9.9", true, UIDownloadApk.EAPKUPDATESTATE.none)]
    [InlineData("1.0", false, UIDownloadApk.EAPKUPDATESTATE.none)]
    [InlineData("", true, UIDownloadApk.EAPKUPDATESTATE.none)]
    public void UpdateIsNeededOnlyForANewerVersion(string version, bool force, UIDownloadApk.EAPKUPDATESTATE state)
    {
        Assert.Equal("1.0.0", ConfigManager.Instance.Version);
        Assert.Equal(state, UIDownloadApk.CheckNeedUpdate(version, force));
    }

    [Theory]
    [InlineData("{\"result\":{\"title\":\"t\"}}", true)]
    [InlineData("{\"code\":\"404\",\"msg\":\"no data\"}", false)]
    [InlineData("<html>", false)]
    public void BrokenOrFailedAnswerIsSkipped(string answer, bool logged)
    {
        ProxyNetData.Instance.StartAdInited = false;
        ProxyNetData.Instance.verUpInfo = null;
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            CmdRequestData.DecodeStartAd(Answer(answer));
            CmdRequestData.DecodeVerUpdate(Answer(answer));
            CmdRequestData.DecodeStartAd(null);
        }
        finally
        {
            Console.SetOut(stdout);
        }

        Assert.False(ProxyNetData.Instance.StartAdInited);
        Assert.Null(ProxyNetData.Instance.verUpInfo);
        Assert.Equal(logged, log.ToString().Contains("ERROR: "));
    }

    [Theory]
    [InlineData("{\"code\":\"200\",\"result\":{\"state\":\"107\",\"code\":\"\"}}", "107")]
    [InlineData("{\"code\":\"500\"}", "-1")]
    [InlineData(null, "-1")]
    public void CouponDecoderSendsTheStateOrAFailure(string answer, string state)
    {
        string got = null;
        Callback<string, string> listener = (s, code) => got = s;
        BroadcastManager.AddListener((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, listener);
        try
        {
            CmdRequestData.DecodeYizheZCode(answer == null ? null : Answer(answer));
        }
        finally
        {
            BroadcastManager.RemoveListener((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, listener);
        }

        Assert.Equal(state, got);
    }

    [Fact]
    public void CouponCodeComesFromTheServer()
    {
        string result = null;
        Callback<string, string> listener = (state, code) => result = state + " " + code;
        BroadcastManager.AddListener((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, listener);
        try
        {
            StubServer.ContentServer.Start(8765);
        }
        catch (System.Net.Sockets.SocketException)
        {
            // the content server is already there
        }
        try
        {
            ProxyNetData.Instance.GetYizheZCode("device 1");
            for (int i = 0; i < 1000 && result == null; i++)
            {
                Player.Frame();
                Thread.Sleep(10);
            }
        }
        finally
        {
            StubServer.ContentServer.Stop();
            BroadcastManager.RemoveListener((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, listener);
        }

        Assert.Equal("0 YZ8K3Q7M", result);
    }

    // A string request's finished handle holding the answer.
    private static HttpHandle Answer(string body)
    {
        HttpHandle handle = (HttpHandle)Activator.CreateInstance(typeof(HttpHandle),
            BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "http://127.0.0.1/api?ac=test", null }, null);
        typeof(HttpHandle).GetProperty("Result").SetValue(handle, body);
        return handle;
    }

    // Runs with a server on the game's port that answers the version check with the given answer and all else as the
    // content server does.
    private static string Serve(string softupdate, Func<string> run)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8765/");
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string ac = context.Request.QueryString["ac"];
                string file = Path.Combine(StubServer.ContentServer.Folder, ac != null ? "data/" + ac + ".json"
                    : "files/" + Path.GetFileName(context.Request.Url.AbsolutePath));
                byte[] body = ac == "softupdate" ? Encoding.UTF8.GetBytes(softupdate)
                    : File.Exists(file) ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("{\"code\":\"404\"}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        thread.IsBackground = true;
        thread.Start();
        try
        {
            return run();
        }
        finally
        {
            listener.Close();
        }
    }
}
