using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The steps that dress the baked cake: jam brushed on, a cream coat, chips planted, decorations set on the dotted
// places and the cake's photo taken into the album.
public class DecorateStepTests
{
    // From the start through batter, mould (mouldIndex in the list) and baking, up to the brush step.
    private static IEnumerable<string> ToBrush(int mouldIndex = 3)
    {
        return StartAndStepTests.ToHome.Concat(StartAndStepTests.Batter()).Concat(StartAndStepTests.MouldAt(mouldIndex))
            .Concat(StartAndStepTests.Bake).Concat(new[] { "wait 2" });
    }

    private static readonly string[] Brush = { "click jam3", "wait 1", "tap brush", "wait 5", "click NextStepBtn", "wait 4" };
    private static readonly string[] Coat = { "click creamBag2", "wait 4", "click NextStepBtn", "wait 4" };
    private static readonly string[] Chips = { "click chip1", "wait 1", "tap chipCollider", "wait 1", "click NextStepBtn", "wait 4" };

    private static string Run(params IEnumerable<string>[] parts)
    {
        return GameHost.Run(false, parts.SelectMany(p => p).ToArray());
    }

    // What each run of the command printed (up to the next command), in order.
    private static List<string> Outputs(string output, string command)
    {
        List<string> list = new List<string>();
        string[] parts = output.Split(new[] { "> " }, StringSplitOptions.None);
        foreach (string part in parts.Where(p => p.StartsWith(command + "\n")))
        {
            list.Add(part.Substring(command.Length + 1));
        }
        return list;
    }

    [Fact]
    public void BrushTakesPickedJamOntoCakeThenCoat()
    {
        string output = Run(ToBrush(), new[] { "tap brush", "wait 3", "show NextStepBtn" }, Brush, new[] { "ui" });
        Assert.Contains("no object: NextStepBtn", Outputs(output, "show NextStepBtn")[0]);
        Assert.Contains("[sound] s4_n0_4", output);
        Assert.Equal(1, output.Split('\n').Count(l => l.Trim() == "[sound] s4_s0"));
        Assert.Contains("[umeng] event game_6_liquid 4", output);
        Assert.Equal("UIChooseCoat", GameHost.UIs(output)[0]);
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void BrushLastGoesBackToMouldAndDropsCake()
    {
        string output = Run(ToBrush(), new[] { "click LastStepBtn", "wait 4", "show cake04", "ui" });
        Assert.Contains("[umeng] event game_back 2", output);
        Assert.Contains("no object: cake04", output);
        Assert.Equal("UIChooseMould", GameHost.UIs(output)[0]);
    }

    [Fact]
    public void CoatPickedShowsNextAfterThreeSecondsThenChips()
    {
        string output = Run(ToBrush(), Brush, new[] { "click creamBag2", "wait 1", "show NextStepBtn", "wait 3",
            "show NextStepBtn", "click NextStepBtn", "wait 4", "ui" });
        Assert.Contains("[sound] s5_n0_3", output);
        Assert.Contains("[sound] s5_s0", output);
        List<string> shown = Outputs(output, "show NextStepBtn");
        Assert.Contains("no object: NextStepBtn", shown[0]);
        Assert.Contains("NextStepBtn active=true", shown[1]);
        Assert.Contains("[umeng] event game_7_jam 3", output);
        Assert.Equal("UIPlantChip", GameHost.UIs(output)[0]);

        output = Run(ToBrush(), Brush, new[] { "click LastStepBtn", "wait 4", "ui" });
        Assert.Contains("[umeng] event game_back 3", output);
        Assert.Equal("UIBrushCake", GameHost.UIs(output)[0]);
    }

    [Fact]
    public void ChipPlantedOnTappedCakeThenDecorate()
    {
        string output = Run(ToBrush(), Brush, Coat, new[] { "click chip1", "wait 1", "tap chipCollider", "wait 1",
            "show chipRoot/chip2", "click NextStepBtn", "wait 4", "ui" });
        Assert.Contains("[sound] s6_n0_2", output);
        Assert.Contains("cake04/chipCollider/chipRoot/chip2 active=true", output);
        Assert.Contains("[umeng] event game_8_candy 2", output);
        Assert.Equal("UIPlantDecorate", GameHost.UIs(output)[0]);
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void ChipsLastDropsChipsAndMould06ShowsCarMask()
    {
        string output = Run(ToBrush(5), Brush, Coat, new[] { "click chip0", "show CarMaskRoot", "wait 1",
            "tap chipCollider", "show CarMaskRoot", "show chipRoot/chip1", "click LastStepBtn", "wait 4",
            "show chipRoot/chip1", "ui" });
        List<string> mask = Outputs(output, "show CarMaskRoot");
        Assert.Contains("CarMaskRoot active=true", mask[0]);
        Assert.Contains("no object: CarMaskRoot", mask[1]);
        List<string> chip = Outputs(output, "show chipRoot/chip1");
        Assert.Contains("cake06/chipCollider/chipRoot/chip1 active=true", chip[0]);
        Assert.Contains("no object: chipRoot/chip1", chip[1]);
        Assert.Contains("[umeng] event game_back 4", output);
        Assert.Equal("UIChooseCoat", GameHost.UIs(output)[0]);
    }

    [Fact]
    public void DecorationSetOnDottedPlaceAndPhotoGoesToAlbum()
    {
        string save = Path.Combine(Path.GetTempPath(), "cake-decorate-" + Guid.NewGuid().ToString("N"));
        string output = GameHost.Run(save, false, ToBrush().Concat(Brush).Concat(Coat).Concat(Chips).Concat(new[]
        {
            "click dec2", "wait 1", "tap DecArchor2", "wait 1", "show DecArchor2/decorate3", "click NextStepBtn", "wait 6", "ui"
        }).ToArray());
        Assert.Contains("[sound] s7_n0_3", output);
        Assert.Contains("[sound] s7_s0", output);
        Assert.Contains("DecArchor2/decorate3(Clone) active=true", output);
        Assert.Contains("[umeng] event game_done", output);
        Assert.Equal("UIEatCake", GameHost.UIs(output)[0]);
        string[] works = Directory.GetFiles(Path.Combine(save, "MyWork"), "mxszdg*.png");
        Assert.Single(works);
        Assert.Contains(Path.GetFileName(works[0]), File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void DecorationDroppedOffDottedPlacesIsGoneAndLastDropsChips()
    {
        string output = Run(ToBrush(), Brush, Coat, Chips, new[] { "click dec4", "wait 1", "tap 1100 500", "wait 1",
            "show UIPlantDecorate/decorate5", "show NextStepBtn", "click LastStepBtn", "wait 4", "show chipRoot/chip2", "ui" });
        Assert.Contains("[sound] s7_s1", output);
        Assert.Contains("no object: UIPlantDecorate/decorate5", output);
        Assert.Contains("no object: NextStepBtn", output);
        Assert.Contains("[umeng] event game_back 5", output);
        Assert.Contains("no object: chipRoot/chip2", output);
        Assert.Equal("UIPlantChip", GameHost.UIs(output)[0]);
    }

    [Fact]
    public void HomeAndBackKeyOnDecorateStepsGoToWelcome()
    {
        string output = Run(ToBrush(), Brush, new[] { "click HomeBtn", "wait 4", "ui" });
        Assert.Contains("[umeng] event game_home", output);
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);

        output = Run(ToBrush(), Brush, Coat, Chips, new[] { "back", "wait 4", "ui" });
        Assert.Equal("UIMainMenu", GameHost.UIs(output)[0]);
    }
}
