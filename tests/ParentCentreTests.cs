using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The parent centre behind the parent lock: person centre, about us, feedback, rest time, recommendations, back key.
public class ParentCentreTests
{
    // A save folder whose saved values are the given JSON members (the first-time tip already seen, the new version
    // already asked about three times today).
    private static string SaveDir(string prefs = "")
    {
        string dir = Path.Combine(Path.GetTempPath(), "cake-parent-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{ \"CharacteristicSaveKey\": \"1\", \"showDownLoadTimesKey"
            + DateTime.Now.ToShortDateString() + "\": 3" + prefs + " }");
        return dir;
    }

    // From the start through the parent lock (its answers clicked by shape id) into the parent centre, then the commands.
    private static string Run(string saveDir, bool server, params string[] commands)
    {
        // the server's answers arrive in real time: with a server, a longer wait lets them in before the parent centre opens
        List<string> list = new List<string> { server ? "wait 60" : "wait 20", "click ParentBtn", "wait 0.5" };
        for (int round = 0; round < 12; round++)
        {
            for (int id = 1; id <= 8; id++)
            {
                list.Add("click Answers/" + id);
            }
        }
        list.Add("wait 1");
        list.AddRange(commands);
        return GameHost.Run(saveDir, server, list.ToArray());
    }

    [Fact]
    public void PersonCentreSavesNameBirthdaySexAndPortrait()
    {
        string output = Run(SaveDir(), false, "ui", "click PortraitBtn", "wait 0.5",
            "type NameInput 小美\U0001F382", "click PrincessToggle", "click DateInput", "wait 0.5", "click DateOkBtn",
            "click HeadBtn", "click AlbumBtn", "wait 0.5", "click SaveBtn", "wait 0.5",
            "show NameText", "show AgeText", "show GirlFrame", "show BoyFrame", "show PortraitImg");

        Assert.Contains("ui UISetting", output);
        Assert.Contains("[phone] SettingAvaterFormMobile(DeviceEventHandle, OnAvaterCallBack, userHeadImage.png, 2)", output);
        Assert.Contains("小美", GameHost.Shown(output, "NameText"));
        Assert.DoesNotContain("\U0001F382", GameHost.Shown(output, "NameText"));
        Assert.Contains("0个月", GameHost.Shown(output, "AgeText"));
        Assert.Contains("active", GameHost.Shown(output, "GirlFrame"));
        Assert.Contains("no object", GameHost.Shown(output, "BoyFrame"));
        Assert.Contains("userHeadImage", GameHost.Shown(output, "PortraitImg"));
        Assert.DoesNotContain("ERROR", output);
    }

    [Theory]
    [InlineData(5, "5个月")]
    [InlineData(14, "1岁2个月")]
    [InlineData(36, "3岁")]
    public void AgeTextCountsYearsAndMonthsSinceTheBirthday(int months, string text)
    {
        string birth = DateTime.Now.AddMonths(-months).ToString("yyyy-M-d");
        string output = Run(SaveDir(", \"BabyData\": \"小美/" + birth + "/1/\""), false, "show AgeText", "show NameText");

        Assert.Contains("text=\"" + text + "\"", GameHost.Shown(output, "AgeText"));
        Assert.Contains("小美", GameHost.Shown(output, "NameText"));
    }

    [Fact]
    public void RestTimeIsChosenAndKept()
    {
        string saveDir = SaveDir();
        string first = Run(saveDir, false, "click RestTimeToggle", "wait 0.5", "show BottomTip", "click Time20", "show Time");
        string again = Run(saveDir, false, "click RestTimeToggle", "wait 0.5", "show Time20/Choosed", "show Time");

        Assert.Contains("no object", GameHost.Shown(first, "BottomTip"));
        Assert.Contains("[umeng] event parents_rest 3", first);
        Assert.Contains("20分钟", GameHost.Shown(first, "Time"));
        Assert.Contains("20分钟", GameHost.Shown(again, "Time"));
        Assert.DoesNotContain("no object", GameHost.Shown(again, "Time20/Choosed"));
    }

    [Fact]
    public void FeedbackChecksLengthAndNetworkBeforeSending()
    {
        string output = Run(SaveDir(), false, "click FeedBackToggle", "wait 0.5",
            "type Message 好玩", "show CountText", "click SubmitBtn",
            "type Message 宝宝很喜欢做蛋糕", "net none", "click SubmitBtn", "show LoadingMask");

        Assert.Contains("2/100", GameHost.Shown(output, "CountText"));
        Assert.Contains("[phone] MakeToast(请输入3-100字！)", output);
        Assert.Contains("[phone] MakeToast(当前无网络)", output);
        Assert.Contains("no object", GameHost.Shown(output, "LoadingMask"));
    }

    [Fact]
    public void RecommendToFriendsSharesLinksAndShowsQrCodesBig()
    {
        string output = Run(SaveDir(), true, "click RecFriendToggle", "wait 10", "click WechatBtn", "wait 1",
            "click DownLoadQRBtn", "wait 1", "show QRBtn", "click QRBtn", "wait 1", "show BigImgPanel",
            "net none", "click QQBtn", "wait 0.5", "ui");

        Assert.Contains("[share] WeChat", output);
        Assert.Contains("http://127.0.0.1:8765/files/share.html", output);
        Assert.Contains("qr_download", GameHost.Shown(output, "QRBtn"));
        Assert.Contains("no object", GameHost.Shown(output, "BigImgPanel"));
        Assert.Contains("ui UITipWindow", output);
    }

    [Fact]
    public void RecommendedAppsOpenInThePhonesWebView()
    {
        string output = Run(SaveDir(), true, "click RecAppToggle", "wait 1", "show AdItem0/Name",
            "click AppItem(Clone)", "wait 0.5", "back", "wait 0.5", "ui");

        Assert.Contains("猫小帅故事", GameHost.Shown(output, "AdItem0/Name"));
        Assert.Contains("[phone] ShowWebView(http://127.0.0.1:8765/files/app_pizza.html, 猫小帅做披萨)", output);
        Assert.Contains("[phone] CloseWebView()", output);
        Assert.Contains("ui UISetting", output.Substring(output.LastIndexOf("> ui", StringComparison.Ordinal)));
    }

    [Fact]
    public void RecommendedAppsAreHiddenWithoutTheServersList()
    {
        string output = Run(SaveDir(), false, "show RecAppToggle");

        Assert.Contains("no object", GameHost.Shown(output, "RecAppToggle"));
    }

    [Fact]
    public void AboutUsShowsVersionAndTheServersPages()
    {
        string output = Run(SaveDir(), true, "click AboutUsToggle", "wait 10", "show VersionText", "show Page1Text",
            "show Page2Image");

        Assert.Contains("V1.", GameHost.Shown(output, "VersionText"));
        Assert.Contains("猫小帅和小朋友一起做蛋糕", GameHost.Shown(output, "Page1Text"));
        Assert.Contains("about_2", GameHost.Shown(output, "Page2Image"));
    }

    [Fact]
    public void BackKeyLeavesTheParentCentreForTheHomeScreen()
    {
        string output = Run(SaveDir(), false, "ui", "back", "wait 1", "ui");
        string last = output.Substring(output.LastIndexOf("> ui", StringComparison.Ordinal));

        Assert.Contains("ui UISetting", output);
        Assert.DoesNotContain("UISetting", last);
        Assert.Contains("ui UIMainMenu", last);
    }
}
