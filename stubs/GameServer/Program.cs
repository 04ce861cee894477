// Stand-in for the game's servers: starts them on 127.0.0.1 and runs until stopped (Ctrl+C).
// Usage: GameServer [--text <folder of the Text tables>]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string strText = null;
            for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--text") strText = args[i + 1];
            using (var pServer = new Server(strText) { Log = true })
            {
                pServer.Start();
                Console.WriteLine("GameServer: login 127.0.0.1:{0}, game :{1}, patch :{2}, chat :{3}; tables from {4}",
                    pServer.LoginPort, pServer.GamePort, pServer.PatchPort, pServer.ChatPort, pServer.Tables.Folder ?? "(none)");
                var done = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
                done.Wait();
            }
            return 0;
        }
    }
}
