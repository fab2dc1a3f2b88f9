using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The home screen and the screens around it: album, share, parent lock, rest reminder, animation city, pop ad tip.
public class HomeTests
{
    // From the start to the home screen with its welcome talk, no start ad from a server.
    private const string ToHome = "wait 20";

    // A small PNG picture (2 x 2) for the works in the album.
    private static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGP43+AARAwQCgAz7gb9lkiSPAAAAABJRU5ErkJggg==");

    // A save folder holding works (and any other saved values), as the decorate step leaves them.
    private static string SaveDir(int works, string prefs = "")
    {
        string dir = Path.Combine(Path.GetTempPath(), "cake-home-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "MyWork"));
        List<string> names = new List<string>();
        for (int i = 0; i < works; i++)
        {
            names.Add("work" + i + ".png");
            File.WriteAllBytes(Path.Combine(dir, "MyWork", names[i]), Png);
        }
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"),
            "{ \"CharacteristicSaveKey\": \"1\", \"MyWorkFileName\": \"" + string.Join("|", names) + "\"" + prefs + " }");
        return dir;
    }

    // Clicks the lock's answers by their shape ids until the right one opens the parent centre.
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

    private static string[] Commands(params object[] parts)
    {
        List<string> list = new List<string>();
        foreach (object part in parts)
        {
            if (part is string)
            {
                list.Add((string)part);
            }
            else
            {
                list.AddRange((IEnumerable<string>)part);
            }
        }
        return list.ToArray();
    }

    // The UIs open after the last "ui" command.
    private static string[] LastUIs(string output)
    {
        string block = output.Substring(output.LastIndexOf("> ui", StringComparison.Ordinal));
        return block.Split('\n').Where(l => l.StartsWith("ui ")).Select(l => l.Substring(3).Trim()).ToArray();
    }

    [Fact]
    public void AlbumShowsWorksInPagesSavesSharesAndMakesACake()
    {
        string output = GameHost.Run(SaveDir(8), false, ToHome,
            "click AlbumBtn", "wait 1", "ui", "show CornorTip", "show Pages/Page2",
            "drag 1000 400 to 300 400 0.5", "wait 0.5", "show Page2",
            "click LoadBtn", "wait 0.5",
            "click ShareBtn", "wait 0.5", "ui", "click CloseBtn", "wait 0.5",
            "click MakeCakeBtn", "wait 5", "ui");

        Assert.Contains("ui UICakeAlbum", output);
        Assert.Contains("当前共有8个作品", output);
        Assert.Contains("[phone] SaveImageToPhotoAlbum(", output);
        Assert.Contains("ui UISharePanel", output);
        Assert.Contains("UIMakeCakePaste", LastUIs(output));
        Assert.DoesNotContain("UICakeAlbum", LastUIs(output));
    }
}
