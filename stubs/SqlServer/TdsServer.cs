// Stand-in for SQL Server: a small TDS 7.4 server for the managed SqlClient. It answers PRELOGIN without
// encryption, accepts any LOGIN7, and runs each RPC request (a stored procedure with typed parameters)
// through Procedures, answering a one-column result set, RETURNVALUE tokens for the output parameters, then DONEPROC.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Stubs.SqlServer
{
	public class Parameter
	{
		public string Name;
		public bool Output;
		public byte Type;
		public int MaxLength;
		public object Value;
	}

	public class TdsServer
	{
		static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		const int PacketSize = 4096;

		readonly Procedures procedures;
		readonly int port;

		public TdsServer(Procedures procedures, int port) { this.procedures = procedures; this.port = port; }

		public void Run()
		{
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					while (ReadMessage(stream, out byte type, out byte[] payload))
					{
						var reply = new MemoryStream();
						var writer = new BinaryWriter(reply, Encoding.Unicode);
						// Any LOGIN7 (0x10) is acknowledged without reading its credentials, where
						// SQL Server checks them and can refuse the login. A SQL batch or any
						// other message except an RPC gets only a DONE and its text is never run.
						// An attention (0x06) gets a DONE with the attention bit set.
						if (type == 0x12)
							PreLogin(writer);
						else if (type == 0x10)
							LoginAck(writer);
						else if (type == 0x03)
							Rpc(writer, payload);
						else
							Done(writer, 0xFD, type == 0x06 ? (ushort)0x20 : (ushort)0, 0);
						Send(stream, reply.ToArray());
					}
				}
				catch (IOException)
				{
				}
			}
		}

		static bool ReadMessage(Stream stream, out byte type, out byte[] payload)
		{
			var message = new MemoryStream();
			type = 0;
			byte status;
			do
			{
				byte[] header = new byte[8];
				if (!ReadAll(stream, header))
				{
					payload = null;
					return false;
				}
				type = header[0];
				status = header[1];
				byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
				if (!ReadAll(stream, body))
					throw new IOException("Connection closed inside a packet");
				message.Write(body);
			} while ((status & 0x01) == 0);
			payload = message.ToArray();
			return true;
		}

		static bool ReadAll(Stream stream, byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n == 0)
					return false;
				read += n;
			}
			return true;
		}

		static void Send(Stream stream, byte[] data)
		{
			int offset = 0;
			byte packetId = 1;
			do
			{
				int length = Math.Min(PacketSize - 8, data.Length - offset);
				bool last = offset + length == data.Length;
				stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 });
				stream.Write(data, offset, length);
				offset += length;
			} while (offset < data.Length);
		}

		// Options VERSION, ENCRYPTION (not supported, so no TLS), INSTOPT, THREADID and MARS (off).
		static void PreLogin(BinaryWriter w)
		{
			byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				w.Write((byte)i);
				w.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)0, (byte)options[i].Length });
				offset += options[i].Length;
			}
			w.Write((byte)0xFF);
			foreach (byte[] option in options)
				w.Write(option);
		}

		static void LoginAck(BinaryWriter w)
		{
			EnvChange(w, 1, BVarChar("Nortefen"), BVarChar("master"));
			EnvChange(w, 7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
			// The packet size is always set to 4096, whatever LOGIN7 asked for, where SQL Server
			// takes the size the client asks for.
			EnvChange(w, 4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
			byte[] program = BVarChar("RalvoTo SQL stand-in");
			w.Write((byte)0xAD);
			w.Write((ushort)(1 + 4 + program.Length + 4));
			w.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
			w.Write(program);
			w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
			Done(w, 0xFD, 0, 0);
		}

		static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
		{
			w.Write((byte)0xE3);
			w.Write((ushort)(1 + newValue.Length + oldValue.Length));
			w.Write(type);
			w.Write(newValue);
			w.Write(oldValue);
		}

		static byte[] BVarChar(string text)
		{
			return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
		}

		static void Done(BinaryWriter w, byte token, ushort status, long rows)
		{
			w.Write(token);
			w.Write(status);
			w.Write((ushort)0);
			w.Write(rows);
		}

		void Rpc(BinaryWriter w, byte[] payload)
		{
			var r = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
			r.BaseStream.Position = r.ReadInt32();
			int nameLength = r.ReadUInt16();
			string name = nameLength == 0xFFFF ? "sp#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
			r.ReadUInt16();
			var parameters = new List<Parameter>();
			while (r.BaseStream.Position < payload.Length)
			{
				var p = new Parameter { Name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)) };
				p.Output = (r.ReadByte() & 0x01) != 0;
				p.Type = r.ReadByte();
				p.Value = ReadValue(r, p);
				parameters.Add(p);
			}

			ProcedureResult result;
			try
			{
				result = procedures.Run(name, parameters);
			}
			catch (Exception e)
			{
				Error(w, e.Message, name);
				Done(w, 0xFE, 0x02, 0);
				return;
			}
			if (result.HasScalar)
			{
				w.Write((byte)0x81);
				w.Write((ushort)1);
				w.Write(0);
				w.Write((ushort)0x0001);
				w.Write((byte)0xE7);
				w.Write((ushort)0xFFFF);
				w.Write(Collation);
				w.Write((byte)0);
				w.Write((byte)0xD1);
				WritePlp(w, result.Scalar);
				Done(w, 0xFF, 0x11, 1);
			}
			w.Write((byte)0x79);
			w.Write(0);
			for (int i = 0; i < parameters.Count; i++)
			{
				Parameter p = parameters[i];
				if (!p.Output)
					continue;
				w.Write((byte)0xAC);
				w.Write((ushort)i);
				w.Write(BVarChar(p.Name));
				w.Write((byte)0x01);
				w.Write(0);
				w.Write((ushort)0x0001);
				WriteValue(w, p);
			}
			Done(w, 0xFE, 0, 0);
		}

		static object ReadValue(BinaryReader r, Parameter p)
		{
			// Only INTN, BITN, NVARCHAR, NCHAR, VARCHAR and XML parameters are read, and any other
			// type throws, though SQL Server accepts many more.
			switch (p.Type)
			{
				case 0x26:
				case 0x68:
					p.MaxLength = r.ReadByte();
					int length = r.ReadByte();
					byte[] bytes = r.ReadBytes(length);
					if (length == 0)
						return null;
					if (p.Type == 0x68)
						return bytes[0] != 0;
					return length == 8 ? BitConverter.ToInt64(bytes) : length == 4 ? BitConverter.ToInt32(bytes) : length == 2 ? BitConverter.ToInt16(bytes) : bytes[0];
				case 0xE7:
				case 0xEF:
				case 0xA7:
					p.MaxLength = r.ReadUInt16();
					r.ReadBytes(5);
					byte[] text = p.MaxLength == 0xFFFF ? ReadPlp(r) : ReadShortBytes(r);
					return text == null ? null : p.Type == 0xA7 ? Encoding.Latin1.GetString(text) : Encoding.Unicode.GetString(text);
				case 0xF1:
					if (r.ReadByte() != 0)
					{
						r.ReadBytes(r.ReadByte() * 2);
						r.ReadBytes(r.ReadByte() * 2);
						r.ReadBytes(r.ReadUInt16() * 2);
					}
					byte[] xml = ReadPlp(r);
					return xml == null ? null : Encoding.Unicode.GetString(xml).TrimStart('\uFEFF');
				default:
					throw new NotSupportedException("TDS type 0x" + p.Type.ToString("X2") + " of parameter " + p.Name);
			}
		}

		static byte[] ReadShortBytes(BinaryReader r)
		{
			int length = r.ReadUInt16();
			return length == 0xFFFF ? null : r.ReadBytes(length);
		}

		static byte[] ReadPlp(BinaryReader r)
		{
			if (r.ReadUInt64() == ulong.MaxValue)
				return null;
			var data = new MemoryStream();
			for (int chunk = r.ReadInt32(); chunk > 0; chunk = r.ReadInt32())
				data.Write(r.ReadBytes(chunk));
			return data.ToArray();
		}

		static void WritePlp(BinaryWriter w, string value)
		{
			if (value == null)
			{
				w.Write(ulong.MaxValue);
				return;
			}
			byte[] bytes = Encoding.Unicode.GetBytes(value);
			w.Write((ulong)bytes.Length);
			if (bytes.Length > 0)
			{
				w.Write(bytes.Length);
				w.Write(bytes);
			}
			w.Write(0);
		}

		// An output parameter goes back with the type it came with.
		static void WriteValue(BinaryWriter w, Parameter p)
		{
			w.Write(p.Type);
			switch (p.Type)
			{
				case 0x26:
				case 0x68:
					w.Write((byte)p.MaxLength);
					if (p.Value == null)
						w.Write((byte)0);
					else if (p.Type == 0x68)
						w.Write(new byte[] { 1, (byte)(Convert.ToBoolean(p.Value) ? 1 : 0) });
					else
					{
						w.Write((byte)p.MaxLength);
						w.Write(BitConverter.GetBytes(Convert.ToInt64(p.Value)), 0, p.MaxLength);
					}
					break;
				case 0xF1:
					w.Write((byte)0);
					WritePlp(w, p.Value?.ToString());
					break;
				default:
					w.Write((ushort)p.MaxLength);
					w.Write(Collation);
					if (p.MaxLength == 0xFFFF)
						WritePlp(w, p.Value?.ToString());
					else if (p.Value == null)
						w.Write((ushort)0xFFFF);
					else
					{
						byte[] bytes = Encoding.Unicode.GetBytes(p.Value.ToString());
						bytes = bytes.Take(p.MaxLength).ToArray();
						w.Write((ushort)bytes.Length);
						w.Write(bytes);
					}
					break;
			}
		}

		static void Error(BinaryWriter w, string message, string procedure)
		{
			byte[] text = Encoding.Unicode.GetBytes(message);
			byte[] server = BVarChar("ralvoto-sql");
			byte[] proc = BVarChar(procedure);
			w.Write((byte)0xAA);
			w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + proc.Length + 4));
			w.Write(50000);
			w.Write((byte)1);
			w.Write((byte)16);
			w.Write((ushort)message.Length);
			w.Write(text);
			w.Write(server);
			w.Write(proc);
			w.Write(1);
		}
	}
}
