// Stand-in for the game's chat server: the TCP socket Chat_Manager connects to. A client sends one join message
// (key[4], uid int64, channel uint16, nick; big-endian); the server keeps each connection's channel and pushes
// messages to it, one message per send: 1 chat line, 2 gacha ticker.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Chat
    {
        public class Conn { public TcpClient Client; public long Uid; public int Channel; public string Nick = ""; }

        TcpListener m_pListener;
        readonly List<Conn> m_listConn = new List<Conn>();
        BlockingCollection<Tuple<Conn, byte[]>> m_queue = new BlockingCollection<Tuple<Conn, byte[]>>();
        volatile bool m_bRun;

        public List<Conn> Connections { get { lock (m_listConn) return m_listConn.ToList(); } }

        public void Start(int iPort)
        {
            m_bRun = true;
            m_queue = new BlockingCollection<Tuple<Conn, byte[]>>();
            m_pListener = new TcpListener(IPAddress.Loopback, iPort);
            m_pListener.Start();
            new Thread(Accept) { IsBackground = true, Name = "chat accept" }.Start();
            var queue = m_queue;
            new Thread(() => Send(queue)) { IsBackground = true, Name = "chat send" }.Start();
        }

        public void Stop()
        {
            m_bRun = false;
            if (m_pListener != null) m_pListener.Stop();
            m_queue.CompleteAdding();
            lock (m_listConn) { foreach (Conn c in m_listConn) c.Client.Close(); m_listConn.Clear(); }
        }

        void Accept()
        {
            while (m_bRun)
            {
                TcpClient pClient;
                try { pClient = m_pListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                pClient.NoDelay = true;
                new Thread(() => Read(pClient)) { IsBackground = true, Name = "chat read" }.Start();
            }
        }

        // The join message, then nothing but the close.
        void Read(TcpClient pClient)
        {
            var c = new Conn { Client = pClient };
            try
            {
                NetworkStream s = pClient.GetStream();
                byte[] buf = new byte[2048];
                int n = 0;
                while (n < 14)
                {
                    int r = s.Read(buf, n, buf.Length - n);
                    if (r <= 0) { pClient.Close(); return; }
                    n += r;
                    if (n < 14) continue;
                    Thread.Sleep(20);
                    while (s.DataAvailable && n < buf.Length) n += s.Read(buf, n, buf.Length - n);
                }
                c.Uid = (long)Big(buf, 4, 8);
                c.Channel = (int)Big(buf, 12, 2);
                c.Nick = Encoding.UTF8.GetString(buf, 14, n - 14);
                lock (m_listConn) m_listConn.Add(c);
                while (s.Read(buf, 0, buf.Length) > 0) { }
            }
            catch (Exception) { }
            lock (m_listConn) m_listConn.Remove(c);
            pClient.Close();
        }

        void Send(BlockingCollection<Tuple<Conn, byte[]>> queue)
        {
            foreach (var t in queue.GetConsumingEnumerable())
            {
                try { t.Item1.Client.GetStream().Write(t.Item2, 0, t.Item2.Length); }
                catch (Exception) { }
            }
        }

        static ulong Big(byte[] b, int iAt, int iLen) { ulong v = 0; for (int i = 0; i < iLen; i++) v = (v << 8) | b[iAt + i]; return v; }
        static void Put(MemoryStream m, ulong v, int iLen) { for (int i = iLen - 1; i >= 0; i--) m.WriteByte((byte)(v >> (8 * i))); }
        static byte[] Text(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            if (b.Length <= 255) return b;
            int n = 255;
            while (n > 0 && (b[n] & 0xC0) == 0x80) n--;
            return b.Take(n).ToArray();
        }

        void Push(IEnumerable<Conn> to, byte[] msg)
        {
            try { foreach (Conn c in to) m_queue.Add(Tuple.Create(c, msg)); }
            catch (InvalidOperationException) { }   // stopped
        }

        // A chat line to every connection in the speaker's channel (the one its socket joined, else the account's).
        public void Say(long lUid, int iChannel, string strNick, string strMsg)
        {
            var conns = Connections;
            Conn me = conns.FirstOrDefault(c => c.Uid == lUid);
            if (me != null) iChannel = me.Channel;
            byte[] nick = Text(strNick), msg = Text(strMsg);
            var m = new MemoryStream();
            m.WriteByte(1);
            Put(m, (ulong)(4 + 1 + nick.Length + 1 + msg.Length), 2);
            Put(m, (ulong)lUid, 4);
            m.WriteByte((byte)nick.Length); m.Write(nick, 0, nick.Length);
            m.WriteByte((byte)msg.Length); m.Write(msg, 0, msg.Length);
            Push(conns.Where(c => c.Channel == iChannel), m.ToArray());
        }

        // The account's sockets move to the new channel (update_channel); the HTTP answer tells the client.
        public void Move(long lUid, int iChannel)
        {
            foreach (Conn c in Connections.Where(c => c.Uid == lUid)) c.Channel = iChannel;
        }

        // Rare robots drawn from a capsule, announced to everyone.
        public void Ticker(long lUid, string strNick, List<int> robots)
        {
            byte[] nick = Text(strNick);
            var m = new MemoryStream();
            m.WriteByte(2);
            Put(m, 0, 2);
            Put(m, (ulong)lUid, 8);
            Put(m, (ulong)(robots.Count * 3), 4);
            Put(m, (ulong)robots.Count, 2);
            foreach (int r in robots) { m.WriteByte((byte)nick.Length); m.Write(nick, 0, nick.Length); Put(m, (ulong)r, 2); }
            if (m.Length <= 1024) Push(Connections, m.ToArray());
        }
    }
}
