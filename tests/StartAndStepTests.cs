using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityFramework;
using Xunit;

// The start up to the home screen, the first three steps of the cake (batter, mould, bake), the guest eating it,
// the step hints and the back key on these screens.
public class StartAndStepTests
{
    // Start ad (the logo video, no server), loading, welcome talk; the first-time tip closed.
    internal static readonly string[] ToHome = { "wait 10", "click CharacteristicCloseBtn" };

    // Five ingredients tapped into the bowl (three taps each), then the whisk stirred across the bowl.
    internal static IEnumerable<string> Batter()
    {
        yield return "click MakeCakeBtn";
        yield return "wait 3";
        foreach (string ingredient in new[] { "egg", "milk", "flour", "sugar", "butter" })
        {
            yield return "tap " + ingredient;
            yield return "wait 1";
            yield return "tap " + ingredient;
            yield return "wait 1";
            yield return "tap " + ingredient;
            yield return "wait 2";
        }
        for (int i = 0; i < 3; i++)
        {
            yield return "drag beater to 590 410 1";
            yield return "drag beater to 745 410 1";
        }
        yield return "wait 5";
    }

    // Mould 04 (the fourth in the list) picked, the bowl held over it until it is full.
    private static readonly string[] Mould = MouldAt(3);

    internal static readonly string[] Bake = { "tap OvenButton", "wait 9" };

    internal static string[] MouldAt(int index)
    {
        return new[] { "click mould" + index, "wait 1", "click NextStepBtn", "wait 2.5", "drag bowl to bowl 4", "wait 5" };
    }

    // Jam, cream, a chip and a decoration, each then next; the cake's photo taken, the guest comes.
    private static readonly string[] Decorate =
    {
        "wait 2", "click jam1", "wait 1", "tap brush", "wait 6", "click NextStepBtn", "wait 4",
        "click creamBag1", "wait 3", "click NextStepBtn", "wait 4",
        "click chip1", "wait 1", "tap chipCollider", "wait 2", "click NextStepBtn", "wait 4",
        "click dec2", "wait 1", "tap DecArchor2", "wait 1", "click NextStepBtn", "wait 6"
    };

    private static string Run(params IEnumerable<string>[] parts)
    {
        return GameHost.Run(false, parts.SelectMany(p => p).ToArray());
    }

