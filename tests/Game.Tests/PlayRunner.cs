using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>Runs the start program in its own process with its own save folder, feeding it typed commands.</summary>
public static class PlayRunner
{
    /// <summary>How many times part occurs in output.</summary>
    public static int Count(string output, string part) => Regex.Matches(output, Regex.Escape(part)).Count;

    public static string NewDataDir() => Path.Combine(Path.GetTempPath(), "ballgame-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>Everything the program printed for these commands (one a line).</summary>
    public static string Run(string commands, string dataDir = null, int seed = 1)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Play.dll"));
        info.ArgumentList.Add("--seed");
        info.ArgumentList.Add(seed.ToString());
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(dataDir ?? NewDataDir());
        using Process p = Process.Start(info);
        var error = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        if (!p.WaitForExit(120000))
        {
            p.Kill();
            throw new TimeoutException(output);
        }
        return output + error.Result;
    }
}
