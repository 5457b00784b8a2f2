// Stand-in for SQL Server: speaks the part of the TDS protocol that Mono's System.Data.SqlClient
// uses (PRELOGIN, LOGIN7, SQL batches, RPC calls of sp_executesql) and hands each statement on to
// PostgreSQL through Npgsql, one PostgreSQL connection per client connection. Every column comes
// back as NVARCHAR. Usage: SqlServer <Web.config>; it listens on 127.0.0.1 at the port of the
// ServerName setting (host,port).
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Npgsql;
using NpgsqlTypes;

string server = XDocument.Load(args[0]).Descendants("add").First(a => (string)a.Attribute("key") == "ServerName").Attribute("value").Value;
TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(server.Split(',')[1]));
listener.Start();
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => new Tds(client.GetStream()).Serve()).Start();
}

class Tds(NetworkStream stream)
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
    NpgsqlConnection pg;
    MemoryStream buffer = new MemoryStream();
    BinaryWriter w;

    public void Serve()
    {
        w = new BinaryWriter(buffer, Encoding.Unicode);
        try
        {
            while (true)
            {
                (byte type, byte[] data) = Read();
                if (type == 0x12) PreLogin();
                else if (type == 0x10 && !Login(data)) break;
                else if (type == 0x01) Execute(Encoding.Unicode.GetString(data, BitConverter.ToInt32(data, 0), data.Length - BitConverter.ToInt32(data, 0)), new List<string>(), 0xFD);
                else if (type == 0x03) Rpc(data);
                else if (type == 0x06) Done(0xFD, 0x20, 0);
                Send();
            }
        }
        catch (Exception)
        {
            // The client went away.
        }
        finally
        {
            pg?.Dispose();
            stream.Dispose();
        }
    }

    // One message: its packets' payloads up to the one marked end of message.
    (byte, byte[]) Read()
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        do
        {
            stream.ReadExactly(header);
            byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(payload);
            message.Write(payload);
        } while ((header[1] & 1) == 0);
        return (header[0], message.ToArray());
    }

    // Sends what was written as tabular-result packets of at most 4096 bytes.
    void Send()
    {
        byte[] data = buffer.ToArray();
        buffer.SetLength(0);
        for (int at = 0, id = 1; at < data.Length || at == 0; id++)
        {
            // Packets are capped at 4096 bytes whatever packet size the client asked for at login,
            // where SQL Server uses the negotiated size.
            int size = Math.Min(4088, data.Length - at);
            int total = size + 8;
            stream.Write(new byte[] { 0x04, (byte)(at + size == data.Length ? 1 : 0), (byte)(total >> 8), (byte)total, 0, 0, (byte)id, 0 });
            stream.Write(data, at, size);
            at += size;
            if (size == 0) break;
        }
    }

    // Options VERSION, ENCRYPTION (not supported, so no TLS) and INSTOPT, then the terminator.
    void PreLogin()
    {
        w.Write(new byte[] { 0x00, 0, 16, 0, 6, 0x01, 0, 22, 0, 1, 0x02, 0, 23, 0, 1, 0xFF, 13, 0, 0, 0, 0, 0, 2, 0 });
    }

    bool Login(byte[] data)
    {
        string Field(int at) => Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, at), BitConverter.ToUInt16(data, at + 2) * 2);
        byte[] password = new byte[BitConverter.ToUInt16(data, 46) * 2];
        for (int i = 0; i < password.Length; i++)
        {
            int b = data[BitConverter.ToUInt16(data, 44) + i] ^ 0xA5;
            password[i] = (byte)(b << 4 | b >> 4);
        }
        string user = Field(40), database = Field(68);
        try
        {
            pg = new NpgsqlConnection(new NpgsqlConnectionStringBuilder { Host = "127.0.0.1", Username = user, Password = Encoding.Unicode.GetString(password), Database = database, Pooling = false }.ConnectionString);
            pg.Open();
        }
        catch (Exception e) when (e is NpgsqlException or ArgumentException)
        {
            Error(18456, 14, "Login failed for user '" + user + "'. " + ((e as PostgresException)?.MessageText ?? e.Message));
            Done(0xFD, 0x02, 0);
            Send();
            return false;
        }
        EnvChange(1, BVarChar(database), BVarChar(""));
        EnvChange(7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
        byte[] name = BVarChar("SQL Server");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + name.Length + 4));
        w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
        w.Write(name);
        w.Write(new byte[] { 13, 0, 0, 0 });
        Done(0xFD, 0, 0);
        return true;
    }

    // sp_executesql: the statement, the parameters' declaration, then the values (NVARCHAR).
    void Rpc(byte[] data)
    {
        int at = BitConverter.ToInt32(data, 0);
        ushort nameLength = BitConverter.ToUInt16(data, at);
        at += 2 + (nameLength == 0xFFFF ? 2 : nameLength * 2) + 2;
        List<string> names = new List<string>(), values = new List<string>();
        while (at < data.Length)
        {
            string name = Encoding.Unicode.GetString(data, at + 1, data[at] * 2);
            at += 1 + data[at] * 2 + 1;
            // Any parameter type other than NVARCHAR is refused with an error, where SQL Server
            // accepts every type that sp_executesql can declare.
            if (data[at] != 0xE7)
            {
                Error(8000, 16, "Only NVARCHAR parameters are supported, not type 0x" + data[at].ToString("X2"));
                Done(0xFE, 0x02, 0);
                return;
            }
            bool max = BitConverter.ToUInt16(data, at + 1) == 0xFFFF;
            at += 1 + 2 + 5;
            string value = null;
            if (max && BitConverter.ToUInt64(data, at) != ulong.MaxValue)
            {
                StringBuilder text = new StringBuilder();
                for (at += 8; BitConverter.ToInt32(data, at) > 0; at += 4 + BitConverter.ToInt32(data, at))
                    text.Append(Encoding.Unicode.GetString(data, at + 4, BitConverter.ToInt32(data, at)));
                value = text.ToString();
                at += 4;
            }
            else if (max)
                at += 8;
            else
            {
                int length = BitConverter.ToUInt16(data, at);
                if (length != 0xFFFF)
                    value = Encoding.Unicode.GetString(data, at + 2, length);
                at += 2 + (length == 0xFFFF ? 0 : length);
            }
            names.Add(name);
            values.Add(value);
        }
        string sql = Regex.Replace(values[0], @"@(\w+)", m => names.IndexOf(m.Value) >= 2 ? "$" + (names.IndexOf(m.Value) - 1) : m.Value);
        Execute(sql, values.Skip(2).ToList(), 0xFE);
    }

    // T-SQL's EXEC [name] args becomes SELECT * FROM name(args).
    void Execute(string sql, List<string> values, byte done)
    {
        Match exec = Regex.Match(sql, @"^\s*EXEC\s+\[?(\w+)\]?(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (exec.Success)
            sql = "SELECT * FROM " + exec.Groups[1].Value + "(" + exec.Groups[2].Value + ")";
        try
        {
            using NpgsqlCommand command = new NpgsqlCommand(sql, pg);
            foreach (string value in values)
                command.Parameters.Add(new NpgsqlParameter { Value = (object)value ?? DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown });
            using NpgsqlDataReader reader = command.ExecuteReader();
            do
            {
                if (reader.FieldCount == 0) continue;
                w.Write((byte)0x81);
                w.Write((ushort)reader.FieldCount);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    w.Write(0u);
                    w.Write((ushort)1);
                    w.Write((byte)0xE7);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                    w.Write(BVarChar(reader.GetName(i)));
                }
                ulong rows = 0;
                for (; reader.Read(); rows++)
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                        {
                            w.Write((ushort)0xFFFF);
                            continue;
                        }
                        string text = Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                        // Values longer than 4000 characters are cut to 4000 here; SQL Server
                        // sends the whole value in the column's own type.
                        byte[] bytes = Encoding.Unicode.GetBytes(text.Length > 4000 ? text[..4000] : text);
                        w.Write((ushort)bytes.Length);
                        w.Write(bytes);
                    }
                }
                Done(done == 0xFE ? (byte)0xFF : done, 0x11, rows);
            } while (reader.NextResult());
            Done(done, (ushort)(reader.RecordsAffected >= 0 ? 0x10 : 0), (ulong)Math.Max(reader.RecordsAffected, 0));
        }
        catch (Exception e)
        {
            buffer.SetLength(0);
            // Every failure of a statement is reported as error 50000 at severity 16 with
            // PostgreSQL's message, unlike SQL Server, which gives each error its own number and
            // severity.
            Error(50000, 16, (e as PostgresException)?.MessageText ?? e.Message);
            Done(done, 0x02, 0);
        }
    }

    void Done(byte token, ushort status, ulong rows)
    {
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(rows);
    }

    void Error(int number, byte severity, string message)
    {
        byte[] text = Encoding.Unicode.GetBytes(message), server = BVarChar("eLeave");
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
        w.Write(number);
        w.Write((byte)1);
        w.Write(severity);
        w.Write((ushort)message.Length);
        w.Write(text);
        w.Write(server);
        w.Write((byte)0);
        w.Write(1);
    }

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write(newValue);
        w.Write(oldValue);
    }

    static byte[] BVarChar(string text)
    {
        return new byte[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
    }
}
