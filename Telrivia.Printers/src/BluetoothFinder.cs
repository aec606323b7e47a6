using System.Collections.Generic;
using Telrivia.Stubs;

namespace Telrivia.Printers
{
	/// <summary>
	/// Bluetoothデバイスを検索する。
	/// </summary>
	public static class BluetoothFinder
	{
		/// <summary>ペアリング済みのデバイスを取得する。</summary>
		public static IList<BluetoothDevice> GetBondedDevices()
		{
			List<BluetoothDevice> devices = new List<BluetoothDevice>();
			foreach (BluetoothStack.Entry entry in BluetoothStack.Devices())
			{
				if (entry.Bonded)
				{
					// The constructor validates the address, so one bonded entry with a malformed
					// address makes the whole call throw FormatException.
					devices.Add(new BluetoothDevice(entry.Address, entry.Name, true));
				}
			}
			return devices;
		}
	}
}
