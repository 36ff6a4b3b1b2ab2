using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine world for the tests that run in this process: the managers on a persistent
/// object, saved data in a new folder.
/// </summary>
static class World
{
    public static GameObject Boot(string dataPath = null)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "pipe-tests", Guid.NewGuid().ToString());
        GameObject manager = new GameObject("Manager");
        UnityEngine.Object.DontDestroyOnLoad(manager);
        manager.AddComponent<ManagerData>();
        manager.AddComponent<ManagerTimer>();
        manager.AddComponent<ManagerObjectPool>();
        manager.AddComponent<ManagerUIPanel>();
        return manager;
    }

    /// <summary>The host booted in this process, with no ad server.</summary>
    public static void BootHost()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Data();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
        Host.Boot();
    }

    /// <summary>The lines from each `show` on, in order.</summary>
    public static string[][] Screens(string[] lines)
    {
        int[] starts = Enumerable.Range(0, lines.Length).Where(i => lines[i].StartsWith("scene ")).ToArray();
        return starts.Select((start, i) => lines.Skip(start).Take((i + 1 < starts.Length ? starts[i + 1] : lines.Length) - start).ToArray()).ToArray();
    }

    /// <summary>Taps every pipe of the solution (map values 1-9) until it opens toward its
    /// neighbours on the solution.</summary>
    public static void Solve()
    {
        GameController game = GameController.Instance;
        bool OnPath(int x, int y) => x >= 0 && y >= 0 && x < game.mapInfo.GetLength(0) && y < game.mapInfo.GetLength(1) && game.mapInfo[x, y] > 0 && game.mapInfo[x, y] < 10;
        for (int x = 0; x < game.mapInfo.GetLength(0); x++)
        {
            for (int y = 0; y < game.mapInfo.GetLength(1); y++)
            {
                if (!OnPath(x, y) || game.mapInfo[x, y] > 5)
                    continue;
                Direction[] needed = new[] { Direction.Up, Direction.Right, Direction.Down, Direction.Left }
                    .Where((side, i) => OnPath(x + new[] { -1, 0, 1, 0 }[i], y + new[] { 0, 1, 0, -1 }[i])).ToArray();
                for (int tap = 0; tap < 4 && !(needed.All(game.pipeList[x, y].waterDirection.Contains) && needed.Length == game.pipeList[x, y].waterDirection.Count); tap++)
                    Host.Execute("tap " + x + " " + y);
            }
        }
    }

    /// <summary>A new data folder, with saved PlayerPrefs when given.</summary>
    public static string Data(string playerPrefs = null)
    {
        string folder = Path.Combine(Path.GetTempPath(), "pipe-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        if (playerPrefs != null)
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), playerPrefs);
        return folder;
    }

    /// <summary>Runs the host as a player does, with the commands typed on its input, and gives
    /// back the lines it printed. With no ad server given, the ad feeds can't be reached.</summary>
    public static string[] Run(string commands, string data = null, string adServer = "http://127.0.0.1:1", string lang = "en_US.UTF-8")
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "example.dll --seed 1 --data \"" + (data ?? Data()) + "\"")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["http_proxy"] = adServer;
        start.Environment["LANG"] = lang;
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }
    }
}

/// <summary>The stand-in ad server on a free local port, for as long as the test runs.</summary>
sealed class AdServer : IDisposable
{
    private readonly Process process;
    public readonly string Url;

    public AdServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        process = Process.Start(new ProcessStartInfo("dotnet", "AdServer.dll " + port)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        process.StandardOutput.ReadLine();
        Url = "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}
