using System;
using System.Diagnostics;
using System.IO;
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
}
