// 游戏服务器替身 (非原服务器) 的入口: dotnet run --project stubs/GameServer [state.json], Ctrl+C 或 SIGTERM 停止
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        string statePath = args.Length > 0 ? Path.GetFullPath(args[0]) : FindRepoFile("stubs/GameServer/state.json");
        GameServerHost host = new GameServerHost();
        int accountPort = AccountPortFromPlatform();
        if (accountPort > 0)
        {
            host.m_accountPort = accountPort;
        }

        int[] ports = host.Start(statePath);
        Console.WriteLine("game server stand-in, state: " + statePath);
        Console.WriteLine("account server: http://{0}:{1}/home/Code", GameServerHost.CST_HOST, ports[0]);
        Console.WriteLine("game server:    http://{0}:{1}", GameServerHost.CST_HOST, ports[1]);
        Console.WriteLine("real-time pvp:  {0}:{1} (tcp)", GameServerHost.CST_HOST, ports[2]);

        // Ctrl+C 或 SIGTERM 时停止
        ManualResetEvent stop = new ManualResetEvent(false);
        using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); }))
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
        {
            stop.WaitOne();
        }
        host.Stop();
        Console.WriteLine("game server stand-in stopped");
        return 0;
    }

    // 从程序所在目录, 再从当前目录向上找仓库里的文件
    private static string FindRepoFile(string relative)
    {
        foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, relative)))
                {
                    return Path.Combine(dir.FullName, relative);
                }
            }
        }
        return Path.GetFullPath(relative);
    }

    // 账号服务器端口取自 data/StreamingAssets/KKPlatform.xml 的 domain (客户端登录用的地址)
    private static int AccountPortFromPlatform()
    {
        string path = FindRepoFile("data/StreamingAssets/KKPlatform.xml");
        if (!File.Exists(path))
        {
            return 0;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            string[] pair = line.Split(new char[] { '=' }, 2);
            Uri uri;
            if (pair.Length == 2 && pair[0].Trim() == "domain" && Uri.TryCreate(pair[1].Trim(), UriKind.Absolute, out uri))
            {
                return uri.Port;
            }
        }
        return 0;
    }
}
