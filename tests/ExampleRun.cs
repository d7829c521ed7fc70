using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example as its own process (a fresh engine and server each time) with the given input lines,
/// and gives what it printed.
/// </summary>
public static class ExampleRun
{
    public static string Play(params string[] lines)
    {
        string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        try
        {
            return Play(prefs, lines);
        }
        finally
        {
            File.Delete(prefs);
        }
    }

    /// <summary>Runs with the given saved-settings file, so that settings survive into a second run.</summary>
    public static string Play(string prefsPath, string[] lines)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.Environment["PLAYERPREFS_PATH"] = prefsPath;
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
        process.StandardInput.Close();
        var error = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.True(process.ExitCode == 0, output + error.Result);
        return output;
    }

    /// <summary>What each run of that command printed, in order.</summary>
    public static string[] Printed(string output, string command)
    {
        return output.Split("> " + command + "\n").Skip(1).Select(s => ("\n" + s).Split("\n> ")[0]).ToArray();
    }
}
