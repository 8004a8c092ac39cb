// The start: does the Unity player's part. Builds the scene, runs the script (a file, else
// standard input) frame by frame, and sends OnApplicationQuit at its end.
// Usage: dotnet run --project example -- [--data DIR] [--master-server URL] [script]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("ICE_DATA") ?? "icedata";
        string masterServer = Environment.GetEnvironmentVariable("ICE_MASTER_SERVER");
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
                data = args[++i];
            else if (args[i] == "--master-server" && i + 1 < args.Length)
                masterServer = args[++i];
            else if (script == null && !args[i].StartsWith("--"))
                script = args[i];
            else
            {
                Console.Error.WriteLine("usage: example [--data DIR] [--master-server URL] [script]");
                return 2;
            }
        }

        Application.persistentDataPath = Path.GetFullPath(data);
        SceneBuilder.Build();
        if (!string.IsNullOrEmpty(masterServer))
            GameMasterServer.instance.masterServerUrl = masterServer;

        var runner = new ScriptRunner(Console.Out);
        try
        {
            using (TextReader reader = script != null ? new StreamReader(script) : Console.In)
                runner.RunAll(reader);
        }
        catch (FormatException e)
        {
            Console.Error.WriteLine(e.Message);
            runner.End();
            return 2;
        }
        return 0;
    }
}
