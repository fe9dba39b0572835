using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Starts the program as a player does (the host, on a new device) and types commands into it;
/// gives back what the screen showed.
/// </summary>
public static class Player
{
    /// <summary>What the device kept (its PlayerPrefs file) when the last program ended.</summary>
    public static string Stored { get; private set; }

    /// <summary>The game's log (standard error) of the last program.</summary>
    public static string Log { get; private set; }

    /// <summary>The commands of the parts, one after the other.</summary>
    public static string[] Join(params string[][] parts)
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, part => part));
    }

    public static string Play(params string[] commands)
    {
        return Play(false, commands);
    }

    /// <summary>With dev, the program starts on the developer start screen (--dev).</summary>
    public static string Play(bool dev, params string[] commands)
    {
        string device = Path.Combine(Path.GetTempPath(), "farm-game-test-" + Guid.NewGuid());
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(typeof(Host.Program).Assembly.Location);
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(device);
        if (dev)
        {
            start.ArgumentList.Add("--dev");
        }
        using (Process host = Process.Start(start))
        {
            System.Text.StringBuilder log = new System.Text.StringBuilder();
            host.ErrorDataReceived += (sender, line) => { lock (log) { log.AppendLine(line.Data); } };
            host.BeginErrorReadLine();
            foreach (string command in commands)
            {
                host.StandardInput.WriteLine(command);
            }
            host.StandardInput.Close();
            string screen = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Log = log.ToString();
            Stored = File.ReadAllText(Path.Combine(device, "PlayerPrefs.json"));
            Directory.Delete(device, true);
            return screen;
        }
    }
}
