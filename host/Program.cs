/*
 * Boots the game from the data directory found in args, then runs frames until a KKLoginWindow
 * object exists or 10 seconds pass. A background thread pushes every stdin line into a blocking
 * queue and adds "quit" when input ends. The main loop runs commands and advances the engine by
 * real elapsed time. A null result from Execute ends the program with exit code 0, and non-empty
 * results are printed.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// 启动程序入口: 按真实时间逐帧运行游戏, 帧之间执行标准输入读到的命令
/// 用法: dotnet run --project host [data目录]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Boot(GameHost.FindDataPath(args));
        //第一个场景的开场帧: 跑到登录窗口载入 (最多 10 秒), 再读第一条命令
        GameHost.RunUntil(() => GameHost.Find("KKLoginWindow") != null, 10.0f);

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        DateTime last = DateTime.Now;
        while (true)
        {
            string line;
            // Waits at most one frame time in milliseconds, so frames keep advancing even when no
            // command arrives.
            if (lines.TryTake(out line, (int)(GameHost.CST_FRAME_TIME * 1000)))
            {
                string output = GameHost.Execute(line);
                if (output == null)
                {
                    return 0;
                }
                if (output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }

            DateTime now = DateTime.Now;
            // The delta is wall time since the previous frame, which includes any time spent
            // executing a command.
            EngineHost.Frame((float)(now - last).TotalSeconds);
            last = now;
        }
    }
}
