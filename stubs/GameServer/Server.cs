// Stand-in for the game's servers: HTTP on 127.0.0.1 (login :8181, game :8182, patch files :8111) and the chat
// socket (:6060). A command's path is <verb>/<noun>/murodel|murodem/[<uid>]?[token=<token>&]<options>; its answer is
// the JSON envelope PacketParser reads. Started by the program or in-process by tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Server : IDisposable
    {
        public int LoginPort = 8181, GamePort = 8182, PatchPort = 8111, ChatPort = 6060;
        public readonly Tables Tables;
        public readonly Game Game;
        public readonly Patch Patch;
        public readonly Chat Chat = new Chat();
        public bool Log;   // print each request and the start of its answer
        readonly List<string> m_listRequests = new List<string>();
        readonly List<HttpListener> m_listListeners = new List<HttpListener>();
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // strTextFolder: the folder of the Text tables; by default the src/Assets/Resources/Text above the working or program folder.
        public Server(string strTextFolder = null)
        {
            Tables = new Tables(strTextFolder ?? Tables.FindFolder());
            Game = new Game(Tables) { Chat = Chat };
            Patch = new Patch(Game);
        }

        public Account Account(long uid) { lock (Game.Lock) return Game.Get(uid); }
        public string ServerVersion { get { return Game.ServerVersion; } set { Game.ServerVersion = value; } }
        public string PatchVersion { get { return Game.PatchVersion; } set { Game.PatchVersion = value; } }
        // Every URL received (path and query), in order.
        public List<string> Requests { get { lock (m_listRequests) return m_listRequests.ToList(); } }

        public void Start()
        {
            Chat.Start(ChatPort);
            foreach (int iPort in new[] { LoginPort, GamePort, PatchPort })
            {
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
                l.Start();
                m_listListeners.Add(l);
                new Thread(() => Loop(l, iPort)) { IsBackground = true, Name = "http " + iPort }.Start();
            }
        }

        public void Stop()
        {
            foreach (var l in m_listListeners) { try { l.Close(); } catch (ObjectDisposedException) { } }
            m_listListeners.Clear();
            Chat.Stop();
        }

        public void Dispose() { Stop(); }

        void Loop(HttpListener l, int iPort)
        {
            while (l.IsListening)
            {
                HttpListenerContext c;
                try { c = l.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(c, iPort));
            }
        }

        void Serve(HttpListenerContext c, int iPort)
        {
            string strRaw = c.Request.RawUrl ?? "/";
            lock (m_listRequests) m_listRequests.Add(strRaw);
            int q = strRaw.IndexOf('?');
            string strPath = q < 0 ? strRaw : strRaw.Substring(0, q);
            byte[] body = null;
            string strType = "text/plain";
            try
            {
                if (iPort == PatchPort) body = Patch.Get(Uri.UnescapeDataString(strPath));
                else
                {
                    var answer = Command(iPort == LoginPort, strPath, q < 0 ? "" : strRaw.Substring(q + 1));
                    if (answer != null) { body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, Json)); strType = "application/json; charset=utf-8"; }
                }
                if (Log) Console.WriteLine("{0} :{1}{2} -> {3}", DateTime.Now.ToString("HH:mm:ss"), iPort, strRaw,
                    body == null ? "404" : strType.StartsWith("application/json") ? Encoding.UTF8.GetString(body, 0, Math.Min(body.Length, 300)) : body.Length + " bytes");
                c.Response.StatusCode = body == null ? 404 : 200;
                c.Response.ContentType = strType;
                body = body ?? Encoding.UTF8.GetBytes("not found");
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + strRaw + ": " + e);
                try { c.Response.StatusCode = 500; } catch (Exception) { }
            }
            try { c.Response.Close(); } catch (Exception) { }
        }

        // /<cmd...>/murodel|murodem/<uid or gm>: the command is the part before the server's name.
        Dictionary<string, object> Command(bool bLogin, string strPath, string strQuery)
        {
            string[] s = strPath.Trim('/').Split('/');
            int i = Array.IndexOf(s, bLogin ? "murodel" : "murodem");
            if (i <= 0) return null;
            string strCmd = string.Join("/", s.Take(i));
            string strUid = i + 1 < s.Length ? s[i + 1] : "";
            return Game.Handle(bLogin, strCmd, strUid, Query(strQuery));
        }

        // Form-style options: k=v joined by '&', escaped as WWW.EscapeURL does (UTF-8, '+' for a space).
        public static Dictionary<string, string> Query(string strQuery)
        {
            var d = new Dictionary<string, string>();
            foreach (string kv in strQuery.Split('&'))
            {
                if (kv.Length == 0) continue;
                int i = kv.IndexOf('=');
                string k = i < 0 ? kv : kv.Substring(0, i), v = i < 0 ? "" : kv.Substring(i + 1);
                d[Unescape(k)] = Unescape(v);
            }
            return d;
        }
        static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
