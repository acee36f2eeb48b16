// SQL Server（名前付きインスタンス）の代替スタブ。本物の SQL Server はこの環境に用意できない。
// SQL Server Browser のインスタンス照会（UDP 1434）に答え、自分の TCP ポートで TDS 7.4 を話し、
// 受け取った SQL を SQLite のデータベースファイルで実行する（Session.cs）。
// 使い方: sqlserver <データベースファイル> <TCPポート> [起動時に流す T-SQL スクリプト ...]
//   スクリプトは GO だけの行でバッチに分ける。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace sqlserver
{
    static class Program
    {
        const int packetSize = 4096;
        static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static string dbPath;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("使い方: sqlserver <データベースファイル> <TCPポート> [T-SQL スクリプト ...]");
                return 2;
            }
            SQLitePCL.Batteries_V2.Init();
            dbPath = args[0];
            int port = int.Parse(args[1]);

            using (var session = new Session(dbPath, "sa"))
            {
                foreach (var file in args.Skip(2))
                {
                    foreach (var batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        try
                        {
                            session.Run(batch, new Dictionary<string, object>(), new List<StatementResult>());
                        }
                        catch (SqlError e)
                        {
                            Console.Error.WriteLine(file + ": " + e.Message);
                            return 1;
                        }
                    }
                }
            }

            // This listens on loopback only, so only local clients can connect, unlike SQL Server,
            // which can accept connections from other machines.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => Browser(port)) { IsBackground = true }.Start();
            Console.WriteLine("ready: tcp " + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// インスタンス照会（CLNT_UCAST_INST: 04 インスタンス名 00）に、この TCP ポートを答える。
        /// </summary>
        static void Browser(int port)
        {
            // This binds UDP 1434 on loopback only, whereas SQL Server Browser listens on all
            // interfaces.
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434)))
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var request = udp.Receive(ref from);
                    if (request.Length == 0) continue;
                    // Any request other than a single-instance query gets one fixed instance name,
                    // whereas SQL Server Browser lists every installed instance. A queried name is
                    // echoed back without any check, whereas SQL Server Browser does not answer
                    // for an instance that does not exist.
                    string instance = request[0] == 0x04
                        ? Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0')
                        : "MULTIMARKER2010";
                    var text = Encoding.ASCII.GetBytes(string.Format(
                        "ServerName;{0};InstanceName;{1};IsClustered;No;Version;15.0.2000.5;tcp;{2};;",
                        Environment.MachineName, instance.ToUpperInvariant(), port));
                    var answer = new byte[3 + text.Length];
                    answer[0] = 0x05;
                    answer[1] = (byte)text.Length;
                    answer[2] = (byte)(text.Length >> 8);
                    text.CopyTo(answer, 3);
                    udp.Send(answer, answer.Length, from);
                }
            }
        }

        static void Serve(TcpClient client)
        {
            Session session = null;
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    while (true)
                    {
                        var message = ReadMessage(stream, out byte type);
                        if (message == null) break;
                        var w = new Tds();
                        try
                        {
                            Handle(w, type, message, ref session);
                        }
                        catch (Exception e) when (!(e is IOException))
                        {
                            w = new Tds();
                            w.Error(e.Message);
                            w.Done(0xFD, 0x02, 0, 0);
                        }
                        Send(stream, w.ToArray());
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                session?.Dispose();
            }
        }

        static void Handle(Tds w, byte type, byte[] message, ref Session session)
        {
            switch (type)
            {
                case 0x12: w.Prelogin(); break;
                case 0x10:
                    session?.Dispose();
                    // Any login is accepted without checking the password, and the same SQLite
                    // file is opened whatever database is named. SQL Server, by contrast,
                    // authenticates the login and requires the database to exist. The name read at
                    // offset 40 becomes the SUSER_SNAME() value; the name at offset 68 is only
                    // echoed back.
                    session = new Session(dbPath, LoginString(message, 40));
                    w.LoginAck(LoginString(message, 68), collation, packetSize);
                    break;
                case 0x01:
                    Execute(w, session, SqlText(message), new Dictionary<string, object>(), false);
                    break;
                case 0x03:
                    var rpc = ReadRpc(message);
                    Execute(w, session, rpc.Item1, rpc.Item2, true);
                    break;
                // Each request finishes before the next message is read, so nothing is ever
                // running here to cancel. The attention is simply acknowledged, whereas SQL Server
                // aborts the request that is in progress.
                case 0x06: w.Done(0xFD, 0x20, 0, 0); break;   // アテンション
                default:
                    w.Error("扱えないパケットの種類です: 0x" + type.ToString("X2"));
                    w.Done(0xFD, 0x02, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// 文ごとに結果セットと DONE（RPC の時は DONEINPROC と RETURNSTATUS, DONEPROC）を書く。
        /// </summary>
        static void Execute(Tds w, Session session, string sql, IDictionary<string, object> parameters, bool rpc)
        {
            var results = new List<StatementResult>();
            string error = null;
            try
            {
                session.Run(sql, parameters, results);
            }
            catch (SqlError e)
            {
                error = e.Message;
            }

            byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
            for (int i = 0; i < results.Count; i++)
            {
                var r = results[i];
                if (r.Names != null) w.ResultSet(r, collation);
                bool last = i == results.Count - 1 && error == null && !rpc;
                int status = (last ? 0 : 0x01) | (r.Count.HasValue ? 0x10 : 0);
                w.Done(doneToken, status, r.IsSelect ? 0xC1 : 0xC5, r.Count ?? 0);
            }
            if (error != null)
            {
                w.Error(error);
                if (!rpc) w.Done(0xFD, 0x02, 0, 0);
            }
            if (rpc)
            {
                w.ReturnStatus(0);
                w.Done(0xFE, error == null ? 0 : 0x02, 0, 0);
            }
            else if (results.Count == 0 && error == null)
            {
                w.Done(0xFD, 0, 0, 0);
            }
        }

        static byte[] ReadMessage(Stream s, out byte type)
        {
            type = 0;
            var body = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (!ReadFully(s, header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                var data = new byte[length - 8];
                if (!ReadFully(s, data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();   // EOM（リセットのビットは無視）
            }
        }

        static bool ReadFully(Stream s, byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = s.Read(buffer, done, count - done);
                if (n <= 0) return false;
                done += n;
            }
            return true;
        }

        static void Send(Stream s, byte[] message)
        {
            const int max = packetSize - 8;
            byte id = 1;
            for (int pos = 0; pos == 0 || pos < message.Length; pos += max)
            {
                int n = Math.Min(max, message.Length - pos);
                bool last = pos + n >= message.Length;
                var packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = id++;
                Array.Copy(message, pos, packet, 8, n);
                s.Write(packet, 0, packet.Length);
            }
            s.Flush();
        }

        /// <summary>
        /// LOGIN7 の（位置, 文字数）の組が指す文字列
        /// </summary>
        static string LoginString(byte[] m, int at)
        {
            int offset = BitConverter.ToUInt16(m, at);
            int chars = BitConverter.ToUInt16(m, at + 2);
            return Encoding.Unicode.GetString(m, offset, chars * 2);
        }

        static string SqlText(byte[] m)
        {
            int headers = BitConverter.ToInt32(m, 0);   // ALL_HEADERS
            return Encoding.Unicode.GetString(m, headers, m.Length - headers);
        }

        /// <summary>
        /// sp_executesql の RPC：最初の引数が SQL、2番目が引数の宣言、その後が名前付きの値。
        /// </summary>
        static Tuple<string, IDictionary<string, object>> ReadRpc(byte[] m)
        {
            int p = BitConverter.ToInt32(m, 0);
            int nameLength = BitConverter.ToUInt16(m, p);
            p += 2;
            string proc = nameLength == 0xFFFF ? "#" + BitConverter.ToUInt16(m, p) : Encoding.Unicode.GetString(m, p, nameLength * 2);
            p += nameLength == 0xFFFF ? 2 : nameLength * 2;
            p += 2;   // OptionFlags
            if (proc != "#10" && proc.ToLowerInvariant() != "sp_executesql")
            {
                throw new NotSupportedException("sp_executesql 以外の RPC は扱えません: " + proc);
            }

            var values = new List<KeyValuePair<string, object>>();
            while (p < m.Length)
            {
                int n = m[p++];
                string name = Encoding.Unicode.GetString(m, p, n * 2);
                p += n * 2 + 1;   // 名前と StatusFlags
                values.Add(new KeyValuePair<string, object>(name, ReadValue(m, ref p)));
            }
            var parameters = values.Skip(2).ToDictionary(kv => kv.Key, kv => kv.Value);
            return Tuple.Create(Convert.ToString(values[0].Value), (IDictionary<string, object>)parameters);
        }

        static object ReadValue(byte[] m, ref int p)
        {
            byte type = m[p++];
            switch (type)
            {
                case 0x26:   // INTN
                case 0x68:   // BITN
                case 0x6D:   // FLTN
                    {
                        p++;
                        int n = m[p++];
                        int at = p;
                        p += n;
                        if (n == 0) return null;
                        if (type == 0x6D) return n == 4 ? (double)BitConverter.ToSingle(m, at) : BitConverter.ToDouble(m, at);
                        return n == 1 ? (long)m[at] : n == 2 ? BitConverter.ToInt16(m, at) : n == 4 ? BitConverter.ToInt32(m, at) : BitConverter.ToInt64(m, at);
                    }
                case 0xE7:   // NVARCHAR
                case 0xEF:   // NCHAR
                case 0xA7:   // VARCHAR
                case 0xAF:   // CHAR
                    {
                        int max = BitConverter.ToUInt16(m, p);
                        p += 2 + 5;   // 最大長と照合順序
                        var bytes = new MemoryStream();
                        if (max == 0xFFFF)
                        {
                            ulong total = BitConverter.ToUInt64(m, p);
                            p += 8;
                            if (total == ulong.MaxValue) return null;
                            int chunk;
                            while ((chunk = BitConverter.ToInt32(m, p)) != 0)
                            {
                                bytes.Write(m, p + 4, chunk);
                                p += 4 + chunk;
                            }
                            p += 4;
                        }
                        else
                        {
                            int n = BitConverter.ToUInt16(m, p);
                            p += 2;
                            if (n == 0xFFFF) return null;
                            bytes.Write(m, p, n);
                            p += n;
                        }
                        // varchar and char bytes are always decoded as Latin-1, regardless of the
                        // collation sent with them, whereas SQL Server uses that collation's code
                        // page.
                        var encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                        return encoding.GetString(bytes.ToArray());
                    }
                // Any other parameter type, such as a date or binary value, is rejected here,
                // although SQL Server accepts it.
                default:
                    throw new NotSupportedException("扱えない引数の型です: 0x" + type.ToString("X2"));
            }
        }
    }

    /// <summary>
    /// 応答のトークン列
    /// </summary>
    sealed class Tds
    {
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;

        public Tds() { w = new BinaryWriter(ms); }

        public byte[] ToArray() { w.Flush(); return ms.ToArray(); }

        void BVarchar(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        void UsVarchar(string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        /// <summary>
        /// VERSION, ENCRYPTION = NOT_SUP, INSTOPT, THREADID, MARS
        /// </summary>
        public void Prelogin()
        {
            // Encryption is declared as not supported, whereas SQL Server normally supports at
            // least encrypting the login.
            var data = new byte[][] { new byte[] { 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
            int offset = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                w.Write((byte)i);
                w.Write((byte)(offset >> 8)); w.Write((byte)offset);
                w.Write((byte)0); w.Write((byte)data[i].Length);
                offset += data[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (var d in data) w.Write(d);
        }

        public void LoginAck(string database, byte[] collation, int packetSize)
        {
            EnvChange(1, database, "");
            w.Write((byte)0xE3); w.Write((ushort)(3 + collation.Length));
            w.Write((byte)7); w.Write((byte)collation.Length); w.Write(collation); w.Write((byte)0);
            const string prog = "Microsoft SQL Server";
            w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
            w.Write((byte)1); w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarchar(prog);
            w.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
            // The same fixed packet size is granted to every client, whatever size the client
            // asked for in its login.
            EnvChange(4, packetSize.ToString(), packetSize.ToString());
            Done(0xFD, 0, 0, 0);
        }

        void EnvChange(byte type, string now, string old)
        {
            w.Write((byte)0xE3); w.Write((ushort)(3 + (now.Length + old.Length) * 2));
            w.Write(type); BVarchar(now); BVarchar(old);
        }

        public void Done(byte token, int status, int command, long count)
        {
            w.Write(token); w.Write((ushort)status); w.Write((ushort)command); w.Write(count);
        }

        public void ReturnStatus(int value) { w.Write((byte)0x79); w.Write(value); }

        public void Error(string message)
        {
            const string server = "MULTIMARKER2010";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            // The same fixed number, state and class are sent for every error, whereas SQL Server
            // sends the number and severity of the actual error.
            w.Write(50000); w.Write((byte)1); w.Write((byte)16);
            UsVarchar(message); BVarchar(server); BVarchar(""); w.Write(1);
        }

        /// <summary>
        /// COLMETADATA と ROW。文字列は nvarchar(max)（PLP）で送る。
        /// </summary>
        public void ResultSet(StatementResult r, byte[] collation)
        {
            w.Write((byte)0x81); w.Write((ushort)r.Names.Length);
            for (int i = 0; i < r.Names.Length; i++)
            {
                w.Write(0); w.Write((ushort)0x0001);   // UserType, Flags（NULL 可）
                switch (r.Kinds[i])
                {
                    case ColumnKind.Int4: w.Write((byte)0x26); w.Write((byte)4); break;
                    case ColumnKind.Int8: w.Write((byte)0x26); w.Write((byte)8); break;
                    case ColumnKind.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                    default: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(collation); break;
                }
                BVarchar(r.Names[i]);
            }
            foreach (var row in r.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    var v = row[i];
                    switch (r.Kinds[i])
                    {
                        case ColumnKind.Int4:
                            if (v == null) w.Write((byte)0); else { w.Write((byte)4); w.Write(Convert.ToInt32(v)); }
                            break;
                        case ColumnKind.Int8:
                            if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToInt64(v)); }
                            break;
                        case ColumnKind.Float:
                            if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToDouble(v)); }
                            break;
                        default:
                            if (v == null) { w.Write(ulong.MaxValue); break; }
                            var bytes = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                            w.Write((ulong)bytes.Length);
                            if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                            w.Write(0);
                            break;
                    }
                }
            }
        }
    }
}