    [Fact]
    public void StartShowsLogoThenWelcomeTalkOnHomeScreen()
    {
        string output = Run(new[] { "wait 13", "ui" });
        Assert.True(output.IndexOf("[video] play logo") < output.IndexOf("[sound] s0_t0"));
        Assert.Contains("[sound] s0_t1", output);
        Assert.Contains("UIMainMenu", GameHost.UIs(output));
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void BatterIngredientsAndWhiskLeadToMould()
    {
        string output = Run(ToHome, Batter(), new[] { "ui" });
        for (int i = 1; i <= 5; i++)
        {
            Assert.Contains("[sound] s1_n0_" + i, output);
        }
        Assert.Contains("[sound] s1_s4", output);
        Assert.Equal("UIChooseMould", GameHost.UIs(output)[0]);
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void MouldFilledFromBowlLeadsToBaking()
    {
        string output = Run(ToHome, Batter(), Mould, new[] { "ui" });
        Assert.Contains("[sound] s2_n0_4", output);
        Assert.Contains("[umeng] event game_3_molds 4", output);
        Assert.Equal("UIBakeCake", GameHost.UIs(output)[0]);
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void MouldLastLeavesFillingThenGoesBackToBatterAndHomeGoesToWelcome()
    {
        string output = Run(ToHome, Batter(), new[]
        {
            "click mould3", "wait 1", "click NextStepBtn", "wait 2.5", "click LastStepBtn", "wait 1", "show mould04", "ui"
        });
        Assert.Contains("no object: mould04", output);
        Assert.Equal("UIChooseMould", GameHost.UIs(output)[0]);

        output = Run(ToHome, Batter(), new[] { "click LastStepBtn", "wait 4", "ui" });
        Assert.Equal("UIMakeCakePaste", GameHost.UIs(output)[0]);

        output = Run(ToHome, Batter(), new[] { "click HomeBtn", "wait 2", "ui" });
        Assert.Contains("[umeng] event game_home", output);
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);
    }

    [Fact]
    public void OvenButtonBakesAndOpensDoorThenBrushing()
    {
        string output = Run(ToHome, Batter(), Mould, Bake, new[] { "ui" });
        Assert.True(output.IndexOf("[sound] s3_s0") < output.IndexOf("[sound] s3_s1"));
        Assert.Contains("Step3Finish", output);
        Assert.Equal("UIBrushCake", GameHost.UIs(output)[0]);
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void BakeHomeGoesToWelcomeWithoutBaking()
    {
        string output = Run(ToHome, Batter(), Mould, new[] { "click HomeBtn", "wait 4", "ui" });
        Assert.DoesNotContain("[sound] s3_s0", output);
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);
    }

    [Fact]
    public void GuestEatsCakeThenEndingPageLeadsToAlbumAndAgain()
    {
        string output = Run(ToHome, Batter(), Mould, Bake, Decorate, new[]
        {
            "wait 14", "show EndingPage", "click CakeAlbumBtn", "wait 1", "ui", "back", "click PlayAgainBtn", "wait 4", "ui"
        });
        Assert.Contains("[sound] s8_t1", output);
        Assert.Matches(@"\[sound\] s8_t2_(\d)\n(.*\n)*\[sound\] s8_t3_\1", output);
        Assert.Contains("EndingPage active=true", output);
        Assert.Contains("ui UICakeAlbum", output);
        Assert.Equal("UIMakeCakePaste", GameHost.UIs(output)[0]);
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void GuideHintRepeatsAfterEightSecondsWithoutTouch()
    {
        string output = Run(ToHome, new[] { "click MakeCakeBtn", "wait 3", "wait 9" });
        Assert.Equal(2, output.Split('\n').Count(l => l.Trim() == "[sound] s1_g1"));

        output = Run(ToHome, new[] { "click MakeCakeBtn", "wait 3", "tap egg", "wait 9" });
        Assert.Equal(1, output.Split('\n').Count(l => l.Trim() == "[sound] s1_g1"));
    }

    [Fact]
    public void BackKeyOnStepScreensGoesHome()
    {
        string output = Run(ToHome, new[] { "click MakeCakeBtn", "wait 3", "back", "wait 2", "ui" });
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);

        output = Run(ToHome, Batter(), Mould, new[] { "back", "wait 2", "ui" });
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);

        output = Run(new[] { "wait 10", "back", "ui" });
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);

        output = Run(ToHome, Batter(), Mould, Bake, Decorate, new[]
        {
            "wait 14", "back", "show EndingPage", "back", "wait 2", "ui"
        });
        Assert.Contains("no object: EndingPage", output);
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);
    }

    [Fact]
    public void MouldSaysFullOnceUntilItIsEmptiedAgain()
    {
        int full = 0;
        Callback onFull = () => full++;
        BroadcastManager.AddListener(BroadcastType.FillMould_End, onFull);
        GameObject go = new GameObject("mould");
        try
        {
            MouldGameObject mould = go.AddComponent<MouldGameObject>();
            mould.Paste = new GameObject("Paste");
            mould.Paste.transform.SetParent(go.transform);

            mould.FillMouldState();
            Assert.False(mould.Paste.activeSelf);
            mould.SetFillMouldProgress(0.5f);
            Assert.True(mould.Paste.activeSelf);
            Assert.Equal(0, full);
            mould.SetFillMouldProgress(1f);
            mould.SetFillMouldProgress(1f);
            Assert.Equal(1, full);

            mould.FillMouldState();
            mould.SetFillMouldProgress(1f);
            Assert.Equal(2, full);
        }
        finally
        {
            BroadcastManager.RemoveListener(BroadcastType.FillMould_End, onFull);
            Object.Destroy(go);
        }
    }

    [Fact]
    public void BowlPoursOnlyWhenFillingAndReportsLettingGoAsMinusOne()
    {
        GameObject go = new GameObject("bowl");
        try
        {
            BowlMotionComponent bowl = go.AddComponent<BowlMotionComponent>();
            bowl.Content = new GameObject("Content").transform;
            bowl.Content.SetParent(go.transform);
            bowl.Paste = new GameObject("Paste");
            bowl.Paste.transform.SetParent(bowl.Content);
            bowl.StepContainerLists = new List<StepContanier>();
            List<float> reports = new List<float>();

            bowl.MakeCakePasteState();
            bowl.OnPress(Vector2.zero);
            bowl.InitChooseMouldState();
            bowl.OnPress(Vector2.zero);
            bowl.FillMouldState(reports.Add);
            Assert.Empty(reports);

            for (int i = 0; i < 4 * 30; i++)
            {
                Player.Frame();
                bowl.OnPress(Vector2.zero);
            }
            bowl.OnUp(Vector2.zero);

            Assert.Equal(-1f, reports.Last());
            List<float> poured = reports.Take(reports.Count - 1).ToList();
            Assert.Equal(1f, poured.Last());
            Assert.Equal(1, poured.Count(p => p >= 1f));
            Assert.True(poured.Zip(poured.Skip(1), (a, b) => a < b).All(up => up));
        }
        finally
        {
            Object.Destroy(go);
        }
    }
}
