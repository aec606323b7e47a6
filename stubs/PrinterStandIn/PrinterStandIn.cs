// Stand-in for a label printer, a device these machines lack. It listens on a loopback port and
// speaks the printer's side of the status protocols:
//   ENQ (05)            -> STX, the status reply, ETX: Status3 and Status3Lapin 9 bytes (job number
//                          "00", the status code, remaining quantity "000000"), Status4 25 bytes
//                          (the same and a 16-byte job name)
//   CAN (18)            -> ACK
//   STX ... ETX [CRC]   -> ACK, and the frame (the bytes between STX and ETX) is kept as a file;
//                          NAK when the CRC is on and does not match (CRC-16, polynomial 0xA001
//                          reflected, over the bytes after STX up to ETX, high byte first)
//   ESC A ... ESC Z     -> the same for a job sent without STX/ETX
// Graphic data (ESC G B www hhh, then www * hhh * 8 bytes) is passed over, so data bytes are not
// taken for ETX. The status code is 'A' (online, idle) unless the file "status" in the folder
// holds another code, e.g. b (head open) or c (paper end).
// Usage: mono PrinterStandIn.exe --port N --protocol status3|status3lapin|status4 [--crc] --dir FOLDER
// Frames go to FOLDER/frames/NNNN.bin. It prints "listening on PORT" when ready (--port 0 picks one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Telrivia.Stubs
{
    public static class PrinterStandIn
    {
        private const byte Stx = 0x02, Etx = 0x03, Enq = 0x05, Ack = 0x06, Nak = 0x15, Can = 0x18, Esc = 0x1b;

        private static string sProtocol = "status3";
        private static bool sCrc;
        private static string sFolder = ".";
        private static int sFrameNumber;

        public static void Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--protocol": sProtocol = args[++i].ToLowerInvariant(); break;
                    case "--crc": sCrc = true; break;
                    case "--dir": sFolder = args[++i]; break;
                }
            }
            Directory.CreateDirectory(Path.Combine(sFolder, "frames"));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on " + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                try
                {
                    int b;
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        switch (b)
                        {
                            case Enq:
                                Reply(stream, Status());
                                break;
                            case Can:
                                stream.WriteByte(Ack);
                                break;
                            case Stx:
                                Frame(stream, Etx, false);
                                break;
                            case Esc:
                                Frame(stream, -1, true);
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] Status()
        {
            string statusFile = Path.Combine(sFolder, "status");
            string code = File.Exists(statusFile) ? File.ReadAllText(statusFile).Trim() : "A";
            string reply = "00" + code.Substring(0, 1) + "000000";
            if (sProtocol == "status4")
            {
                reply += "STAND-IN        ";
            }
            return Encoding.ASCII.GetBytes(reply);
        }

        private static void Reply(Stream stream, byte[] data)
        {
            byte[] reply = new byte[data.Length + 2];
            reply[0] = Stx;
            data.CopyTo(reply, 1);
            reply[reply.Length - 1] = Etx;
            stream.Write(reply, 0, reply.Length);
        }

        /// <summary>Reads a frame up to ETX (or, for a job without STX/ETX, up to ESC Z).</summary>
        private static void Frame(Stream stream, int end, bool raw)
        {
            List<byte> frame = new List<byte>();
            if (raw)
            {
                frame.Add(Esc);
            }
            while (true)
            {
                int b = ReadByte(stream);
                if (b == end)
                {
                    break;
                }
                frame.Add((byte)b);
                int n = frame.Count;
                if (n >= 3 && frame[n - 3] == Esc && frame[n - 2] == 'G' && frame[n - 1] == 'B')
                {
                    byte[] size = ReadBytes(stream, 6);
                    frame.AddRange(size);
                    string text = Encoding.ASCII.GetString(size);
                    frame.AddRange(ReadBytes(stream, int.Parse(text.Substring(0, 3)) * int.Parse(text.Substring(3, 3)) * 8));
                }
                else if (raw && n >= 2 && frame[n - 2] == Esc && frame[n - 1] == 'Z')
                {
                    break;
                }
            }

            bool good = true;
            if (sCrc && !raw)
            {
                byte[] crc = ReadBytes(stream, 2);
                List<byte> covered = new List<byte>(frame) { Etx };
                ushort value = Crc(covered);
                good = crc[0] == (value >> 8) && crc[1] == (value & 0xff);
            }
            if (good)
            {
                int number = Interlocked.Increment(ref sFrameNumber);
                File.WriteAllBytes(Path.Combine(sFolder, "frames", number.ToString("D4") + ".bin"), frame.ToArray());
            }
            stream.WriteByte(good ? Ack : Nak);
        }

        private static ushort Crc(IEnumerable<byte> data)
        {
            ushort crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xa001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        private static int ReadByte(Stream stream)
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new IOException("connection closed");
            }
            return b;
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
            {
                data[i] = (byte)ReadByte(stream);
            }
            return data;
        }
    }
}
