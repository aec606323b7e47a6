// Stand-in for the Windows Bluetooth stack (bonded devices, device discovery and the serial port
// profile connection), which these machines lack. It reads a small device list: the file that
// the environment variable TELRIVIA_BLUETOOTH_DEVICES names, one device a line,
// "address,name,bonded,port" (bonded is true or false; port is the loopback port of a printer
// stand-in). Connecting to a device opens a TCP stream to that port on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Telrivia.Stubs
{
    internal static class BluetoothStack
    {
        internal sealed class Entry
        {
            public string Address;
            public string Name;
            public bool Bonded;
            public int Port;
        }

        /// <summary>Every device in range: the whole list.</summary>
        public static IList<Entry> Devices()
        {
            List<Entry> entries = new List<Entry>();
            string path = Environment.GetEnvironmentVariable("TELRIVIA_BLUETOOTH_DEVICES");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return entries;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Trim().Split(',');
                if (parts.Length < 4 || parts[0].StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                entries.Add(new Entry
                {
                    Address = parts[0].Trim(),
                    Name = parts[1].Trim().Length == 0 ? null : parts[1].Trim(),
                    Bonded = bool.Parse(parts[2].Trim()),
                    Port = int.Parse(parts[3].Trim(), CultureInfo.InvariantCulture),
                });
            }
            return entries;
        }

        /// <summary>Opens the serial port profile connection to the device.</summary>
        public static Stream Connect(string address)
        {
            foreach (Entry entry in Devices())
            {
                if (string.Equals(entry.Address, address, StringComparison.OrdinalIgnoreCase))
                {
                    TcpClient client = new TcpClient();
                    client.Connect(IPAddress.Loopback, entry.Port);
                    return client.GetStream();
                }
            }
            throw new IOException("Bluetooth device not found: " + address);
        }
    }
}
