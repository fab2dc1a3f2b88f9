using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the host as the README does, on the commands given, and returns all that it printed.
public static class GameHost
{
    public static string Run(bool server, params string[] commands)
    {
        return Run(Path.Combine(Path.GetTempPath(), "cake-" + Guid.NewGuid().ToString("N")), server, commands);
    }

    public static string Run(string saveDir, bool server, params string[] commands)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "Host.exe") + "\"" + (server ? " --server" : ""));
        info.UseShellExecute = false;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.WorkingDirectory = dir;
        info.EnvironmentVariables["GAME_SAVE_DIR"] = saveDir;
        using (Process process = Process.Start(info))
        {
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            foreach (string command in commands)
            {
                process.StandardInput.WriteLine(command);
            }
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    // The open UIs that the n-th "ui" command printed (from 0; -1 the last), topmost last.
    public static string[] UIs(string output, int n = -1)
    {
        string[] blocks = output.Split(new[] { "> ui\n" }, StringSplitOptions.None).Skip(1).ToArray();
        string block = blocks[n < 0 ? blocks.Length + n : n];
        return block.Split('\n').TakeWhile(l => l.StartsWith("ui ")).Select(l => l.Substring(3).Trim()).ToArray();
    }

    // The line that the n-th "show NAME" printed (from 0; -1 the last).
    public static string Shown(string output, string name, int n = -1)
    {
        string[] lines = output.Split('\n');
        int[] at = Enumerable.Range(0, lines.Length).Where(i => lines[i].Trim() == "> show " + name).ToArray();
        return lines[at[n < 0 ? at.Length + n : n] + 1];
    }
}
