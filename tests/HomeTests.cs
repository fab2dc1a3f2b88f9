using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;
using Xunit;

// The home screen and the screens around it: album, share, parent lock, rest reminder, animation city, pop ad tip.
public class HomeTests
{
    // From the start to the home screen.
    private const string ToHome = "wait 20";

    // A 2 x 2 PNG picture for the works in the album.
    private static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGP43+AARAwQCgAz7gb9lkiSPAAAAABJRU5ErkJggg==");

    // A save folder with works work0.png .. (as the decorate step saves them) and the given JSON members;
    // the pop ad's first-time tip already seen unless asked.
    private static string SaveDir(int works, string prefs = "", bool tipSeen = true)
    {
        string dir = Path.Combine(Path.GetTempPath(), "cake-home-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "MyWork"));
        List<string> names = new List<string>();
        for (int i = 0; i < works; i++)
        {
            names.Add("work" + i + ".png");
            File.WriteAllBytes(Path.Combine(dir, "MyWork", names[i]), Png);
        }
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{ \"MyWorkFileName\": \"" + string.Join("|", names) + "\""
            + (tipSeen ? ", \"CharacteristicSaveKey\": \"1\"" : "") + prefs + " }");
        return dir;
    }

    // Clicks the parent lock's answers by their shape ids until the right one opens the parent centre.
    private static IEnumerable<string> AnswerLock()
    {
        for (int round = 0; round < 12; round++)
        {
            for (int id = 1; id <= 8; id++)
            {
                yield return "click Answers/" + id;
            }
        }
    }

    [Fact]
    public void AlbumShowsWorksSavesToPhotosSharesAndMakesACake()
    {
        string save = SaveDir(2);
        string output = GameHost.Run(save, false, ToHome, "click AlbumBtn", "wait 1", "ui", "show CornorTip",
            "click LoadBtn", "wait 0.5", "click ShareBtn", "wait 0.5", "ui", "show MyWorkImg", "click CloseBtn",
            "click MakeCakeBtn", "wait 3", "ui");

        Assert.Equal(new[] { "UIMainMenu", "UICakeAlbum" }, GameHost.UIs(output, 0));
        Assert.Contains("当前共有2个作品", GameHost.Shown(output, "CornorTip"));
        Assert.Contains("[phone] SaveImageToPhotoAlbum(" + Path.Combine(save, "MyWork") + "/work0.png)", output);
        Assert.Contains("work0.png,1", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        Assert.Contains("UISharePanel", GameHost.UIs(output, 1));
        Assert.Contains("picture=work0.png", GameHost.Shown(output, "MyWorkImg"));
        Assert.Contains("UIMakeCakePaste", GameHost.UIs(output));
        Assert.DoesNotContain("UICakeAlbum", GameHost.UIs(output));
    }

    [Fact]
    public void AlbumFromTheParentCentreEditsAndDeletesAWork()
    {
        string save = SaveDir(3);
        string output = GameHost.Run(save, false, new[] { ToHome, "click ParentBtn", "wait 0.5" }
            .Concat(AnswerLock())
            .Concat(new[] { "wait 1", "click WorkBtn", "wait 1", "show EditBtn", "click EditBtn", "show LoadBtn",
                "click DelBtn", "wait 1", "show CornorTip", "click OKBtn", "show DelBtn", "show LoadBtn" }).ToArray());

        Assert.Contains("active=true", GameHost.Shown(output, "EditBtn"));
        Assert.Contains("no object", GameHost.Shown(output, "LoadBtn", 0));
        Assert.Contains("当前共有2个作品", GameHost.Shown(output, "CornorTip"));
        Assert.Contains("no object", GameHost.Shown(output, "DelBtn"));
        Assert.Contains("active=true", GameHost.Shown(output, "LoadBtn"));
        Assert.False(File.Exists(Path.Combine(save, "MyWork", "work0.png")));
        Assert.DoesNotContain("work0.png", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
    }

    [Fact]
    public void AlbumPagesHoldSixWorksAndALongSwipeTurnsThePage()
    {
        // newest first: page 1 holds work6 .. work1, page 2 work0; the topmost item is the page's last
        string output = GameHost.Run(SaveDir(7), false, ToHome, "click AlbumBtn", "wait 1",
            "show Page2", "show ShareBtn",
            "drag 1000 400 to 700 400 0.5", "wait 0.5", "show ShareBtn",
            "drag 1000 400 to 300 400 0.5", "wait 0.5", "show ShareBtn",
            "drag 300 400 to 1000 400 0.5", "wait 0.5", "show ShareBtn");

        Assert.Contains("active=true", GameHost.Shown(output, "Page2"));
        Assert.Contains("picture=work1.png", GameHost.Shown(output, "ShareBtn", 0));
        Assert.Contains("picture=work1.png", GameHost.Shown(output, "ShareBtn", 1));
        Assert.Contains("picture=work0.png", GameHost.Shown(output, "ShareBtn", 2));
        Assert.Contains("picture=work1.png", GameHost.Shown(output, "ShareBtn", 3));
    }

    [Fact]
    public void ShareSendsAWorkAndWithoutNetworkOffersRefresh()
    {
        string save = SaveDir(1);
        string work = Path.Combine(save, "MyWork", "work0.png");
        string output = GameHost.Run(save, false, ToHome, "click AlbumBtn", "wait 1", "click ShareBtn", "wait 0.5",
            "click WeChatBtn", "click MomentBtn", "click QQBtn", "click QZoneBtn",
            "net none", "click WeChatBtn", "wait 0.5", "ui", "show Content", "show OkText",
            "click OkBtn", "wait 0.5", "ui", "click OkBtn", "wait 0.5", "ui",
            "click QQBtn", "wait 0.5", "net wifi", "click OkBtn", "wait 0.5", "ui");

        Assert.Contains("[share] WeChat 邀请朋友们一起来玩做蛋糕吧！ " + work, output);
        Assert.Contains("[share] WeChatMoments 邀请朋友们一起来玩做蛋糕吧！ " + work, output);
        Assert.Contains("[share] QZone 猫小帅做蛋糕 " + work, output);
        Assert.Equal("UITipWindow", GameHost.UIs(output, 0).Last());
        Assert.Contains("哦哦,没有网络咯~~", GameHost.Shown(output, "Content"));
        Assert.Contains("刷新", GameHost.Shown(output, "OkText"));
        // the first refresh without network asks again, the second gives up
        Assert.Equal("UITipWindow", GameHost.UIs(output, 1).Last());
        Assert.Equal("UISharePanel", GameHost.UIs(output, 2).Last());
        // refresh once the network is back shares after all
        Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("[share] QQ ")));
        Assert.Equal("UISharePanel", GameHost.UIs(output).Last());
    }

    [Fact]
    public void ParentLockRightAnswerOpensTheParentCentreWhoseHomeButtonComesBack()
    {
        string output = GameHost.Run(SaveDir(0), false, new[] { ToHome, "click ParentBtn", "wait 0.5", "ui",
            "show QuestionT" }.Concat(AnswerLock()).Concat(new[] { "wait 1", "ui", "click HomeBtn", "wait 1", "ui" })
            .ToArray());

        Assert.Equal(new[] { "UIMainMenu", "UIParentLock" }, GameHost.UIs(output, 0));
        Assert.Contains("text=", GameHost.Shown(output, "QuestionT"));
        Assert.Equal(new[] { "UISetting" }, GameHost.UIs(output, 1));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 2));
    }

    // The top UI's lock, with its right and one wrong answer.
    private static UIParentLock TopLock(out Button right, out Button wrong)
    {
        UIParentLock parentLock = (UIParentLock)UIManager.Instance.GetHandleAbleWithFloatingWindow();
        int rightId = XmlManager.Instance.ShapeData.List.Single(s => s.Shape == parentLock.QuestionT.text).Id;
        right = parentLock.ImageList.Single(i => i.name == rightId.ToString()).GetComponent<Button>();
        Button rightBtn = right;
        wrong = parentLock.ImageList.Select(i => i.GetComponent<Button>()).First(b => b != rightBtn);
        return parentLock;
    }

    [Fact]
    public void ParentLockWrongAnswerAsksAgainCloseLeavesAndRightOpensTheParentCentre()
    {
        List<string> heard = new List<string>();
        Callback<bool, bool> onAnswer = (right, wrong) => heard.Add(right + "," + wrong);
        BroadcastManager.AddListener<bool, bool>(1006, onAnswer);
        try
        {
            UIManager.Instance.OpenUI(EUITYPE.MainMenu);
            UIMainMenu home = (UIMainMenu)UIManager.Instance.GetHandleAbleWithFloatingWindow();
            Button rightBtn, wrongBtn;

            home.ParentBtn.Press();
            UIParentLock first = TopLock(out rightBtn, out wrongBtn);
            wrongBtn.Press();
            UIParentLock second = TopLock(out rightBtn, out wrongBtn);
            Assert.NotSame(first, second);

            second.CloseBtn.Press();
            Assert.Same(home, UIManager.Instance.GetHandleAbleWithFloatingWindow());

            home.ParentBtn.Press();
            TopLock(out rightBtn, out wrongBtn);
            rightBtn.Press();
            Assert.IsType<UISetting>(UIManager.Instance.GetHandleAbleWithFloatingWindow());
            Assert.False(home.gameObject.activeSelf);
        }
        finally
        {
            BroadcastManager.RemoveListener<bool, bool>(1006, onAnswer);
            UIManager.Instance.CloseUI(EUITYPE.Setting);
            UIManager.Instance.CloseUI(EUITYPE.MainMenu);
            Player.Frame();
        }

        Assert.Equal(new[] { "False,True", "False,False", "True,False" }, heard);
    }

    [Fact]
    public void RestReminderOpensTheTipWindowThenTheRestScreen()
    {
        string output = GameHost.Run(SaveDir(0, ", \"RestTime\": 1"), false, "wait 58", "ui", "wait 3", "ui",
            "show Content", "click OkBtn", "wait 1", "ui", "show TimeText", "back", "wait 29", "show TimeText",
            "wait 30", "ui");

        Assert.DoesNotContain("UITipWindow", GameHost.UIs(output, 0));
        Assert.Equal("UITipWindow", GameHost.UIs(output, 1).Last());
        Assert.Contains("休息时间到，让小眼睛休息一下吧！", GameHost.Shown(output, "Content"));
        Assert.Equal("UIRest", GameHost.UIs(output, 2).Last());
        Assert.Contains("text=\"00:59\"", GameHost.Shown(output, "TimeText", 0));
        Assert.Contains("text=\"00:30\"", GameHost.Shown(output, "TimeText", 1));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 3));
    }

    [Fact]
    public void RestCountdownStartsAgainAfterTheRestOrACancel()
    {
        // cancelled at 61 s (back = cancel): next tip at 121 s; rested from 124 s to 184 s: next tip at 244 s
        string output = GameHost.Run(SaveDir(0, ", \"RestTime\": 1"), false, "wait 61", "back", "wait 55", "ui",
            "wait 8", "ui", "click OkBtn", "wait 62", "ui", "wait 55", "ui", "wait 6", "ui");

        Assert.DoesNotContain("UITipWindow", GameHost.UIs(output, 0));
        Assert.Equal("UITipWindow", GameHost.UIs(output, 1).Last());
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 2));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 3));
        Assert.Equal("UITipWindow", GameHost.UIs(output, 4).Last());
    }

    [Fact]
    public void AnimationCityOpensTheServersPageAndClosesWithTheWebView()
    {
        // the server's data arrive in real time: when they come before the start ad ends, the update is declined;
        // a long wait lets the navigation items in
        string output = GameHost.Run(SaveDir(0), true, "wait 10", "click CancelBtn", "wait 10", "click CancelBtn",
            "wait 200", "show AnimaCityBtn", "show DiscoveryBtn",
            "click AnimaCityBtn", "wait 1", "ui", "net none", "net wifi", "back", "wait 0.5", "ui",
            "net none", "click AnimaCityBtn", "wait 0.5", "ui");

        Assert.Contains("active=true", GameHost.Shown(output, "AnimaCityBtn"));
        Assert.Contains("active=true", GameHost.Shown(output, "DiscoveryBtn"));
        Assert.Contains("[phone] ShowWebView(http://127.0.0.1:8765/files/animacity.html, 动画城)", output);
        Assert.Equal("UIAnimaCity", GameHost.UIs(output, 0).Last());
        Assert.Contains("[phone] MakeToast(当前无网络)", output);
        Assert.Contains("[phone] CloseWebView()", output);
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 1));
        Assert.Equal("UITipWindow", GameHost.UIs(output, 2).Last());
    }

    [Fact]
    public void NavigationItemsAreHiddenWithoutTheServer()
    {
        string output = GameHost.Run(SaveDir(0), false, ToHome, "show AnimaCityBtn", "show DiscoveryBtn");

        Assert.Contains("no object", GameHost.Shown(output, "AnimaCityBtn"));
        Assert.Contains("no object", GameHost.Shown(output, "DiscoveryBtn"));
    }

    [Fact]
    public void PopAdShowsTheCharacterTipOnlyTheFirstTime()
    {
        string save = SaveDir(0, "", false);
        string first = GameHost.Run(save, false, ToHome, "ui", "show CharacteristicRoot", "click CharacteristicCloseBtn",
            "ui");
        string second = GameHost.Run(save, false, ToHome, "ui");

        Assert.Equal(new[] { "UIMainMenu", "UITipAd" }, GameHost.UIs(first, 0));
        Assert.Contains("active=true", GameHost.Shown(first, "CharacteristicRoot"));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(first, 1));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(second));
    }

    [Fact]
    public void BackKeyClosesTheTipAdAlbumAndShareButNotTheLockOrHome()
    {
        string output = GameHost.Run(SaveDir(1, "", false), false, ToHome, "back", "ui",
            "click ParentBtn", "wait 0.5", "back", "ui", "click CloseBtn", "wait 0.5",
            "click AlbumBtn", "wait 1", "click ShareBtn", "wait 0.5", "back", "wait 0.5", "ui", "back", "wait 0.5", "ui", "back", "wait 0.5", "ui");

        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 0));
        Assert.Equal(new[] { "UIMainMenu", "UIParentLock" }, GameHost.UIs(output, 1));
        Assert.Equal(new[] { "UIMainMenu", "UICakeAlbum" }, GameHost.UIs(output, 2));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 3));
        Assert.Equal(new[] { "UIMainMenu" }, GameHost.UIs(output, 4));
    }
}
