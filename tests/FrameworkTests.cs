using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityFramework;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void CoveredUIIsPausedAndTheBackKeyUncoversIt()
    {
        bool? eatPaused = null;
        Callback<bool> onPause = paused => eatPaused = paused;
        BroadcastManager.AddListener<bool>(EGAMEEVENT.EGAMEEVENT_AR_STATE_CHANGE, onPause);
        try
        {
            UIManager.Instance.OpenUI(EUITYPE.EatCake);
            UIManager.Instance.OpenUI(EUITYPE.SharePanel);
            Assert.True(eatPaused);
            Assert.IsType<UISharePanel>(UIManager.Instance.GetHandleAbleWithFloatingWindow());

            Player.PressBack();
            Player.Frame();

            Assert.False(eatPaused);
            Assert.IsType<UIEatCake>(UIManager.Instance.GetHandleAbleWithFloatingWindow());
        }
        finally
        {
            UIManager.Instance.CloseUI(EUITYPE.EatCake);
            BroadcastManager.RemoveListener<bool>(EGAMEEVENT.EGAMEEVENT_AR_STATE_CHANGE, onPause);
        }
    }

    [Fact]
    public void BundleThatCannotBeReadEndsInFail()
    {
        AssetItem done = null;
        AssetItem item = new AssetItem("gameobject/missing", "bowl").SetFinishCallBack(loaded => done = loaded);

        ResourcesManager.Instance.Load(item);
        Player.Run(0.2f);

        Assert.Same(item, done);
        Assert.Equal(EASSETSTAGE.fail, item.AssetStage);
        Assert.Empty(item.AssetObjectDic);
    }

    [Fact]
    public void SoundCallsBackWhenItHasPlayedOut()
    {
        AudioClip clip = AudioClip.Create("beep", 44100, 1, 44100, false);
        AudioClip ended = null;

        AudioManager.Instance.PlaySound(clip, false, 2, played => ended = played);
        Player.Run(1.5f);
        Assert.Null(ended);
        Player.Run(0.6f);

        Assert.Same(clip, ended);
    }

    [Fact]
    public void FailedDownloadCallsBackWithNullAndLeavesNoFile()
    {
        string dir = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"));
        bool called = false;
        HttpHandle result = null;

        NetworkManager.Instance.HttpLoadFileAction("http://127.0.0.1:9/none.png", dir, "none.png", false, handle =>
        {
            called = true;
            result = handle;
        });
        for (int i = 0; i < 1000 && !called; i++)
        {
            Player.Frame();
            Thread.Sleep(10);
        }

        Assert.True(called);
        Assert.Null(result);
        Assert.Empty(Directory.GetFiles(dir));
    }
}
